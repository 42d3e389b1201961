/*
 * Drives the game through its scene one feature at a time. Each test advances frames with
 * Host.Frame, Host.Run or PlayUntil, feeds the stubbed Input with presses, releases and a key, and
 * presses buttons by name through scene.Press. It then checks the UI objects, the saved
 * PlayerPrefs and the lines that the stubs print into Printed. Results from the stubbed plugins,
 * such as a billing answer or a loaded interstitial, arrive a frame after the call, so tests let
 * time pass before checking them. Tests that switch the culture restore the machine's culture in a
 * finally block, so later tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each feature of the game, driven through the scene's frames, touches and buttons.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void StartShowsTheMenuAndSchedulesReminders()
    {
        Host.Run(1);
        Assert.Equal(27, core.mc_Menu_GUI.listSongItems.Count);
        SongItem first = core.mc_Menu_GUI.listSongItems[0], locked = core.mc_Menu_GUI.listSongItems[10];
        // Song 0 starts open with its play button. Song 10 starts locked and shows its buy button
        // instead.
        Assert.Equal(("Complicated", true, true), (first.songName.text, first.isOpen, first.play_btn.activeSelf));
        Assert.Equal(("Try Piano Cover", false, true), (locked.songName.text, locked.isOpen, locked.buy_btn.activeSelf));
        Assert.Equal("0", core.total_score_GUI.text);
        Assert.Contains("analytics: tracking started", Printed);
        // 'А' to 'я' spans the Cyrillic capitals and small letters, so a reminder line containing
        // any of them is a translated one. Here five reminders with the game's title and no
        // Cyrillic are expected.
        Assert.Equal(5, Printed.Split('\n').Count(l => l.StartsWith("reminder #") && l.Contains("Piano Tab 2: ") && !l.Any(c => c >= 'А' && c <= 'я')));
        // The stubbed clock makes every frame last 1/60 s, so the counter reads exactly 60.
        Assert.Equal("60 fps", scene.fps.text);

        CultureInfo machine = CultureInfo.CurrentUICulture;
        // Application.systemLanguage reads the two-letter UI culture. Setting "uk" makes the
        // reload run as Ukrainian, so five reminders come out in Cyrillic.
        CultureInfo.CurrentUICulture = new CultureInfo("uk");
        try { Load(); }
        finally { CultureInfo.CurrentUICulture = machine; }
        Assert.Equal(5, Printed.Split('\n').Count(l => l.StartsWith("reminder #") && l.Any(c => c >= 'А' && c <= 'я')));
    }

    [Fact]
    public void PlayLaysOutTheSongsTiles()
    {
        Play(0);
        Assert.False(core.mc_Menu_GUI.gameObject.activeSelf);
        Assert.True(core.sp_fader.color.a <= 0);
        Assert.Equal("0", core.score_GUI.text);
        VerseOf verse = SongController.GetSong(0)[0];
        // Each tile id is a note code, an underscore and the verse's baseBeats. So the ten tiles
        // in work must match, in order, the first ten first-hand notes of verse 0.
        Assert.Equal(verse.listFirstHand.Take(10).Select(n => n.cod + "_" + verse.baseBeats), map.listNodesInWork.Select(t => t.cod_id));
    }

    [Fact]
    public void TapScoresPlaysNotesAndStartsScrolling()
    {
        Play(0);
        NodeData tile = map.listNodesInWork[0];
        Tap(tile);
        Assert.True(tile.isUse);
        Assert.Equal("1", core.score_GUI.text);
        Assert.True(core.mc_MoveCamera.IsMove());
        // Tapping plays every first-hand note of the tile together with its first second-hand
        // note, each printed as "note: " and its name.
        foreach (string note in tile.mc_Note.listNotesFirstHand.Append(tile.mc_Note.listSecondNotes[0].note))
            Assert.Contains("note: " + note, Printed);
        // a chord's notes after a gap in it still play
        output.GetStringBuilder().Clear();
        // The first entry is "empty", and the check is that "c5" after it is still printed.
        SoundController.GetInstance().PlayNoteHand(new List<string> { "empty", "c5" });
        Assert.Contains("note: c5", Printed);
        // the single tile's overlay grows in from zero along its curve
        Assert.True(tile.single_hide.enabled);
        Host.Run(0.5f);
        // After half a second the overlay's x scale must be 1 to two decimal places, so the
        // grow-in has finished.
        Assert.Equal(1f, tile.single_hide.transform.localScale.x, 2);
        float y = core.mc_MoveCamera.transform.position.y;
        Host.Run(1);
        Assert.True(core.mc_MoveCamera.transform.position.y > y);
    }

    [Fact]
    public void HoldingALongTileScoresItsMarkersAndTheBonus()
    {
        // on a phone whose decimal separator is a comma; then a tile without its slice
        CultureInfo machine = CultureInfo.CurrentCulture;
        // ru-RU writes decimals with a comma, so any culture-sensitive parse of a beat value such
        // as the 0.5 in "K_0.5" would go wrong here.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            // The same hold runs twice, each from a fresh Load. On the second pass slize_top is
            // set to null, to check that the long tile still scores without it.
            foreach (bool slice in new[] { true, false })
            {
                Load();
                Play(0);
                Tap(map.listNodesInWork[0]);
                NodeData tile = map.listNodesInWork[1];
                Assert.Equal("K_0.5", tile.cod_id);
                if (!slice) tile.slize_top = null;
                var (x, bottom, top) = scene.OnScreen(tile);
                // The press lands 10 units above the tile's bottom edge, as reported by
                // scene.OnScreen, and is held for two seconds of frames.
                Input.Press(x, bottom + 10);
                Host.Run(2);
                Input.Release();
                // The stubbed Input reports the Ended phase only on the frame after Release, so
                // one more frame is needed for the lift to count.
                Host.Frame();
                // 1 for each tap, 1 for the marker, 3 past the top
                Assert.Equal(6, StaticUserData.score);
                Assert.Contains("note: " + tile.mc_Note.listSecondNotes[1].note, Printed);
                Assert.Contains("effect: +3", Printed);
            }
        }
        finally { CultureInfo.CurrentCulture = machine; }
    }

    [Fact]
    public void AMissEndsTheGameEitherWay()
    {
        Play(0);
        Tap(map.listNodesInWork[0]);
        Miss();
        Assert.Contains("effect: finger miss", Printed);
        Assert.Contains("sound: game over", Printed);
        // The game-over panel is not shown at the moment of the miss. It appears within the
        // following two seconds.
        Assert.False(core.mc_GameOver_GUI.gameObject.activeSelf);
        Host.Run(2);
        Assert.True(core.mc_GameOver_GUI.gameObject.activeSelf);
        // One tap scored 1, and since the total started at 0, the total is 1 too.
        Assert.Equal(("Complicated", "1", "1"), (core.mc_GameOver_GUI.songName_txt.text, core.mc_GameOver_GUI.score_txt.text, core.mc_GameOver_GUI.total_score_txt.text));
        Assert.Equal(1, PlayerPrefs.GetInt("total_score"));

        scene.Press("retry");
        Host.Run(1);
        Tap(map.listNodesInWork[0]);
        // With no taps for five seconds the game ends with a note miss. This round's 1 is added to
        // the saved total, giving 2.
        Host.Run(5);
        Assert.Contains("effect: note miss", Printed);
        Assert.True(core.mc_GameOver_GUI.gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("total_score"));
    }

    [Fact]
    public void MissEffectDestroysItself()
    {
        GameObject effect = UnityEngine.Object.Instantiate(core.effect_finger_miss, new Vector3(0, 0, 0), Quaternion.identity);
        Host.Run(0.5f);
        // Compared with ==, so that a destroyed object reads as null, as with Unity's Object
        // equality. The effect lives past 0.5 s and is gone by 1.5 s.
        Assert.True(effect != null);
        Host.Run(1);
        Assert.True(effect == null);
    }

    [Fact]
    public void StarsShowThenHideAndTheBestIsSaved()
    {
        Play(0);
        Stars_GUI stars = core.mc_Stars_GUI;
        Assert.True(PlayUntil(() => stars.GetCurrentStars() == 1));
        Assert.True(stars.star_1.activeSelf);
        Assert.False(stars.star_2.activeSelf);
        // Star one must hide again within 2.5 s of being shown. After that the song's best of one
        // star is stored.
        Assert.True(PlayUntil(() => !stars.star_1.activeSelf, 2.5f));
        Assert.Equal(1, core.mc_Menu_GUI.listSongItems[0].count_open_stars);
        // SongsData starts with the first song's record: name, second text, star count and open
        // flag, separated by commas and ended by ^.
        Assert.StartsWith("Complicated,Avril Lavigne Piano Cover,1,True^", PlayerPrefs.GetString("SongsData"));
    }

    [Fact]
    public void AfterTheSongEndlessModeSpeedsUp()
    {
        Play(0);
        Assert.True(PlayUntil(() => map.isArcadaMode));
        // Once the song runs out, arcade mode starts and the endless sign shows within 6 s, while
        // ten tiles stay in work. The sign hides within 1.2 s, and then the beat speed must rise
        // within 5 s.
        Assert.True(PlayUntil(() => core.endless.activeSelf, 6));
        Assert.Equal(10, map.listNodesInWork.Count);
        Assert.True(PlayUntil(() => !core.endless.activeSelf, 1.2f));
        float speed = core.mc_MoveCamera.GetSpeedBeats();
        Assert.True(PlayUntil(() => core.mc_MoveCamera.GetSpeedBeats() > speed, 5));
    }

    [Fact]
    public void RetryAndBackToTheMenu()
    {
        Play(0);
        Miss();
        Host.Run(2.5f);
        scene.Press("retry");
        Host.Run(1);
        Assert.False(core.mc_GameOver_GUI.gameObject.activeSelf);
        // A retry lays out ten fresh, untouched tiles and resets the score to 0.
        Assert.Equal(10, map.listNodesInWork.Count(t => !t.isUse));
        Assert.Equal("0", core.score_GUI.text);

        Miss();
        Host.Run(2.5f);
        scene.Press("menu");
        Host.Run(1);
        Assert.True(core.mc_Menu_GUI.gameObject.activeSelf);
        Assert.False(core.score_GUI.gameObject.activeSelf);
        // Back at the menu no tiles remain, and the camera is returned to y 0.
        Assert.Empty(map.listNodesInWork);
        Assert.Equal(0f, core.mc_MoveCamera.transform.position.y);
    }

    [Fact]
    public void BuyALockedSongWithTheTotalScore()
    {
        PlayerPrefs.SetInt("total_score", 150);
        Load();
        // With 150 points, song 11 stays locked after its buy button is pressed. Song 10 opens and
        // leaves 50, so it cost 100.
        scene.Press("buy 11");
        Assert.False(core.mc_Menu_GUI.listSongItems[11].isOpen);
        scene.Press("buy 10");
        Assert.True(core.mc_Menu_GUI.listSongItems[10].play_btn.activeSelf);
        Assert.Equal("50", core.total_score_GUI.text);

        // Reloading checks that both the unlock and the reduced total were saved.
        Load();
        Host.Frame();
        Assert.True(core.mc_Menu_GUI.listSongItems[10].isOpen);
        Assert.False(core.mc_Menu_GUI.listSongItems[11].isOpen);
        Assert.Equal("50", core.total_score_GUI.text);
    }

    [Fact]
    public void RemoveAdsIsUnpaidUntilThePlayerPays()
    {
        scene.Press("removeads");
        // The purchase answer comes a frame later, so the test runs 0.1 s before checking. The
        // purchase is unpaid, so no Ads key is written.
        Host.Run(0.1f);
        Assert.Contains("billing: purchase of remove_ad not paid", Printed);
        Assert.False(PlayerPrefs.HasKey("Ads"));

        AndroidInAppPurchaseManager.Instance.playerPays = true;
        scene.Press("removeads");
        Host.Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
        // The output is cleared so the check below sees only what the interstitial call prints.
        // With Ads set to 1 it shows nothing, and a reload does not start AdMob.
        output.GetStringBuilder().Clear();
        GoogleAdMobManager.GetInstance().ShowInterstitialAd();
        Assert.DoesNotContain("shown", Printed);
        Load();
        Assert.DoesNotContain("AdMob started", Printed);
    }

    [Fact]
    public void BillingSetupRestoresOwnedPurchases()
    {
        // as on a fresh start of the app, whose billing listeners are added once a session
        typeof(GoogleBillingManager).GetField("ListnersAdded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // Both private static flags are cleared so that init runs its billing setup again. The
        // stub's inventory already owns remove ads.
        typeof(GoogleBillingManager).GetField("_isInited", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Add(new GooglePurchaseTemplate { SKU = GoogleBillingManager.PURCHAS_REMOVE_ADS });
        GoogleBillingManager.init();
        // LoadStore answers a frame later, so init has not finished right after the call. Once it
        // has, the owned remove-ads purchase sets Ads to 1.
        Assert.False(GoogleBillingManager.isInited);
        Host.Run(0.1f);
        Assert.True(GoogleBillingManager.isInited);
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
    }

    [Fact]
    public void ShareLikeAndMoreGames()
    {
        // Listener serves the given paths at server.url. The served team name is what the
        // more-games search link ends with.
        using var server = new Listener(new Dictionary<string, byte[]> { { "/ArcadeTapTapName_team", Encoding.UTF8.GetBytes("Our Team") } });
        PlayerPrefs.SetInt("total_score", 42);
        Load(server.url);
        Host.Frame();
        scene.Press("share");
        // The share text carries the saved total of 42, followed by a store link.
        Assert.Contains("share: My best score | My record score in", Printed);
        Assert.Contains("42 https://play.google.com/store/apps/details?id=", Printed);
        scene.Press("like");
        Assert.Contains("URL opened: market://details?id=", Printed);
        scene.Press("moregames");
        Assert.Contains("URL opened: market://search?q=pub:Our Team", Printed);
    }

    [Fact]
    public void SoundOffIsKeptAcrossARestart()
    {
        scene.Press("sound");
        // The sound button sets AudioListener.volume to 0, and that setting survives a Load. The
        // third press mutes again, so the game over prints no sound line.
        Assert.Equal(0f, AudioListener.volume);
        Load();
        Assert.Equal(0f, AudioListener.volume);
        scene.Press("sound");
        Assert.Equal(1f, AudioListener.volume);
        scene.Press("sound");
        Play(0);
        Miss();
        Assert.DoesNotContain("sound: game over", Printed);
    }

    [Fact]
    public void BannerComesFromThePromoServer()
    {
        // the menu shown before URLController has woken, which its Awake waits for
        typeof(URLController).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // Turning the menu off and on runs its enable path while URLController has no instance.
        // Nothing may throw, and no promo banner shows yet.
        core.mc_Menu_GUI.gameObject.SetActive(false);
        core.mc_Menu_GUI.gameObject.SetActive(true);
        Assert.DoesNotContain("Exception", Printed);
        Assert.False(core.mc_Menu_GUI.banner_2.gameObject.activeSelf);
        // Only bytes 19 and 23 are set, and the texture is expected to load as 64 by 32. Those
        // bytes are the low bytes of the width and height fields in a PNG header.
        var png = new byte[24];
        png[19] = 64;
        png[23] = 32;
        var files = new Dictionary<string, byte[]> { { "/icon.png", png } };
        using var server = new Listener(files);
        // These lines are added after the server exists because each line embeds its url, and the
        // server was handed this same dictionary. Fields are split by ^: the second line is for
        // ios, the third is for another game, the fourth has an empty second field and the last
        // has only four fields.
        files["/ArcadeTapTapBunnerInstruction_android"] = Encoding.UTF8.GetBytes(string.Join("\n", new[] {
            "piano_tiles^2^android^{0}icon.png^market://one", "piano_tiles^2^ios^{0}icon.png^market://two", "other^2^android^{0}icon.png^market://three",
            "piano_tiles^^android^{0}icon.png^market://four", "piano_tiles^2^android^{0}icon.png" }.Select(l => string.Format(l, server.url))));
        Load(server.url);
        Host.Run(0.2f);
        // only the line of this game and os with five fields makes a banner
        Assert.Single(scene.urls.listBunnerDatas);
        Image banner = core.mc_Menu_GUI.banner_2;
        Assert.True(banner.gameObject.activeSelf);
        Assert.Equal((64, 32), (banner.sprite.texture.width, banner.sprite.texture.height));
        // Pressing the banner logs its link as an analytics event and then opens that link.
        scene.Press("banner");
        Assert.Contains("analytics: event Events/Bunner_btn market://one", Printed);
        Assert.Contains("URL opened: market://one", Printed);
    }

    [Fact]
    public void InterstitialOnEverySecondGameOver()
    {
        Play(0);
        Miss();
        Host.Run(3);
        // The first game over shows no interstitial; the second one does.
        Assert.DoesNotContain("interstitial shown", Printed);
        scene.Press("retry");
        Host.Run(1);
        Miss();
        Host.Run(3);
        Assert.Contains("ad: AdMob interstitial shown", Printed);

        // Unity Ads when AdMob has none ready
        GoogleAdMobManager ads = GoogleAdMobManager.GetInstance();
        // No frame passes between these two calls, and the stub's AdMob load finishes a frame
        // later. So at least the second call finds no AdMob ad and falls back to Unity Ads.
        ads.ShowInterstitialAd();
        ads.ShowInterstitialAd();
        Assert.Contains("ad: Unity Ads video shown", Printed);
        Host.Frame();

        ads.CreateBannerCustomPos(0, 0);
        Assert.True(ads.IsAdsOpened());
        ads.BannerHide();
        Assert.False(ads.IsAdsOpened());
        // A second create while banner 1 exists moves banner 1 and shows it again, instead of
        // making banner 2.
        ads.CreateBannerCustomPos(5, 6);
        Assert.Contains("ad: banner 1 moved to 5,6", Printed);
        Assert.True(ads.IsAdsOpened());
        ads.BannerDestrouy();
        Assert.Contains("ad: banner 1 destroyed", Printed);
        // Destroying the banner also drops the manager's reference to it.
        Assert.Null(ads.banner1);
    }

    [Fact]
    public void SendQueryToServerReachesTheServer()
    {
        using var server = new Listener(new Dictionary<string, byte[]>());
        // The second Load argument is the base for server queries. Its trailing slash is trimmed
        // because the query path starts with one.
        Load(Nowhere, server.url.TrimEnd('/'));
        scene.notifications.SendQueryToServer("/api/send?deviceID=user_1");
        // The listener records requests on its own thread, hence the lock.
        lock (server.requests) Assert.Contains("/api/send?deviceID=user_1", server.requests);
    }

    [Fact]
    public void BackKeyQuits()
    {
        Input.PressKey();
        // PressKey takes effect only on the next frame. Then GetKeyDown turns true and the game
        // calls Application.Quit, which sets Host.quit.
        Host.Frame();
        Assert.True(Host.quit);
    }

    [Fact]
    public void ButtonShrinksWhilePressed()
    {
        var button = scene.buttons["share"].button.GetComponent<ButtonSize>();
        // Null event data is accepted. The button scales to 0.9 while pressed and back to 1 on
        // release.
        button.OnPointerDown(null);
        Assert.Equal(0.9f, button.transform.localScale.x);
        button.OnPointerUp(null);
        Assert.Equal(1f, button.transform.localScale.x);
    }

    [Fact]
    public void GraphicsResourcesLookUps()
    {
        GraphicsResources gr = new GameObject("graphics").AddComponent<GraphicsResources>();
        gr.center_sp = new Sprite();
        var rak = new SkinsData { skinNode = Enums.SkinNode.RAK, blue_sp = new Sprite(), red_sp = new Sprite() };
        gr.listSkinDatas.Add(rak);
        gr.color_green = new Color(0, 1, 0, 1);
        gr.color_red = new Color(1, 0, 0, 1);
        Assert.Same(gr, GraphicsResources.GetInstance());
        // GREY gives center_sp whatever the skin, and GetColorByType gives the green color for
        // GREY.
        Assert.Same(gr.center_sp, gr.GetSpriteByColor(Enums.SkinNode.FISH, Enums.ColorNode.GREY));
        Assert.Same(rak.blue_sp, gr.GetSpriteByColor(Enums.SkinNode.RAK, Enums.ColorNode.BLUE));
        Assert.Same(rak.red_sp, gr.GetSpriteByColor(Enums.SkinNode.RAK, Enums.ColorNode.RED));
        // A skin with no entry in listSkinDatas, or the NONE color, gives null.
        Assert.Null(gr.GetSpriteByColor(Enums.SkinNode.FISH, Enums.ColorNode.RED));
        Assert.Null(gr.GetSpriteByColor(Enums.SkinNode.RAK, Enums.ColorNode.NONE));
        Assert.Equal(gr.color_red, gr.GetColorByType(Enums.ColorNode.RED));
        Assert.Equal(gr.color_green, gr.GetColorByType(Enums.ColorNode.GREY));
    }
}
