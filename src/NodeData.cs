/*
 * Handles one tappable note tile. MouseClick scores a point, starts the camera, and plays the
 * first-hand notes and the first second-hand entry. It then either enables a single hide animation
 * or starts a hold. During a hold, Update follows the pointer's height, plays each further
 * second-hand note as the pointer passes its marker, and adds a 3, 5 or 7 point bonus by cod_id
 * once the last marker and top_point are passed. InithandPoints must run before a tile is reused
 * so its markers and progress match the note's second-hand list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class NodeData : MonoBehaviour
{
    public List<Transform> listSecondHandPoints = new List<Transform>();

    /// <summary>
    /// slize_top follows the pointer during a hold; top_point is the height the check point must
    /// pass after the last marker to earn the bonus.
    /// </summary>
    public Transform slize_top, top_point;
    public string cod_id;
    public AnimationUser single_hide;

    [HideInInspector]
    public Note mc_Note;
    [HideInInspector]
    public int way;
    [HideInInspector]
    public Transform tr;
    /// <summary>
    /// Set once the tile has been tapped.
    /// </summary>
    public bool isUse;
    public SpriteRenderer spr;

    /// <summary>
    /// isMove marks a hold in progress, current_second_hend_point indexes the next marker to reach,
    /// and isFinish is set at the last marker so no further second-hand note plays.
    /// </summary>
    bool isMove;
    int current_second_hend_point;
    bool isTest;
    bool cascad_breake;
    bool isFinish;

    void Awake()
    {
        tr = transform;
        // Overwrites any inspector value with this object's own renderer.
        spr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        #region PC VERSION
        {
            if (isMove)
            {
                float curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;

                if (slize_top != null)
                    slize_top.position = new Vector2(slize_top.position.x, curPos);

                // The check point sits 1.19 units above the slice, so markers trigger before the
                // slice reaches them; when isTest is set, a fixed screen height of 200 pixels
                // replaces the pointer.
                curPos += 1.19f;
                if (isTest)
                {
                    curPos = Camera.main.ScreenToWorldPoint(new Vector2(0, 200)).y + 1.19f;
                }                

                // Marker i stands for second-hand note i+1, since note 0 already played on tap.
                // Example: with notes 0 to 3 and three markers, passing markers 0, 1 and 2 plays
                // notes 1, 2 and 3, each adding a point.
                if (curPos >= listSecondHandPoints[current_second_hend_point].position.y)
                {
                    // isFinish stops a note from replaying on later frames while the pointer stays
                    // past the last marker.
                    if (mc_Note.listSecondNotes.Count > current_second_hend_point + 1 && !isFinish)
                    {
                        SoundController.GetInstance().PlayNoteSecondHand(mc_Note.listSecondNotes[current_second_hend_point + 1].note);
                        StaticUserData.score++;
                        Core.GetInstance().UpdateScores();
                    }

                    if (listSecondHandPoints.Count > current_second_hend_point + 1)
                    {
                        current_second_hend_point++;
                    }
                    else
                    {
                        // At the last marker the hold ends only once the check point also clears
                        // top_point; until then the tile keeps tracking but plays nothing more.
                        if (curPos > top_point.position.y)
                        {
                            isMove = false;
                            // K_0.5 or L_0.25 gives 3, KL_0.5 or K_0.25 gives 5, and J_0.5 or
                            // J_0.25 gives 7; any other code ends the hold with no bonus, but the
                            // labels still refresh.
                            if (cod_id == "K_0.5" || cod_id == "L_0.25")
                            {
                                Core.GetInstance().num_effect_3.transform.position = new Vector2(tr.position.x, curPos);
                                Core.GetInstance().num_effect_3.Play();
                                StaticUserData.score += 3;
                            }
                            else
                                if (cod_id == "KL_0.5" || cod_id == "K_0.25")
                            {
                                Core.GetInstance().num_effect_5.transform.position = new Vector2(tr.position.x, curPos);
                                Core.GetInstance().num_effect_5.Play();
                                StaticUserData.score += 5;
                            }
                            else
                                    if (cod_id == "J_0.5" || cod_id == "J_0.25")
                            {
                                Core.GetInstance().num_effect_7.transform.position = new Vector2(tr.position.x, curPos);
                                Core.GetInstance().num_effect_7.Play();
                                StaticUserData.score += 7;
                            }

                            Core.GetInstance().UpdateScores();
                        }

                        isFinish = true;
                    }
                }
            }

            // Releasing the button ends the hold with no bonus; this check comes after the marker
            // check, so that frame's progress still counts.
            if (isMove && Input.GetMouseButtonUp(0))
            {
                isMove = false;
            }
        }
        #endregion
    }


    public void MouseClick()
    {
        // Cleared so a reused tile can play its second-hand notes again.
        isFinish = false;
        StaticUserData.score++;
        Core.GetInstance().UpdateScores();
        // The tap also starts the camera scroll and sets PlayMap to playing.
        Core.GetInstance().mc_MoveCamera.Move();

        #region FIRST VERSION
        // A nonzero delay plays the first-hand notes one after another; zero passes the whole list
        // in one call to play together.
        if (mc_Note.time_delay_for_firsthand_notes != 0)
        {
            StartCoroutine(PlayCascadFirstHend(mc_Note.listNotesFirstHand, mc_Note.time_delay_for_firsthand_notes));
        }
        else
        {
            SoundController.GetInstance().PlayNoteHand(mc_Note.listNotesFirstHand);
        }

        if (mc_Note.listSecondNotes.Count > 0)
        {
            // The first second-hand entry may read delay(notes), for example 0.2(x.y). The text
            // before the bracket is the delay, parsed with invariant culture so a dot is the
            // decimal mark, and the bracketed notes go to the cascade. With the bracket first
            // there is no delay, and the bracketed text is played in one call.
            string firstNote = mc_Note.listSecondNotes[0].note;
            if (firstNote.Contains("("))
            {
                int open = firstNote.IndexOf("(");
                if (open != -1)
                {
                    // The notes are the text strictly between the two brackets.
                    int close = firstNote.IndexOf(")", open);

                    string notes = firstNote.Substring(open + 1, close - open - 1);
                    if (open != 0)
                    {
                        float delay = float.Parse(firstNote.Substring(0, open), System.Globalization.CultureInfo.InvariantCulture);

                        cascad_breake = false;

                        StartCoroutine(PlayCascadSecondHend(notes, delay));
                    }
                    else
                    {
                        SoundController.GetInstance().PlayNoteSecondHand(notes);
                    }
                }
            }
            else
            {
                // Without a bracket the entry is passed on whole.
                SoundController.GetInstance().PlayNoteSecondHand(mc_Note.listSecondNotes[0].note);
            }
        }
        #endregion

        // These three codes use the single hide animation and never start a hold, so their markers
        // are not tracked.
        if (cod_id == "L_0.5" || cod_id == "M_0.25" || cod_id == "M_0.5")
        {
            StartSingleHide();
        }
        else
        {
            StartMultipleHide();
        }

        isUse = true;
    }

    IEnumerator PlayCascadSecondHend(string _notes, float _timer)
    {
        if (Core.GetInstance().mc_PlayMap.isArcadaMode)
        {
            float speed = Core.GetInstance().mc_MoveCamera.GetSpeedBeats();
            float accelerator = Core.GetInstance().mc_PlayMap.GetAccelerator();
            // The delay is cut by the accelerator's share of the speed: cut = timer * accelerator
            // / speed. For example, speed 10 and accelerator 2 turn a 0.5 s delay into 0.4 s.
            float speedPercent = (speed + accelerator) * 100 / speed;
            float extraPercent = speedPercent - 100;
            float cut = _timer * extraPercent / 100;
            _timer -= cut;
        }

        // With colons, the dot-separated notes in each colon group play together and the delay
        // follows; x.y:z plays x and y, waits, plays z, waits. Without colons each dot-separated
        // note plays alone with the delay after it, and empty pieces are skipped.
        if (_notes.Contains(":"))
        {
            string[] stringSeparators_ns = new string[] { ":" };
            string[] block_nt = _notes.Split(stringSeparators_ns, System.StringSplitOptions.RemoveEmptyEntries);

            for (int i1 = 0; i1 < block_nt.Length; i1++)
            {
                string tmpS = block_nt[i1];
                string[] stringSeparators_ns_2 = new string[] { "." };
                string[] arr_notes_cascad = tmpS.Split(stringSeparators_ns_2, System.StringSplitOptions.RemoveEmptyEntries);
                
                for (int i = 0; i < arr_notes_cascad.Length; i++)
                {
                    SoundController.GetInstance().PlayNoteSecondHand(arr_notes_cascad[i]);
                }

                yield return new WaitForSeconds(_timer);
            }
        }
        else
        {
            string[] stringSeparators_ns_2 = new string[] { "." };
            string[] arr_notes_cascad = _notes.Split(stringSeparators_ns_2, System.StringSplitOptions.RemoveEmptyEntries);
            
            for (int i = 0; i < arr_notes_cascad.Length; i++)
            {
                SoundController.GetInstance().PlayNoteSecondHand(arr_notes_cascad[i]);
                yield return new WaitForSeconds(_timer);
            }
        }
    }

    IEnumerator PlayCascadFirstHend(List<string> _list_notes_id, float _timer)
    {
        if (Core.GetInstance().mc_PlayMap.isArcadaMode)
        {
            float speed = Core.GetInstance().mc_MoveCamera.GetSpeedBeats();
            float accelerator = Core.GetInstance().mc_PlayMap.GetAccelerator();
            // Same shortening as the second-hand cascade: an accelerator of 0 leaves the delay as
            // it is, and an accelerator equal to the speed brings it to zero.
            float speedPercent = (speed + accelerator) * 100 / speed;
            float extraPercent = speedPercent - 100;
            float cut = _timer * extraPercent / 100;
            _timer -= cut;
        }

        for (int i = 0; i < _list_notes_id.Count; i++)
        {
            SoundController.GetInstance().PlayNoteHand(_list_notes_id[i]);
            yield return new WaitForSeconds(_timer);
        }
    }

    void StartSingleHide()
    {
        single_hide.enabled = true;
    }

    void StartMultipleHide()
    {
        // With no markers there is nothing to track, so the tile never enters a hold.
        if(listSecondHandPoints.Count == 0)
            return;

        isMove = true;

        if (slize_top == null)
            return;

        slize_top.gameObject.SetActive(true);
        // The slice starts at local height 0.27, the same rest height InithandPoints restores.
        slize_top.localPosition = new Vector2(slize_top.localPosition.x, 0.27f);
    }

    public void InithandPoints()
    {
        if (slize_top != null)
            slize_top.localPosition = new Vector2(slize_top.localPosition.x, 0.27f);

        foreach (Transform tmpTr in listSecondHandPoints)
        {
            tmpTr.gameObject.SetActive(false);
        }

        // Starts at 1 because note 0 plays on tap. A marker, at index i1-1, is shown only if its
        // slot exists and its note is neither empty nor the literal empty.
        for (int i1 = 1; i1 < mc_Note.listSecondNotes.Count; i1++)
        {
            if (listSecondHandPoints.Count >= i1)
            {
                if(!string.IsNullOrEmpty(mc_Note.listSecondNotes[i1].note) && mc_Note.listSecondNotes[i1].note != "empty")
                {
                    listSecondHandPoints[i1-1].gameObject.SetActive(true);
                }
            }
        }

        // Progress restarts at the first marker.
        current_second_hend_point = 0;
    }
}
