// The engine's part that scene files play: builds each scene the game loads, with every object the scripts find by
// name or tag and every inspector field they read, and fires the animation events that the clips would fire.
using System;
using System.Collections;
using Controller;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs when its scene is loaded. It creates the objects bare, then fills in the
/// fields the game scripts read. Where the order of creation matters, the notes below say so.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Read each time a scene is built, and cleared by Program for --mobile before Splash loads. It
    /// decides Overlord's target and whether Menu and Custom show the touch pad.
    /// </summary>
    public static bool IsDesktop = true;

    /// <summary>
    /// The names are the keys Engine.LoadScene looks up; Program loads Splash first.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("Intro Screen", Intro);
        Engine.RegisterScene("Title Screen", Title);
        Engine.RegisterScene("Menu Screen", Menu);
        Engine.RegisterScene("Game Screen", Game);
        Engine.RegisterScene("Custom Levels Screen", Custom);
        Engine.RegisterScene("Credits", Credits);
    }

    // ----- building blocks -----

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        // worldPositionStays is false, and x and y are then set as localPosition, so they are
        // always relative to the parent, or to the world with no parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        // The object is placed and parented before it is switched off, so children can still be
        // built under an inactive object.
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>
    /// A sprite carries only its name, which is what Program.Screen prints for it.
    /// </summary>
    static Sprite Spr(string name) => Sprite.Create(name);

    /// <summary>A blank placeholder sound: silence of the given length at a low rate.</summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, Math.Max(1, (int)(seconds * 1000)), 1, 1000, false);

    static SpriteRenderer Rend(GameObject g, string sprite = null, bool enabled = true)
    {
        var r = g.AddComponent<SpriteRenderer>();
        // With no name the sprite is null, and Screen leaves the renderer out until a script gives
        // it one.
        r.sprite = sprite == null ? null : Spr(sprite);
        r.enabled = enabled;
        return r;
    }

    /// <summary>
    /// Parsed on the first translated label and kept for every later scene and load.
    /// </summary>
    static JSONNode translations;

    static Text Label(string name, Transform parent, string id = null, bool enabled = true, float x = 0, float y = 0, bool visible = true)
    {
        var g = Obj(name, parent, x, y);
        var t = g.AddComponent<Text>();
        t.enabled = enabled;
        // Alpha 0 is below Screen's 0.01 cutoff, so an invisible label is left out even though it
        // is enabled.
        if (!visible) t.color = new Color(1, 1, 1, 0);
        if (id != null)
        {
            // A scene file's text holds its English text from the start; TranslatedText translates it.
            translations = translations ?? JSON.Parse(Resources.Load<TextAsset>("translations").text);
            // Only the "EN" entry is read here, whatever language was chosen.
            t.text = translations[id]["EN"].Value;
            var tt = g.AddComponent<TranslatedText>();
            tt.ID = id;
            tt.fontSizeDesktop = 40;
            tt.fontSizeMobile = 36;
        }
        return t;
    }

    static Camera MainCamera(bool shake, float size = 57f)
    {
        var g = Obj("Main Camera");
        // The tag makes this Camera.main, which Program uses to place taps and to judge whether
        // sprites are in view.
        g.tag = "MainCamera";
        // The camera sits at z -10, behind the player at -7 and the other objects at 0.
        g.transform.position = new Vector3(0, 0, -10);
        var cam = g.AddComponent<Camera>();
        cam.orthographicSize = size;
        // Only Title, Menu, Game and Custom ask for CameraShake; Splash, Intro and Credits do not.
        if (shake) g.AddComponent<CameraShake>();
        return cam;
    }

    static BoxCollider2D Box(GameObject g, string layer, float size, bool enabled = true)
    {
        // The layer is looked up by name, so "dpad", "Mover" and "Arrow" must be layers
        // NameToLayer knows.
        g.layer = LayerMask.NameToLayer(layer);
        var c = g.AddComponent<BoxCollider2D>();
        // The collider is square: size 8 gives an 8 by 8 box.
        c.size = new Vector2(size, size);
        c.enabled = enabled;
        return c;
    }

    static AudioSource Source(GameObject g, AudioClip clip = null)
    {
        var s = g.AddComponent<AudioSource>();
        s.clip = clip;
        return s;
    }

    /// <summary>Runs an animation clip's events: each (seconds, action) after the clip starts.</summary>
    static void ClipEvents(GameObject g, bool loop, params (float at, Action action)[] events)
    {
        // Each call adds its own ClipPlayer, so several clips on one object run independently.
        g.AddComponent<ClipPlayer>().Play(loop, events);
    }

    /// <summary>
    /// Fires action on the animator's object a clip's length after it gets trigger; copies of the object keep the clip.
    /// </summary>
    static void OnTrigger(Animator a, string trigger, float delay, Action<GameObject> action)
    {
        // Assigning replaces any earlier handler, so an animator keeps one trigger action and
        // ignores other triggers.
        a.onTrigger = (anim, t) =>
        {
            // The handler uses anim.gameObject rather than the captured animator, so a copied
            // object fires on itself. Each trigger adds a fresh one-shot player, so a second
            // trigger inside the delay fires the action twice.
            if (t == trigger) anim.gameObject.AddComponent<ClipPlayer>().Play(false, (delay, () => action(anim.gameObject)));
        };
    }

    /// <summary>The shooter at the centre and the input that moves it: the keys, the stick and, on mobile, the touch pad.</summary>
    static Player.Model PlayerAndInput(bool padActive)
    {
        var sfx = Obj("SFX");
        Source(sfx);
        // The shot sound is 0.2 s of silence: 200 samples at 1000 a second.
        sfx.AddComponent<SFX_C>().shotSnd = Clip("snd_shot", 0.2f);

        var player = Obj("Player");
        player.transform.position = new Vector3(0, 0, -7);
        Rend(player, "spr_player");
        var model = player.AddComponent<Player.Model>();

        // The pad is built in every scene and is inactive when padActive is false. Game relies on
        // it existing, because it looks it up by the name "Dpad".
        var dpad = Obj("Dpad", null, 0, -40, padActive);
        (string name, string tag, float x, float y)[] pads = { ("dpad Left", "A", -12, 0), ("dpad Right", "D", 12, 0), ("dpad Up", "W", 0, 10), ("dpad Down", "S", 0, -10) };
        // For example ("dpad Left", "A", -12, 0) gives a button tagged A, 12 units left of the
        // pad, with the sprite "spr_dpad_Left".
        foreach (var p in pads)
        {
            var b = Obj(p.name, dpad.transform, p.x, p.y);
            b.tag = p.tag;
            Rend(b, "spr_" + p.name.Replace(" ", "_"));
            // The tag and the dpad layer are the pair Program's tap command searches for.
            Box(b, "dpad", 8);
        }
        Obj("Input").AddComponent<Input_C>();
        return model;
    }

    // ----- scenes -----

    static void Splash()
    {
        // Steam first, so it is up before Overlord's Awake reads it.
        var steam = Obj("Steam");
        steam.AddComponent<SteamManager>();
        steam.AddComponent<SteamController>();
        steam.AddComponent<SteamStatsAchievements>();
        steam.AddComponent<SteamLeaderboards>();
        steam.AddComponent<SteamWorkshop>();

        var overlordObject = Obj("Overlord");
        // SaveLoad sits on the Overlord object and is added before Overlord itself.
        overlordObject.AddComponent<SaveLoad>();
        var overlord = overlordObject.AddComponent<Overlord>();
        overlord.isDesktop = IsDesktop;
        // Desktop gets the Steam target and the custom levels screen; mobile gets Android and no
        // custom screen.
        overlord.target = IsDesktop ? TargetType.Steam : TargetType.Android;
        overlord.hasCustomScreen = IsDesktop;
        overlord.languageToTest = SystemLanguage.English;

        MainCamera(false);
        var splashObject = Obj("Splash");
        Source(splashObject);
        var splash = splashObject.AddComponent<Splash>();
        var logo = Obj("Logo", splashObject.transform);
        // The logo is an Image with no sprite, so Screen lists it only after Splash assigns one.
        splash.logoImage = logo.AddComponent<Image>();
        splash.sprSplashWithIcon = Spr("spr_splash_icon");
        splash.sprSplashWithIconAndWords = Spr("spr_splash_icon_words");
        splash.sprPublishersLogos = Spr("spr_publishers");
        // Clip turns 0.3 s into 300 samples at 1000 a second, and keeps at least one sample, so a
        // length of 0 still makes a 1-sample clip.
        splash.sndSplash = Clip("snd_splash", 0.3f);
    }

    static void Intro()
    {
        MainCamera(false);
        var intro = Obj("Intro").AddComponent<IntroController>();
        // The intro text is enabled but transparent, so it stays out of the report until a script
        // raises its alpha.
        intro.text1 = Label("Intro Text", intro.transform, "intro_text", true, 0, 0, false);
    }

    static void Title()
    {
        MainCamera(true);
        var bg = Obj("Background Intro");
        var bgc = bg.AddComponent<BGIntroController>();
        bgc.compAudio = Source(bg, Clip("snd_intro_mover", 0.3f));
        // Each mover child takes "spr_" plus its name with underscores, so "Red Mover Walls" uses
        // "spr_Red_Mover_Walls". Its renderer starts disabled.
        SpriteRenderer R(string n) => Rend(Obj(n, bg.transform), "spr_" + n.Replace(" ", "_"), false);
        bgc.sprRendRedMover = R("Red Mover"); bgc.sprRendRedMoverWalls = R("Red Mover Walls");
        bgc.sprRendBlueMover = R("Blue Mover"); bgc.sprRendBlueMoverWalls = R("Blue Mover Walls");
        bgc.sprRendYellowMover = R("Yellow Mover"); bgc.sprRendYellowMoverWalls = R("Yellow Mover Walls");
        bgc.sprRendGreenMover = R("Green Mover"); bgc.sprRendGreenMoverWalls = R("Green Mover Walls");
        // The four Show messages go out once, half a second apart, to the BGIntroController on bg,
        // as the clip's events would.
        ClipEvents(bg, false, (0.5f, () => bg.SendMessage("ShowRedMover")), (1.0f, () => bg.SendMessage("ShowBlueMover")),
            (1.5f, () => bg.SendMessage("ShowYellowMover")), (2.0f, () => bg.SendMessage("ShowGreenMover")));

        var title = Obj("Title");
        Source(title, Clip("snd_start", 0.5f));
        var tc = title.AddComponent<TitleScreenController>();
        tc.goLogo = Obj("Logo", null, 0, 20);
        Rend(tc.goLogo, "spr_logo");
        tc.goWalls = Obj("Walls");
        Rend(tc.goWalls, "spr_walls");
        var desktop = Obj("Desktop");
        var mobile = Obj("Mobile");
        // Both the desktop and the mobile labels are built on every platform, and the title
        // controller is given both sets.
        tc.goLabelDesktop = Label("Press Any Key", desktop.transform, "press_any_key", true, 0, -30).gameObject;
        tc.goLoadingDesktop = Label("Loading Desktop", desktop.transform, "loading", true, 0, -30).gameObject;
        // Both loading labels start inactive, and only the press or tap labels show at first.
        tc.goLoadingDesktop.SetActive(false);
        tc.goLabelMobile = Label("Tap To Start", mobile.transform, "tap_to_start", true, 0, -30).gameObject;
        tc.goLoadingMobile = Label("Loading Mobile", mobile.transform, "loading", true, 0, -30).gameObject;
        tc.goLoadingMobile.SetActive(false);

        var pulse = Obj("Label Pulse");
        var lp = pulse.AddComponent<LabelPulsing>();
        lp.goLabelDesktop = tc.goLabelDesktop; lp.goLabelMobile = tc.goLabelMobile;
        lp.goLoadingDesktop = tc.goLoadingDesktop; lp.goLoadingMobile = tc.goLoadingMobile;
        // The looping pulse fires at 0.2, 0.4 and 0.6 s. The empty event at 1.0 only stretches the
        // clip to one second before it starts over.
        ClipEvents(pulse, true, (0.2f, () => pulse.SendMessage("DoFirstPulse")), (0.4f, () => pulse.SendMessage("DoSecondPulse")),
            (0.6f, () => pulse.SendMessage("DoThirdPulse")), (1.0f, null));
    }

    static void Menu()
    {
        MainCamera(true);
        var menuObject = Obj("Menu");
        var info = menuObject.AddComponent<LevelsInfo>();
        info.sprWallsTopDoorBlocked = Spr("spr_walls_top_blocked");
        info.sprWallsTopRightDoorBlocked = Spr("spr_walls_top_right_blocked");
        info.sprWallsRightDoorBlocked = Spr("spr_walls_right_blocked");
        info.sprWallFree = Spr("spr_walls_free");

        var menu = menuObject.AddComponent<Menu_C>();
        // The touch pad shows in the menu only on mobile.
        menu.obj_player = PlayerAndInput(!IsDesktop);
        menu.goScreens = Obj("Screens");
        // Ten screens, numbered -1 through 8, placed 64 units apart, so Screen 7 sits at x 448.
        // All are tagged "Screen".
        for (int i = -1; i <= 8; i++)
        {
            var screen = Obj("Screen " + i, menu.goScreens.transform, i * 64f, 0);
            screen.tag = "Screen";
            Rend(Obj("Wall", screen.transform), "spr_walls_free");
        }
        menu.goLeftArrow = Obj("Left Arrow", null, -25, 0); Rend(menu.goLeftArrow, "spr_arrow_left");
        menu.goRightArrow = Obj("Right Arrow", null, 25, 0); Rend(menu.goRightArrow, "spr_arrow_right");
        menu.goUpArrow = Obj("Up Arrow", null, 0, 25); Rend(menu.goUpArrow, "spr_arrow_up");
        var up = menu.goUpArrow.AddComponent<Animator>();
        // The up arrow's clip ends by opening the chosen screen.
        OnTrigger(up, "moveUp", 0.3f, g =>
        {
            // currentScreen 7 opens the custom levels and 8 the credits; every other screen opens
            // the game.
            if (menu.currentScreen == 7) menu.GoToCustomScreen();
            else if (menu.currentScreen == 8) menu.GoToCreditsScreen();
            else menu.GoToGameScreen();
        });
        // The loading label is built active and then hidden, so it exists for Menu_C to show.
        menu.goLoading = Label("Loading", null, "loading").gameObject; menu.goLoading.SetActive(false);
        menu.goCredits = Label("Credits", null, "credits").gameObject;
        menu.goCustom = Label("Custom", null, "custom").gameObject;
        menu.goEndless = Label("Endless", null, "endless").gameObject;
        // Volume has no id, so it gets no TranslatedText and starts with no text.
        menu.goVolume = Label("Volume", null).gameObject;
        menu.goFullscreen = Label("Fullscreen", null, "fullscreen").gameObject;
        menu.goLevelLabel = Obj("Level Label", null, 1.5f, 12);
        Rend(menu.goLevelLabel, "spr_level");
        // The tens and units digits have renderers with no sprite; the units sit 5 units right of
        // the tens.
        menu.goLevelLabelTens = Obj("Level Label Tens", menu.goLevelLabel.transform); Rend(menu.goLevelLabelTens);
        menu.goLevelLabelUnits = Obj("Level Label Units", menu.goLevelLabel.transform, 5, 0); Rend(menu.goLevelLabelUnits);
        menu.goDone = Obj("Done", null, 0, -12); Rend(menu.goDone);
        // Four grade sprites, C, B, A and A+, for the done mark below the level label.
        menu.sprDoneC = Spr("spr_done_c"); menu.sprDoneB = Spr("spr_done_b"); menu.sprDoneA = Spr("spr_done_a"); menu.sprDoneAPlus = Spr("spr_done_a_plus");
        menu.goNope = Obj("Nope", null, 0, 0, false); Rend(menu.goNope, "spr_nope");
        menu.goComingSoon = Label("Coming Soon", null, "comingsoon").gameObject; menu.goComingSoon.SetActive(false);
        menu.textTimer = Label("Timer", null);
        menu.compAudioPreview = Source(Obj("Preview"));
        menu.clipPreview1 = Resources.Load<AudioClip>("Music/Song1"); menu.clipPreview2 = Resources.Load<AudioClip>("Music/Song2");
        menu.clipPreview3 = Resources.Load<AudioClip>("Music/Song3"); menu.clipPreview4 = Resources.Load<AudioClip>("Music/Song4");
        menu.clipPreview5 = Resources.Load<AudioClip>("Music/Song5"); menu.clipPreview6 = Resources.Load<AudioClip>("Music/Song6");
        menu.statsLevel = Label("Stats Level", null);
        menu.goMenuButton = Obj("Menu Button", null, 0, -25); Rend(menu.goMenuButton, "spr_button_up");
        menu.goMenuButtonTop = Obj("Menu Button Top", null, 0, 25); Rend(menu.goMenuButtonTop, "spr_button_up");
        menu.sprButtonUp = Spr("spr_button_up"); menu.sprButtonDown = Spr("spr_button_down");
        menu.goSubLevelLabel = Obj("Sub Level Label", null, 8, 12); Rend(menu.goSubLevelLabel);
        menu.sprSublevelA = Spr("spr_sublevel_a"); menu.sprSublevelB = Spr("spr_sublevel_b");
        menu.goQuitIcon = Obj("Quit Icon"); Rend(menu.goQuitIcon, "spr_quit");
        menu.textLeaderboardCategory = Label("Leaderboard Category", null);
    }

    static void Game()
    {
        MainCamera(true);
        var canvasObject = Obj("Canvas");
        // The one Canvas is shared by GUI_C and Game_C, and ui is the parent of every on-screen
        // text.
        var canvas = canvasObject.AddComponent<Canvas>();
        Transform ui = canvasObject.transform;

        var bg = Obj("Background");
        Rend(bg);
        var background = bg.AddComponent<Background_C>();
        background.sprRed = Spr("spr_bg_red"); background.sprBlue = Spr("spr_bg_blue"); background.sprPurple = Spr("spr_bg_purple");
        background.sprGreen = Spr("spr_bg_green"); background.sprWhite = Spr("spr_bg_white");
        // The split background's renderer starts disabled and without a sprite.
        background.rndSplit = Rend(Obj("Split Background", bg.transform), null, false);

        // GUI first: the spawner hands it the rank thresholds in its Awake.
        var guiObject = Obj("GUI", ui);
        var gui = guiObject.AddComponent<GUI_C>();
        gui.mainCanvas = canvas;
        gui.goTimerInfo = Obj("Timer Info", ui, 245, 0);
        gui.goBestTime = Label("Best Time", gui.goTimerInfo.transform).gameObject;
        gui.goCurrentTime = Label("Current Time", gui.goTimerInfo.transform).gameObject;
        gui.goBestLabel = Label("Best Label", gui.goTimerInfo.transform, "best").gameObject;
        gui.goCurrentLabel = Label("Current Label", gui.goTimerInfo.transform, "now").gameObject;
        gui.textScreenTimer = Label("Screen Timer", ui, null, true, 245, 0);
        gui.goWallsEnding = Obj("Walls Ending", null, 0, 0, false);
        Rend(gui.goWallsEnding, "spr_walls_ending");
        // The message label sits at y 200 and starts transparent.
        gui.messageLabel = Label("Message Label", ui, null, true, 0, 200, false);
        gui.textNewRecord = Label("Record Label", gui.goTimerInfo.transform, "new_record", false);
        gui.textLoading = Label("Loading Label", ui, null, false);
        Label("Streak Label", ui, "streak", true, -220, 0);
        Label("Streak Number Label", ui, null, true, -220, -275);
        Label("Biggest Streak Label", ui, "biggest_streak", false);
        Label("Biggest Streak Number Label", ui);
        Label("Rank Label", ui);
        Label("Your Rank Is Label", ui, "your_rank_is", false);
        Label("Rank Adjective Label", ui);

        var spawner = Obj("Pattern Spawner").AddComponent<PatternSpawner>();

        var walls = Obj("Walls");
        Rend(walls, "spr_walls_open");
        walls.AddComponent<Animator>();
        walls.AddComponent<WallPulsing>();

        var pool = Obj("Movers");
        var bounces = Obj("Shot Bounces");
        // A pool of twelve movers, parked at x -1500, well outside the view. Each has a 4-unit
        // collider on the Mover layer and both the enemy and friend sprites.
        for (int i = 0; i < 12; i++)
        {
            var m = Obj("Mover " + i, pool.transform, -1500, 80);
            Rend(m);
            Box(m, "Mover", 4);
            var mm = m.AddComponent<Mover.Model>();
            mm.sprEnemy = Spr("spr_bad_guy");
            mm.sprFriend = Spr("spr_good_guy");
        }
        // Six shot bounces, parked off screen like the movers.
        for (int i = 0; i < 6; i++)
        {
            var b = Obj("Shot Bounce " + i, bounces.transform, -1500, 80);
            Rend(b, "spr_shot_bounce");
            // The bounce clip hands the bounce back to the pool when it ends.
            OnTrigger(b.AddComponent<Animator>(), "isActive", 0.2f, g => MoverPooler.Instance.SetShotBounceToInactive(g));
        }
        var pooler = pool.AddComponent<MoverPooler>();
        pooler.shotBouncesContainer = bounces.transform;
        // The first mover and the first bounce serve as the prefabs the pooler copies. Copied
        // bounces still return themselves to the pool, because OnTrigger acts on the animator's
        // own object.
        pooler.pfbMover = pool.transform.GetChild(0).gameObject;
        pooler.pfbShotBounce = bounces.transform.GetChild(0).gameObject;

        var whiteArea = Obj("White Area", null, 0, 0, false);
        Rend(whiteArea, "spr_white_area");
        whiteArea.AddComponent<WhiteAreaPulsing>();

        var gameObject = Obj("Game");
        var game = gameObject.AddComponent<Game_C>();
        game.compAudio = Source(gameObject);
        // The game always builds the pad active, on desktop too.
        game.obj_player = PlayerAndInput(true);
        game.compPlayer = game.obj_player;
        game.playerTransf = game.obj_player.transform;
        game.pattern_spawner = spawner;
        game.mainCanvas = canvas;
        game.goWalls = walls;
        game.goWhiteArea = whiteArea;
        // Found by name, so this must come after the PlayerAndInput call above.
        game.goDpad = GameObject.Find("Dpad");
        game.goLoadingHorizontal = Label("Loading Horizontal", ui, "loading").gameObject;
        game.goLoadingVertical = Label("Loading Vertical", ui, "loading").gameObject;
        game.goBlinkingLayer = Obj("Blinking Layer", null, 0, 0, false);
        Rend(game.goBlinkingLayer, "spr_blinking_layer");
        game.goLevelCleared = Label("Level Cleared", ui, "level_cleared", true, 0, 0, false).gameObject;
        game.goLevelSaved = Label("Level Saved", ui, "level_saved", true, 0, 0, false).gameObject;
        game.sprCloseLeft = Spr("spr_walls_close_left"); game.sprCloseTop = Spr("spr_walls_close_top");
        game.sprCloseRight = Spr("spr_walls_close_right"); game.sprCloseDown = Spr("spr_walls_close_down");
        game.loadingYourSongs = Label("Loading Your Songs", ui, null, false);
        game.noSongFound = Label("No Song Found", ui, "no_song_found", false);
        game.goEndingEffect = Obj("Ending Effect", null, 0, 0, false);
        Rend(game.goEndingEffect, "spr_ending_effect");
        game.sprWhiteAreaNormal = Spr("spr_white_area"); game.sprWhiteAreaRotated = Spr("spr_white_area_rotated");
        game.goLeftArrowBorder = Obj("Left Arrow Border", null, -15, 0);
        // The arrow borders start fully transparent, so Screen leaves them out.
        Rend(game.goLeftArrowBorder, "spr_arrow_border").color = new Color(1, 1, 1, 0);
        game.goUpArrowBorder = Obj("Up Arrow Border", null, 0, 15);
        Rend(game.goUpArrowBorder, "spr_arrow_border").color = new Color(1, 1, 1, 0);
        game.goAutomaticShooterContainers = Obj("Automatic Shooters", null, 0, 0, false);
        var shooter = Obj("Automatic Shooter", game.goAutomaticShooterContainers.transform);
        // Four automatic players at (±60, ±40), given IDs 1 to 4 clockwise from the top left.
        float[,] corners = { { -60, 40 }, { 60, 40 }, { 60, -40 }, { -60, -40 } };
        for (int i = 0; i < 4; i++)
        {
            var p = Obj("Automatic Player " + (i + 1), shooter.transform, corners[i, 0], corners[i, 1]);
            Rend(p, "spr_player");
            p.AddComponent<AutomaticPlayer>().shooterID = i + 1;
        }
        shooter.AddComponent<AutomaticShooter>();

        var events = Obj("Events").AddComponent<Event_C>();
        events.goWalls = walls;
        events.goArrows = Obj("Arrows", null, 0, 0, false);
        // For example "Again" goes at x 20, uses "spr_arrow_again", sits on the Arrow layer, and
        // gets a label with the id "again".
        foreach (var (name, x) in new[] { ("Again", 20f), ("Menu", -20f) })
        {
            var arrow = Obj(name, events.goArrows.transform, x, 0);
            Rend(arrow, "spr_arrow_" + name.ToLower());
            Box(arrow, "Arrow", 6);
            Label(name + " Text", arrow.transform, name.ToLower());
        }
        // The menu label starts with its Text disabled and carries its own Animator.
        var menuLabel = Label("Menu Label", ui, "menu", false);
        menuLabel.gameObject.AddComponent<Animator>();
        events.goVerticalRects = Obj("Vertical Rects", ui);
        events.goHorizontalRects = Obj("Horizontal Rects", ui);
        foreach (string n in new[] { "Up", "Down" }) Obj("Rect " + n, events.goVerticalRects.transform).AddComponent<Animator>();
        foreach (string n in new[] { "Left", "Right" }) Obj("Rect " + n, events.goHorizontalRects.transform).AddComponent<Animator>();
        events.goTutorialText = Label("Tutorial Text", ui).gameObject;
        events.goResults = Obj("Results", ui);
        Obj("Results Panel", events.goResults.transform).AddComponent<Animator>();
        // The loss panel is GUI_C's timer info: its best time is the text GUI_C writes.
        events.goTimeInfo = gui.goTimerInfo;
        events.textBestTime = Label("Best Time Label", events.goTimeInfo.transform, "best_time");
        // Event_C and GUI_C share one Text for the best time amount, so a value either writes is
        // the one shown.
        events.textBestTimeAmount = gui.goBestTime.GetComponent<Text>();
        // Event_C also shares GUI_C's new record text, which starts disabled.
        events.textNewRecord = gui.textNewRecord;
        events.textNewRecord.gameObject.AddComponent<Animator>();
        // The reason label sits at (5, 450) on the canvas.
        events.goReason = Label("Reason", ui, null, true, 5, 450).gameObject;

        var tutorial = Obj("Tutorial").AddComponent<TutorialControl>();
        tutorial.textSurvive = Label("Survive Text", ui, "survive", true, 0, 150, false);

        Obj("Rythm").AddComponent<Rythm>();
    }

    static void Custom()
    {
        MainCamera(true);
        var infoObject = Obj("Custom Levels Info");
        var info = infoObject.AddComponent<CustomLevelsInfo>();
        info.compAudio = Source(infoObject);

        var customObject = Obj("Custom Screen");
        var custom = customObject.AddComponent<CustomScreen>();
        custom.obj_player = PlayerAndInput(!IsDesktop);
        custom.goScreens = Obj("Screens");
        // Twenty-two screens, -1 through 20, each 64 units apart; screen 0, at x 0, is kept as the
        // first screen.
        for (int i = -1; i <= 20; i++)
        {
            var screen = Obj("Screen " + i, custom.goScreens.transform, i * 64f, 0);
            Rend(Obj("Wall", screen.transform), "spr_walls_top_bot");
            if (i == 0) custom.goFirstScreen = screen;
        }
        custom.sprWallLeftTopBot = Spr("spr_walls_left_top_bot");
        // The arrows start hidden: CustomScreen shows the ones the screen has.
        custom.goLeftArrow = Obj("Left Arrow", null, -25, 0, false); Rend(custom.goLeftArrow, "spr_arrow_left");
        // All four arrows are built inactive; the right, up and down arrows are built the same way
        // as the left.
        custom.goRightArrow = Obj("Right Arrow", null, 25, 0, false); Rend(custom.goRightArrow, "spr_arrow_right");
        custom.goUpArrow = Obj("Up Arrow", null, 0, 25, false); Rend(custom.goUpArrow, "spr_arrow_up");
        custom.goDownArrow = Obj("Down Arrow", null, 0, -25, false); Rend(custom.goDownArrow, "spr_arrow_down");
        // The up arrow's clip opens the chosen level (the editor records, the tutorial screen opens the guide);
        // the down arrow's goes back to the menu.
        OnTrigger(custom.goUpArrow.AddComponent<Animator>(), "moveUp", 0.3f, g =>
        {
            if (custom.currentScreen == 0) custom.OpenTutorial();
            else custom.GoToGameScreen();
        });
        // The down arrow's clip returns to the menu 0.3 s after its moveDown trigger.
        OnTrigger(custom.goDownArrow.AddComponent<Animator>(), "moveDown", 0.3f, g => custom.ReturnToMenuScreen());
        custom.goLoading = Label("Loading", null, "loading").gameObject; custom.goLoading.SetActive(false);
        custom.goDone = Obj("Done", null, 0, -12); Rend(custom.goDone);
        custom.sprDoneC = Spr("spr_done_c"); custom.sprDoneB = Spr("spr_done_b"); custom.sprDoneA = Spr("spr_done_a"); custom.sprDoneAPlus = Spr("spr_done_a_plus");
        custom.textTimer = Label("Timer", null);
        // The level name and the timer labels start empty, with no translation.
        custom.levelName = Label("Level Name", null);
    }

    static void Credits()
    {
        MainCamera(false);
        var creditsObject = Obj("Credits");
        var credits = creditsObject.AddComponent<Credits_C>();
        credits.textCredits = Label("Credits Text", null);
        // The background starts red; the other colours are kept for Credits_C to switch to.
        credits.rndbackground = Rend(Obj("Background"), "spr_bg_red");
        credits.sprBgRed = Spr("spr_bg_red"); credits.sprBgBlue = Spr("spr_bg_blue");
        credits.sprBgGreen = Spr("spr_bg_green"); credits.sprBgPurple = Spr("spr_bg_purple");
        credits.compAudioSFX = Source(Obj("SFX"));
        credits.sndShot = Clip("snd_shot", 0.2f);
        // The song source starts with Song5 loaded from Resources.
        credits.compAudioSong = Source(Obj("Song"), Resources.Load<AudioClip>("Music/Song5"));
    }
}

/// <summary>Plays an animation clip's events on the frames they fall on; a looping clip starts over after its last event.</summary>
public class ClipPlayer : MonoBehaviour
{
    /// <summary>
    /// The coroutine runs on this component, so removing the component also ends the clip.
    /// </summary>
    public void Play(bool loop, params (float at, Action action)[] events) => StartCoroutine(Run(loop, events));

    IEnumerator Run(bool loop, (float at, Action action)[] events)
    {
        do
        {
            // t goes back to 0 on each pass, so event times count from the start of the clip.
            // Events at 0.2, 0.4, 0.6 and 1.0 wait 0.2, 0.2, 0.2 and then 0.4.
            float t = 0;
            foreach (var e in events)
            {
                // Each wait is the gap since the previous event, so events are expected in rising
                // order of time.
                yield return new WaitForSeconds(e.at - t);
                t = e.at;
                // A null action is a timing-only event that just holds the clip's length.
                e.action?.Invoke();
            }
        } while (loop);
        // A looping player never gets here; a one-shot player removes only itself, not the object.
        Destroy(this);
    }
}
