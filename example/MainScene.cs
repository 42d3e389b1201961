/*
 * Builds the game's main scene in code and lets the console drive it. Load clears the host, runs
 * Build while waking is held off, then wakes every active object in the order Build made it, so
 * each script's inspector fields are filled before its Awake runs. Build wires up the camera, the
 * pooled tiles under PlayMap, Core and its GUI panels, sound and the service managers, and it
 * records every on-screen button and its action in buttons. Press, Tap and Look then act on the
 * built scene: Press replays a recorded button, Tap feeds Input across two frames, and Look prints
 * what a player would see, using OnScreen to turn tile positions into pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main scene, built in code as Unity would load it from the scene file: the objects, their
/// inspector values, then the wake. Art and sounds are named blank placeholders.
/// </summary>
public class MainScene
{
    /// <summary>
    /// Build copies these seventeen names into SoundController.listNotesNames.
    /// </summary>
    public static readonly string[] NoteNames = { "c3", "d3", "e3", "f3", "g3", "a3", "b3", "c4", "d4", "e4", "f4", "g4", "a4", "b4", "c5", "d5", "e5" };

    // Tile height in local units per slot, by the verse's base beats; tiles are scaled by PlayMap.
    static readonly Dictionary<string, float> SlotHeight = new Dictionary<string, float> { { "0.5", 1.75f }, { "0.25", 0.44f } };
    /// <summary>
    /// The number of slots each tile code spans. A tile's height is SlotHeight[beats] *
    /// Slots[code], so "KL_0.5" is 1.75 * 3 = 5.25 units tall and "M_0.25" is 0.44 * 0.5 = 0.22.
    /// </summary>
    static readonly Dictionary<string, float> Slots = new Dictionary<string, float> { { "M", 0.5f }, { "L", 1 }, { "K", 2 }, { "KL", 3 }, { "J", 4 } };
    /// <summary>
    /// Each kind is "code_beats". Tile splits it at '_' and looks up both halves, so a new kind
    /// needs its code in Slots and its beats in SlotHeight, or the lookup throws. With ten tiles
    /// per kind, the pool holds 90 tiles.
    /// </summary>
    static readonly string[] TileKinds = { "L_0.5", "M_0.5", "K_0.5", "KL_0.5", "J_0.5", "M_0.25", "L_0.25", "K_0.25", "J_0.25" };
    /// <summary>
    /// These kinds get a hiding overlay instead of a slice and in-tile markers; see Tile.
    /// </summary>
    static readonly string[] SingleTiles = { "L_0.5", "M_0.5", "M_0.25" };
    /// <summary>
    /// Works out to about 1.332 units, and it is the width of every tile's collider.
    /// </summary>
    const float TileWidth = 1.465f / 1.1f;

    public Core core;
    public Camera camera;
    public URLController urls;
    public NotificationsManager notifications;
    public Text fps;
    /// <summary>
    /// Keyed by the exact name the user types, such as "play 3". A second Button with the same name
    /// would replace the first entry.
    /// </summary>
    public readonly Dictionary<string, (GameObject button, Action press)> buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>Builds the scene and wakes it, before its first frame. promoUrl and serverUrl point the game's servers at this machine.</summary>
    public static MainScene Load(string prefsFile, string promoUrl = "http://127.0.0.1:8000/", string serverUrl = "http://127.0.0.1:8000")
    {
        // NewScene has to run first. It empties the old scene and sets the building flag, and
        // while that flag is set AddComponent wakes nothing, so Build can fill fields in any
        // order. EndScene clears the flag and sends the wakes.
        Host.NewScene(prefsFile);
        var s = new MainScene();
        s.Build(promoUrl, serverUrl);
        Host.EndScene();
        return s;
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's zero local position, so it sits at its parent's
        // origin.
        if (parent != null) go.transform.SetParent(parent, false);
        // An object made inactive is not woken by EndScene; its Awake waits for SetActive(true).
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new() =>
        Make(name, parent, active).AddComponent<T>();

    static Text Label(string name, Transform parent) => Add<Text>(name, parent);

    /// <summary>
    /// Each placeholder carries its name on both the sprite and the texture, and Look prints the
    /// banner by that sprite name.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name, texture = new Texture2D { name = name, width = 64, height = 64 } };

    static Image Picture(string name, Transform parent, bool enabled = true)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = Art(name);
        image.enabled = enabled;
        return image;
    }

    /// <summary>
    /// The object has no Unity Button component. Pressing it means calling the stored action
    /// through Press.
    /// </summary>
    GameObject Button(string name, Transform parent, Action press)
    {
        var go = new GameObject(name);
        // AddComponent swaps out the Transform for the RectTransform, so this must happen before
        // SetParent. Otherwise the parent link would stay on the discarded Transform.
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.AddComponent<Image>().sprite = Art(name);
        go.AddComponent<ButtonSize>();
        buttons[name] = (go, press);
        return go;
    }

    void Build(string promoUrl, string serverUrl)
    {
        // camera, its borders and the background that takes a tap beside the tiles
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        // Because the camera sits at z -10, tiles at z 0 and the background at world z 10 are all
        // in front of it.
        cam.transform.position = new Vector3(0, 0, -10);
        camera = cam.AddComponent<Camera>();
        MoveCamera moveCamera = cam.AddComponent<MoveCamera>();
        for (int i = 0; i < 3; i++)
            moveCamera.listBgs_borders_1.Add(Add<SpriteRenderer>("border " + i, cam.transform).transform);
        // The background shares layer 8 with the tiles (see Tile). A raycast with zero direction
        // enters every box it hits at t 0, and ties are then broken by lower z, so a tile at z 0
        // is chosen over the background at z 10.
        BoxCollider2D background = Add<BoxCollider2D>("background", cam.transform);
        background.size = new Vector2(20, 20);
        background.gameObject.layer = 8;
        background.transform.localPosition = new Vector3(0, 0, 20);

        // Objects wake in the order they are made, so PlayMap's Awake runs before Core's.
        PlayMap map = Add<PlayMap>("PlayMap");
        for (int i = 0; i < 4; i++) map.listPokemonsSprites.Add(Art("pokemon " + i));
        // Every pooled tile is a child of PlayMap, so PlayMap's scale applies to the tile and to
        // its collider.
        foreach (string kind in TileKinds)
            for (int i = 0; i < 10; i++) map.listNodesBuffer.Add(Tile(kind, map.transform));

        GameObject hud = Make("HUD");
        core = Add<Core>("Core");
        core.mc_MoveCamera = moveCamera;
        core.mc_PlayMap = map;
        // Effect takes these two objects out of the scene as prefabs, so only copies made by
        // Instantiate ever appear or wake.
        core.effect_finger_miss = Effect("finger miss");
        core.effect_note_miss = Effect("note miss");
        // These three stay in the scene and keep playOnAwake false, so they play only when Play is
        // called on them.
        core.num_effect_3 = Add<ParticleSystem>("+3");
        core.num_effect_5 = Add<ParticleSystem>("+5");
        core.num_effect_7 = Add<ParticleSystem>("+7");
        core.score_GUI = Label("score", hud.transform);
        // Look prints the score only while this label is active.
        core.score_GUI.gameObject.SetActive(false);
        core.total_score_GUI = Label("total score", hud.transform);
        core.sp_fader = Picture("fader", hud.transform);
        // The fader starts with alpha 0, which is fully transparent.
        core.sp_fader.color = new Color(0, 0, 0, 0);
        // Starts inactive. Look adds ENDLESS to the score line while it is active.
        core.endless = Make("endless", hud.transform, false);
        // Seventeen entries with ids 10 to 26, priced at (id - 9) * 100: id 10 costs 100 and id 26
        // costs 1700.
        for (int id = 10; id < 27; id++)
            core.listStoreDatas.Add(new StoreData { id_item = id, price_item = (id - 9) * 100 });

        Add<SaveManager>("SaveManager");
        SoundController sound = Add<SoundController>("SoundController");
        // Both sources sit on the SoundController's own object.
        sound.source_hand = sound.gameObject.AddComponent<AudioSource>();
        sound.source_second_hand = sound.gameObject.AddComponent<AudioSource>();
        sound.gameover_clip = new AudioClip { name = "game over" };
        sound.menu_clip = new AudioClip { name = "menu click" };
        sound.listNotesNames.AddRange(NoteNames);
        Add<AudioCenter>("AudioCenter");

        urls = Add<URLController>("URLController");
        urls.application_id = "piano_tiles";
        urls.os_type = "android";
        urls.accaunt_type = "team";
        urls.url_instruction = promoUrl + "ArcadeTapTapBunnerInstruction_";
        urls.url_team_name = promoUrl + "ArcadeTapTapName_";

        Menu_GUI menu = Add<Menu_GUI>("Menu");
        core.mc_Menu_GUI = menu;
        // Builds twenty-seven menu rows, numbered 0 to 26.
        for (int i = 0; i < 27; i++)
        {
            // Each lambda needs its own copy of the index. If the lambdas captured i directly,
            // every one would see 27 once the loop ends.
            int song = i;
            SongItem item = Add<SongItem>("song " + i, menu.transform);
            item.songName = Label("name", item.transform);
            item.songDesc = Label("description", item.transform);
            item.left_block_active = Make("open", item.transform);
            item.left_block_passive = Make("locked", item.transform);
            item.play_btn = Button("play " + i, item.transform, () => core.Play_btn(song));
            item.buy_btn = Button("buy " + i, item.transform, () => core.StoreBuy(song));
            item.star_1 = Picture("star 1", item.transform, false);
            item.star_2 = Picture("star 2", item.transform, false);
            item.star_3 = Picture("star 3", item.transform, false);
            menu.listSongItems.Add(item);
        }
        // The banner is a recorded button, and its Image is what Menu_GUI holds as banner_2.
        menu.banner_2 = Button("banner", menu.transform, () => menu.ClickToAds(0)).GetComponent<Image>();
        // These method groups bind to the core and sound instances made above, so they have to be
        // created after them.
        Button("share", menu.transform, core.SocialShare_btn);
        Button("like", menu.transform, core.Like_btn);
        Button("moregames", menu.transform, core.MoreGame_btn);
        Button("removeads", menu.transform, core.RemoveAd_btn);
        Button("sound", menu.transform, sound.SoundSwitch);

        // Game over and Stars start inactive, so their scripts stay asleep until something
        // activates them.
        GameOver_GUI gameOver = Add<GameOver_GUI>("Game over", null, false);
        core.mc_GameOver_GUI = gameOver;
        gameOver.songName_txt = Label("song", gameOver.transform);
        gameOver.star_1 = Picture("star 1", gameOver.transform, false);
        gameOver.star_2 = Picture("star 2", gameOver.transform, false);
        gameOver.star_3 = Picture("star 3", gameOver.transform, false);
        gameOver.score_txt = Label("score", gameOver.transform);
        gameOver.total_score_txt = Label("total score", gameOver.transform);
        Button("retry", gameOver.transform, core.Ratry_btn);
        Button("menu", gameOver.transform, core.BackTomenu_btn);

        Stars_GUI stars = Add<Stars_GUI>("Stars", null, false);
        core.mc_Stars_GUI = stars;
        (stars.star_1, stars.image_star_1, stars.anim_star_1) = Star(1, stars.transform);
        (stars.star_2, stars.image_star_2, stars.anim_star_2) = Star(2, stars.transform);
        (stars.star_3, stars.image_star_3, stars.anim_star_3) = Star(3, stars.transform);

        // Added with no fields set.
        Add<GoogleAdMobManager>("GoogleAdMobManager");
        Add<GoogleAnalyticsManager>("GoogleAnalyticsManager");
        notifications = Add<NotificationsManager>("NotificationsManager");
        notifications.server_url = serverUrl;
        FPSCounter counter = Add<FPSCounter>("FPSCounter");
        // A single label is shared by FPSCounter, which writes it, and Look, which reads it
        // through fps.
        counter.fps_txt = fps = Label("fps", hud.transform);
    }

    static (GameObject, Image, Animator) Star(int n, Transform parent)
    {
        Image image = Picture("star " + n, parent);
        // Hidden at first. Look counts a star only while its object is active and its Image is
        // enabled.
        image.gameObject.SetActive(false);
        Animator animator = image.gameObject.AddComponent<Animator>();
        // Setting the "hide" trigger calls StarDeactive on every MonoBehaviour on the star's
        // object that has that method, including StarDisable.
        animator.triggerEvents["hide"] = "StarDeactive";
        image.gameObject.AddComponent<StarDisable>();
        return (image.gameObject, image, animator);
    }

    static GameObject Effect(string name)
    {
        ParticleSystem effect = Add<ParticleSystem>(name);
        // Each copy plays as soon as Instantiate wakes it.
        effect.playOnAwake = true;
        effect.gameObject.AddComponent<FXAutoDestroy>();
        // This must come after every AddComponent call. Once the object is out of the scene list,
        // EndScene never wakes it; only its copies wake.
        Host.MakePrefab(effect.gameObject);
        return effect.gameObject;
    }

    /// <summary>A tile of one kind, parked off the lanes: its pivot at the bottom, top_point at its top.</summary>
    static NodeData Tile(string kind, Transform parent)
    {
        // A kind with no '_' makes the second index throw IndexOutOfRangeException.
        string code = kind.Split('_')[0], beats = kind.Split('_')[1];
        float slot = SlotHeight[beats], height = slot * Slots[code];
        GameObject go = Make(kind, parent);
        // Layer 8 and the "Note" tag are the same for every tile. The background shares the layer.
        go.layer = 8;
        go.tag = "Note";
        go.transform.position = new Vector3(-7, 0, 0);
        go.AddComponent<SpriteRenderer>().sprite = Art("tile");
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(TileWidth, height);
        // Centring the box at half the height makes it run from the pivot up to the top. For
        // "K_0.5", height 3.5 and offset 1.75 span local y 0 to 3.5.
        box.offset = new Vector2(0, height / 2);
        NodeData tile = go.AddComponent<NodeData>();
        tile.cod_id = kind;
        tile.top_point = Make("top", go.transform).transform;
        // top_point marks the tile's top, and OnScreen uses it for the top edge on screen.
        tile.top_point.localPosition = new Vector3(0, height, 0);
        if (SingleTiles.Contains(kind))
        {
            tile.single_hide = Add<AnimationUser>("overlay", go.transform);
            tile.single_hide.gameObject.AddComponent<SpriteRenderer>().sprite = Art("tile played");
            // Scale 0 starts the overlay invisible. Its curve rises linearly from 0 to 1 over
            // lenghtAnim, which is 1.
            tile.single_hide.transform.localScale = new Vector3(0, 0, 1);
            tile.single_hide.animCurvePutIn = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            tile.single_hide.lenghtAnim = 1;
            tile.single_hide.enabled = false;
            // Single tiles stop here, with no slice and no markers.
            return tile;
        }
        // The slice starts inactive at local y 0.27, the same for every multi-slot kind.
        tile.slize_top = Make("slice", go.transform, false).transform;
        tile.slize_top.localPosition = new Vector3(0, 0.27f, 0);
        // Adds one marker at each slot boundary below the top. "K" gets 1 marker and "J" gets 3;
        // "J_0.25" puts them at 0.44, 0.88 and 1.32. "M" and "L" get none, since 0.5 and 1 are not
        // above 1.
        for (int i = 1; i < Slots[code]; i++)
        {
            Transform marker = Make("marker " + i, go.transform, false).transform;
            marker.localPosition = new Vector3(0, slot * i, 0);
            tile.listSecondHandPoints.Add(marker);
        }
        return tile;
    }

    /// <summary>A press as Unity's event system sends it: pointer down, the button's call, pointer up.</summary>
    public void Press(string name)
    {
        // Refuses the press if the name is unknown, or if the button or any of its parents is
        // inactive. It then prints a message and runs no frame.
        if (!buttons.TryGetValue(name, out var b) || !b.button.activeInHierarchy)
        {
            Console.WriteLine("no button \"" + name + "\" on the screen");
            return;
        }
        // Runs each pointer-down handler on the button and its active children, then the action,
        // then each pointer-up handler. GetComponentsInChildren gives nothing for an inactive
        // object.
        foreach (IPointerDownHandler h in b.button.GetComponentsInChildren<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
        b.press();
        foreach (IPointerUpHandler h in b.button.GetComponentsInChildren<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
        // One frame runs afterward, so scripts react to the press before the next command.
        Host.Frame();
    }

    /// <summary>A touch at screen pixel x,y, released a frame later.</summary>
    public static void Tap(float x, float y)
    {
        Input.Press(x, y);
        // The touch lasts for one whole frame's Update before it is released. The release then
        // gets its own frame.
        Host.Frame();
        Input.Release();
        Host.Frame();
    }

    /// <summary>A tile's lane centre and its bottom and top on the screen, in pixels.</summary>
    public (float x, float bottom, float top) OnScreen(NodeData tile)
    {
        // The bottom comes from the tile's own position (its pivot) and the top from top_point.
        // The lane x is read at the bottom.
        Vector3 bottom = camera.WorldToScreenPoint(tile.tr.position), top = camera.WorldToScreenPoint(tile.top_point.position);
        return (bottom.x, bottom.y, top.y);
    }

    public IEnumerable<NodeData> TilesOnScreen() =>
        core.mc_PlayMap.listNodesInWork.Where(t => OnScreen(t).top > 0 && OnScreen(t).bottom < Screen.height);

    /// <summary>
    /// Counts the stars that are both enabled and active in the hierarchy.
    /// </summary>
    static int Shown(params Image[] stars) => stars.Count(s => s.enabled && s.gameObject.activeInHierarchy);

    public void Look()
    {
        // The fader's alpha is clamped to the range 0 to 1 and printed with two decimals.
        Console.WriteLine("fader: " + Math.Clamp(core.sp_fader.color.a, 0, 1).ToString("0.00") + ", fps: " + fps.text);
        Menu_GUI menu = core.mc_Menu_GUI;
        if (menu.gameObject.activeInHierarchy)
        {
            Console.WriteLine("menu, total score " + core.total_score_GUI.text);
            for (int i = 0; i < menu.listSongItems.Count; i++)
            {
                SongItem s = menu.listSongItems[i];
                // A row counts as open while its play button is active. Otherwise the row shows
                // the buy command to type.
                Console.WriteLine("  " + i + ". " + s.songName.text + " - " + s.songDesc.text + ", stars " + Shown(s.star_1, s.star_2, s.star_3)
                    + (s.play_btn.activeSelf ? ", open [play " + i + "]" : ", locked [buy " + i + "]"));
            }
            // A banner with no sprite prints an empty name before "[banner]".
            Console.WriteLine("  banner: " + (menu.banner_2.gameObject.activeSelf ? menu.banner_2.sprite?.name + " [banner]" : "none"));
            // The sound switch shows as on whenever the global listener volume is above zero.
            Console.WriteLine("  [share] [like] [moregames] [removeads] [sound: " + (AudioListener.volume > 0 ? "on" : "off") + "]");
        }
        if (core.score_GUI.gameObject.activeInHierarchy) Console.WriteLine("score " + core.score_GUI.text + (core.endless.activeSelf ? ", ENDLESS" : ""));
        Stars_GUI stars = core.mc_Stars_GUI;
        // The stars line is printed only when at least one star is shown.
        if (Shown(stars.image_star_1, stars.image_star_2, stars.image_star_3) > 0)
            Console.WriteLine("stars shown: " + Shown(stars.image_star_1, stars.image_star_2, stars.image_star_3));
        GameOver_GUI over = core.mc_GameOver_GUI;
        if (over.gameObject.activeInHierarchy)
            Console.WriteLine("game over: " + over.songName_txt.text + ", stars " + Shown(over.star_1, over.star_2, over.star_3)
                + ", score " + over.score_txt.text + ", total score " + over.total_score_txt.text + " [retry] [menu]");
        foreach (NodeData t in TilesOnScreen())
        {
            var (x, bottom, top) = OnScreen(t);
            // Pixel positions are truncated to whole numbers. The word "played" follows when the
            // tile's isUse is set.
            Console.WriteLine("tile " + t.cod_id + " lane " + t.way + ": x " + (int)x + ", y " + (int)bottom + ".." + (int)top + (t.isUse ? ", played" : ""));
        }
    }
}
