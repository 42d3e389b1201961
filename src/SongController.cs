/*
 * Turns a stored song, chosen by number, into a dictionary of verses keyed by their position in
 * the JSON "musics" array. For each verse the second score is first expanded into a flat list of
 * slots, with one note plus blank fillers per duration. The first score is then walked token by
 * token, and each note takes the next slots from that list as its second-hand notes.
 * GetCountNoteInCode supplies the number of slots each duration code fills in both passes. Each
 * verse also passes its speed to the camera mover while it is parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using UnityEngine.UI;

public static partial class SongController {

    /// <summary>
    /// Ids 0 to 26 pick a stored JSON string; any other id leaves json empty.
    /// </summary>
    public static Dictionary<int, VerseOf> GetSong(int _id) {
        string json = string.Empty;
        switch (_id) {
            case 0: json = Avrile_Lavigne; break;
            case 1: json = Katy_Perry_Roar; break;
            case 2: json = Twenty_one_pilets; break;
            case 3: json = Adele; break;
            case 4: json = Counting_Stars; break;
            case 5: json = WaitIfDone; break;
            case 6: json = BoyLaLaLa; break;
            case 7: json = Pink_Just_Give_Me_A_Reason; break;
            case 8: json = Passenger_Let_her_go; break;
            case 9: json = Super_Mario; break;
            case 10: json = try_pink; break;
            case 11: json = game_of_trone; break;
            case 12: json = pirates; break;
            case 13: json = Merlin_Manson; break;
            case 14: json = Nirvana_smells_licke_teen_spirits; break;
            case 15: json = Carla; break;
            case 16: json = Pink_Panter; break;
            case 17: json = Adele_2; break;
            case 18: json = New_Year; break;
            case 19: json = Remind_Me; break;
            case 20: json = Megan_Trainor; break;
            case 21: json = Muse; break;
            case 22: json = Nightwish; break;
            case 23: json = Smoke_water; break;
            case 24: json = Someday; break;
            case 25: json = Bad_Blood; break;
            case 26: json = Shake_It; break;
        }

        // One list is reused for every verse and cleared at the start of each, so slots never
        // carry over between verses.
        List<string> secondHand = new List<string>();
        string[] separator = new string[] { "," };
        JsonData data = JsonMapper.ToObject(json);
        Dictionary<int, VerseOf> verses = new Dictionary<int, VerseOf>();

        for (int v = 0; v < data["musics"].Count; v++) {
            // second hand: expand each token into as many slots as its duration code covers
            string secondScore = data["musics"][v]["scores"][1].ToString();
            // Semicolons are treated as commas, so both separate tokens, and empty entries are
            // dropped.
            secondScore = secondScore.Replace(";", ",");
            string[] secondTokens = secondScore.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            secondHand.Clear();
            for (int t = 0; t < secondTokens.Length; t++) {
                string token = secondTokens[t];
                // A token without a bracket keeps note "empty" and code "U", which fills one slot.
                string note = "empty";
                string code = "U";
                int open = token.IndexOf("[");
                if (open != -1) {
                    int close = token.IndexOf("]", open);
                    code = token.Substring(open + 1, close - open - 1);
                    note = token.Substring(0, open);
                }
                // With code "K" the count is 2, giving the slots note and "". A two-letter code
                // starts from 1, so "KM" gives 1+2+0.5=3.5, and the loop runs for s=0..3, which is
                // four slots. A lone "M" gives 0.5, and the loop still runs once, so it takes one
                // slot.
                float count = 1f;
                if (code.Length == 1) {
                    count = GetCountNoteInCode(code);
                }
                if (code.Length == 2) {
                    count += GetCountNoteInCode(code.Substring(0, 1));
                    count += GetCountNoteInCode(code.Substring(1, 1));
                }
                if (code.Length == 3) {
                    count += GetCountNoteInCode(code.Substring(0, 1));
                    count += GetCountNoteInCode(code.Substring(1, 1));
                    count += GetCountNoteInCode(code.Substring(2, 1));
                }
                for (int s = 0; s < count; s++) {
                    secondHand.Add(s == 0 ? note : string.Empty);
                }
            }

            List<Note> firstHand = new List<Note>();
            VerseOf verse = new VerseOf();
            int secondIndex = 0;
            verse.baseBeats = data["musics"][v]["baseBeats"].ToString();
            verse.speed = int.Parse(data["musics"][v]["speed"].ToString());
            // The camera speed is set again for every verse as it is parsed.
            Core.GetInstance().mc_MoveCamera.SetSpeedBeats(verse.speed);
            verse.id = v;

            // first hand
            string firstScore = data["musics"][v]["scores"][0].ToString();
            firstScore = firstScore.Replace(";", ",");
            string[] firstTokens = firstScore.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            int halfCounter = 0;
            for (int t = 0; t < firstTokens.Length; t++) {
                string token = firstTokens[t];
                Note note = new Note();
                string code = "U";

                // For a token such as "0.25(x.y)[K]", the delay is 0.25, the chord notes are x and
                // y, and the code is K.
                if (token.Contains("(")) {
                    int open = token.IndexOf("(");
                    int close = token.IndexOf(")", open);
                    string chord = token.Substring(open + 1, close - open - 1);
                    string delay = token.Substring(0, open);
                    if (string.IsNullOrEmpty(delay)) {
                        delay = "0";
                    }
                    // InvariantCulture makes '.' the decimal point whatever the device locale.
                    note.time_delay_for_firsthand_notes = float.Parse(delay, System.Globalization.CultureInfo.InvariantCulture);
                    string[] chordNotes = chord.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    for (int c = 0; c < chordNotes.Length; c++) {
                        note.listNotesFirstHand.Add(chordNotes[c]);
                    }
                }

                int bracket = token.IndexOf("[");
                if (bracket != -1) {
                    int bracketClose = token.IndexOf("]", bracket);
                    code = token.Substring(bracket + 1, bracketClose - bracket - 1);
                    // Without parentheses, the text before the bracket is the single note.
                    if (!token.Contains("(")) {
                        note.listNotesFirstHand.Add(token.Substring(0, bracket));
                    }
                } else {
                    // A token with no brackets is taken whole as its code and adds no note.
                    code = token;
                }
                note.cod = code;

                // Unlike the second hand, the count starts at 0, so "KM" gives 2+0.5=2.5 and three
                // slots. An empty code or one longer than three letters gives 0 and takes no
                // slots.
                float count = 0f;
                if (code.Length == 1) {
                    count = GetCountNoteInCode(code);
                }
                if (code.Length == 2) {
                    count += GetCountNoteInCode(code.Substring(0, 1));
                    count += GetCountNoteInCode(code.Substring(1, 1));
                }
                if (code.Length == 3) {
                    count += GetCountNoteInCode(code.Substring(0, 1));
                    count += GetCountNoteInCode(code.Substring(1, 1));
                    count += GetCountNoteInCode(code.Substring(2, 1));
                }
                // The slots taken across a verse must not exceed secondHand.Count, or indexing
                // secondHand throws.
                for (int s = 0; s < count; s++) {
                    if (code != "M") {
                        note.listSecondNotes.Add(new SecondHandNote(secondHand[secondIndex]));
                        secondIndex++;
                        halfCounter = 0;
                    }
                    // Consecutive "M" tokens share slots: in M,M,M the first and third each take
                    // one and the second takes none. Any other code resets the counter.
                    if (code == "M" && halfCounter % 2 == 0) {
                        note.listSecondNotes.Add(new SecondHandNote(secondHand[secondIndex]));
                        secondIndex++;
                    }
                }
                if (code == "M") {
                    halfCounter++;
                }
                firstHand.Add(note);
            }
            verse.listFirstHand = firstHand;
            verses.Add(v, verse);
        }
        return verses;
    }

    /// <summary>
    /// Maps a duration code to a slot count: M is 0.5, K is 2, KM is 3, J is 4, and any other
    /// string, including "U", is 1.
    /// </summary>
    public static float GetCountNoteInCode(string _code) {
        float count = 1f;
        if (_code == "M") {
            count = 0.5f;
        } else if (_code == "K") {
            count = 2f;
        } else if (_code == "KM") {
            count = 3f;
        } else if (_code == "J") {
            count = 4f;
        }
        return count;
    }
}
