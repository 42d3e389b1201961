using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules that the features rest on.</summary>
public class RuleTests : GameTest
{
    static string[] Second(Note n) => n.listSecondNotes.Select(s => s.note).ToArray();

    [Fact]
    public void FramesRunScriptsWhenUnityWould()
    {
        Load(firstFrame: false);
        // Awake when the scene is built, Start in the first frame
        Assert.Same(core, Core.GetInstance());
        Assert.Equal("", core.total_score_GUI.text);
        Host.Frame();
        Assert.Equal("0", core.total_score_GUI.text);
        // FPSCounter's coroutine waits half a second from its Start
        Host.Run(29 / 60f);
        Assert.Equal("", scene.fps.text);
        Host.Run(2 / 60f);
        Assert.Equal("60 fps", scene.fps.text);
        // Core's Update darkens the fader 3 a second
        scene.Press("play 0");
        Assert.Equal(0.05f, core.sp_fader.color.a, 3);
        Host.Run(1);
        // PlayMap invokes WaitToGameOver 2 s after the miss
        Miss();
        Host.Run(118 / 60f);
        Assert.False(core.mc_GameOver_GUI.gameObject.activeSelf);
        Host.Run(2 / 60f);
        Assert.True(core.mc_GameOver_GUI.gameObject.activeSelf);
    }

    [Fact]
    public void GetSongCountsSlotsInEachHand()
    {
        Dictionary<int, VerseOf> song = SongController.GetSong(0);
        List<Note> verse = song[0].listFirstHand;
        Assert.Equal((3, 4, "0.5"), (song[0].speed, song[1].speed, song[1].baseBeats));
        // a chord, then a timed cascade whose second hand starts with a cascade of its own
        Assert.Equal(new[] { "e5", "d5" }, verse[0].listNotesFirstHand);
        Assert.Equal(0f, verse[0].time_delay_for_firsthand_notes);
        Assert.Equal(0.1f, verse[1].time_delay_for_firsthand_notes);
        Assert.Equal(new[] { "e5", "c5", "e5" }, verse[1].listNotesFirstHand);
        Assert.Equal(new[] { "0.15(c3.g3:c3)", "b3" }, Second(verse[1]));
        // compound codes: KL takes three slots of the second hand, whose LL covers three
        Assert.Equal("KL", verse[2].cod);
        Assert.Equal(new[] { "d3", "", "" }, Second(verse[2]));
        // a rest in the second hand, and a half note M there still takes a whole slot
        Assert.Equal(new[] { "f3", "empty", "a3", "b3" }, Second(verse[4]));
        // two half notes in a row share one slot
        Assert.Equal(new[] { "b3" }, Second(verse[5]));
        Assert.Empty(Second(verse[6]));
        // a rest in the first hand: a tile with no note
        Note rest = song[1].listFirstHand[0];
        Assert.Equal("L", rest.cod);
        Assert.Empty(rest.listNotesFirstHand);
        Assert.Equal(new[] { "empty" }, Second(rest));
    }

    [Fact]
    public void EverySongParsesIntoTheNineTileKinds()
    {
        var kinds = new[] { "L_0.5", "M_0.5", "K_0.5", "KL_0.5", "J_0.5", "M_0.25", "L_0.25", "K_0.25", "J_0.25" };
        // a bare U in the first hand is laid out as an L tile
        for (int n = 0; n < 27; n++)
            foreach (VerseOf verse in SongController.GetSong(n).Values)
                Assert.All(verse.listFirstHand, note => Assert.Contains((note.cod == "U" ? "L" : note.cod) + "_" + verse.baseBeats, kinds));
    }

    /// <summary>The frame, counted from the first, in which a line first shows.</summary>
    static int FrameOf(List<string> frames, string line, int from = 0) =>
        frames.FindIndex(from, f => f.Contains(line));

    [Fact]
    public void CascadesWaitTheirDelayShorterInEndlessMode()
    {
        foreach (bool endless in new[] { false, true })
        {
            Load();
            Play(0);
            if (endless)
            {
                map.isArcadaMode = true;
                typeof(PlayMap).GetField("acrade_accelerator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(map, 1.5f);
            }
            Tap(map.listNodesInWork[0]);
            var (x, bottom, _) = scene.OnScreen(map.listNodesInWork[1]);
            Input.Press(x, bottom + 5);
            List<string> frames = Frames(20);
            Input.Release();
            Assert.Equal(0, FrameOf(frames, "note: e5"));
            Assert.Equal(0, FrameOf(frames, "note: g3"));
            // 0.1 s and 0.15 s at 60 frames a second; halved when the accelerator is half the speed
            Assert.InRange(FrameOf(frames, "note: c5"), endless ? 2 : 5, endless ? 4 : 7);
            Assert.InRange(FrameOf(frames, "note: c3", 1), endless ? 4 : 8, endless ? 6 : 10);
        }
    }

    [Fact]
    public void LanesNeverRepeatAndHalfNotesStack()
    {
        for (int n = 0; n < 27; n++)
        {
            core.current_song_id = n;
            map.Restart();
            List<NodeData> tiles = map.listNodesInWork.ToList();
            int run = -1;
            for (int i = 1; i < tiles.Count; i++)
            {
                NodeData t = tiles[i], prev = tiles[i - 1];
                bool halfAfterHalf = prev.cod_id == "M_0.5" && t.cod_id == "M_0.5";
                Assert.NotEqual(prev.way, t.way);
                if (i >= 2 && prev.cod_id == "M_0.5") Assert.NotEqual(tiles[i - 2].way, t.way);
                bool level = false;
                if (t.cod_id != "M_0.5") run = 0;
                else if (!halfAfterHalf) run = run < 0 ? -1 : 1;
                else if (run >= 0 && ++run == 3) run = 1;
                else level = run >= 0;
                if (run >= 0 || !halfAfterHalf)
                    Assert.Equal(level ? prev.tr.position.y : prev.top_point.position.y, t.tr.position.y, 3);
            }
        }
    }

    [Fact]
    public void MoveCameraTakesTilesOffBehindIt()
    {
        Play(0);
        Transform cam = core.mc_MoveCamera.transform;
        NodeData first = null;
        float firstY = 0;
        var seen = new HashSet<float>();
        Assert.True(PlayUntil(() =>
        {
            NodeData now = map.listNodesInWork[0];
            if (first != null && now != first)
            {
                float distance = first.cod_id == "K_0.5" ? 9 : first.cod_id == "J_0.5" || first.cod_id == "KL_0.5" ? 15 : 7;
                Assert.InRange(cam.position.y - firstY, distance, distance + 0.15f);
                seen.Add(distance);
            }
            if (now != first) (first, firstY) = (now, now.tr.position.y);
            return seen.Count == 3;
        }));
    }

    [Fact]
    public void SaveManagerReadsBackWhatItSaves()
    {
        SongItem item = core.mc_Menu_GUI.listSongItems[12];
        item.isOpen = true;
        item.count_open_stars = 2;
        SaveManager.GetInstance().SM_setSongsData();
        Assert.Contains("^Pirates Of Caribian OST,Piano Cover song,2,True^", PlayerPrefs.GetString("SongsData"));
        Load();
        item = core.mc_Menu_GUI.listSongItems[12];
        Assert.True(item.play_btn.activeSelf);
        Assert.Equal((2, true, false), (item.count_open_stars, item.star_2.enabled, item.star_3.enabled));
        Assert.False(core.mc_Menu_GUI.listSongItems[13].isOpen);
    }

    [Fact]
    public void StarsKeepOnlyABetterBest()
    {
        SongItem song = core.mc_Menu_GUI.listSongItems[0];
        song.count_open_stars = 2;
        Stars_GUI stars = core.mc_Stars_GUI;
        stars.gameObject.SetActive(true);
        stars.StarsInit();
        Assert.Equal(2, song.count_open_stars);
        Assert.False(PlayerPrefs.HasKey("SongsData"));
        stars.StarsInit();
        stars.StarsInit();
        Assert.True(stars.star_3.activeSelf);
        Assert.Equal(3, song.count_open_stars);
        Assert.StartsWith("Complicated,Avril Lavigne Piano Cover,3,True^", PlayerPrefs.GetString("SongsData"));
    }

    [Fact]
    public void GameOverShowsStarsOnlyForOneToThree()
    {
        GameOver_GUI over = core.mc_GameOver_GUI;
        foreach (var (count, shown) in new[] { (0, 0), (1, 1), (2, 2), (3, 3), (4, 0) })
        {
            core.mc_Menu_GUI.listSongItems[0].count_open_stars = count;
            over.InitGameOver();
            Assert.Equal(shown, new[] { over.star_1, over.star_2, over.star_3 }.Count(s => s.enabled));
        }
    }
}
