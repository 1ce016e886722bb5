/*
 * Builds each scene's objects in code and wires their listeners to the screen components'
 * handlers. Build picks the main menu or a round from the name; a round stacks the UI, the player
 * rig, the game screen parts, the pause and options screens, the end screens and a set of targets.
 * Screen<T> appends each screen's CanvasGroup to a list that becomes UISystem.screens, so a
 * screen's index is the order it was built, and SwitchToScreen numbers depend on that order. Hold
 * controls go into Holds for Program's press and release. Templates made by Prefab stay inactive,
 * so Find and Show never see them.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the scene files would: "MainMenu", the levels "L00".."L29"
/// and the challenges "C00" and "C01", with the inspector wiring done by listeners.
/// </summary>
public static class Scenes
{
    /// <summary>Pointer down and up of the hold controls (the shoot button and release slider).</summary>
    public static readonly Dictionary<string, (Action down, Action up)> Holds = new Dictionary<string, (Action, Action)>();

    /// <summary>
    /// "L12" gives Round(false, 12); "C00" gives the first challenge; and any other "C" id with two
    /// digits, such as "C05", gives the second. "C1" and "MainMenu2" fail the length test and
    /// throw.
    /// </summary>
    public static void Build(string name)
    {
        // Cleared first so press and release cannot reach a previous scene's bow or cancel button.
        Holds.Clear();
        if (name == "MainMenu") MainMenu();
        else if (name.Length == 3 && (name[0] == 'L' || name[0] == 'C') && int.TryParse(name.Substring(1), out int id)) Round(name[0] == 'C', id);
        else throw new ArgumentException("No scene named " + name);
    }

    #region Helpers
    /// <summary>
    /// SetParent without keeping world position, so x, y and z are local to the parent; for a root
    /// object they are world coordinates.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Each component gets its own new object named after the control, which is the name Program's
    /// commands use.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button b = Add<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// The group is appended before the screen component is added; the list order becomes the
    /// screen index. The object is named after the type, so Show prints "0 MainMenuScreen".
    /// </summary>
    static T Screen<T>(List<CanvasGroup> screens, UISystem ui) where T : UIScreen
    {
        GameObject g = Obj(typeof(T).Name, ui.transform);
        screens.Add(g.AddComponent<CanvasGroup>());
        return g.AddComponent<T>();
    }

    /// <summary>
    /// TransitionBlack is the object whose active state makes Program's Click refuse every button.
    /// The screen list starts empty and must be copied to ui.screens after the last Screen call.
    /// </summary>
    static UISystem UI(out List<CanvasGroup> screens)
    {
        UISystem ui = Add<UISystem>("UISystem", null);
        ui.TransitionSpriteBlack = Add<CanvasGroup>("TransitionBlack", ui.transform);
        screens = new List<CanvasGroup>();
        return ui;
    }

    static CanvasGroup Group(string name, Transform parent) { return Add<CanvasGroup>(name, parent); }

    static Slider SliderObj(string name, Transform parent, UnityAction<float> onChange)
    {
        Slider s = Add<Slider>(name, parent);
        s.onValueChanged.AddListener(onChange);
        return s;
    }

    /// <summary>
    /// The two buttons are named after the selector, e.g. "QualityDecrease" and "QualityIncrease".
    /// The change event is created here before its listener is added.
    /// </summary>
    static OptionSelector Selector(string name, Transform parent, string[] options, UnityAction<int> onChange)
    {
        GameObject g = Obj(name, parent);
        OptionSelector sel = g.AddComponent<OptionSelector>();
        sel.OptionNames = options;
        sel.OptionLabel = Add<Text>(name + "Label", g.transform);
        sel.DecreaseBtn = Btn(name + "Decrease", g.transform, sel.Decrease);
        sel.IncreaseBtn = Btn(name + "Increase", g.transform, sel.Increase);
        sel.OptionChangedCallback = new IntEvent();
        sel.OptionChangedCallback.AddListener(onChange);
        return sel;
    }

    /// <summary>
    /// The AudioSource goes on the same object as RandomSound, with one clip named after the
    /// object, e.g. "DrawSoundsClip".
    /// </summary>
    static RandomSound Sound(GameObject g)
    {
        g.AddComponent<AudioSource>();
        RandomSound sound = g.AddComponent<RandomSound>();
        sound.clips = new[] { new AudioClip { name = g.name + "Clip" } };
        return sound;
    }

    /// <summary>
    /// A box takes size as given; a sphere takes half of size.x as radius, so Vector3.one * 0.8f
    /// gives radius 0.4. Other collider types only get the trigger flag.
    /// </summary>
    static T Box<T>(string name, Transform parent, Vector3 pos, Vector3 size, bool trigger = false) where T : Collider
    {
        GameObject g = Obj(name, parent, pos.x, pos.y, pos.z);
        T c = g.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider box) box.size = size;
        if (c is SphereCollider sphere) sphere.radius = size.x * 0.5f;
        return c;
    }

    /// <summary>
    /// Deactivated at once, so the template and its children stay out of Find and Show.
    /// </summary>
    static Transform Prefab(string name)
    {
        GameObject g = Obj(name);
        g.SetActive(false);
        return g.transform;
    }

    static ParticleSystem Particles(string name) { return Prefab(name).gameObject.AddComponent<ParticleSystem>(); }
    #endregion

    #region Main menu
    /// <summary>
    /// Screens are built in this order, giving indices 0 MainMenuScreen, 1 OptionsScreen, 2
    /// CreditsScreen, 3 MapScreen, 4 ChallengesIntro, 5 ChallengesScreen and 6 ShopScreen.
    /// </summary>
    static void MainMenu()
    {
        GameObject gm = Obj("GameManager");
        gm.AddComponent<AudioSource>();
        gm.AddComponent<GameManager>();
        // The Persistent object carries DontDestroyOnLoad.
        Obj("Persistent").AddComponent<DontDestroyOnLoad>();

        UISystem ui = UI(out List<CanvasGroup> screens);

        MainMenuScreen menu = Screen<MainMenuScreen>(screens, ui);
        Btn("PlayBtn", menu.transform, menu.OnPlayBtn);
        Btn("ChallengesBtn", menu.transform, menu.OnChallengesBtn);
        Btn("ShopBtn", menu.transform, menu.OnShopBtn);
        Btn("OptionsBtn", menu.transform, menu.OnOptionsBtn);
        Btn("CreditsBtn", menu.transform, menu.OnCreditsBtn);
        Btn("QuitBtn", menu.transform, menu.OnQuitBtn);
        PlayerStatsLabels stats = Add<PlayerStatsLabels>("PlayerStats", menu.transform);
        stats.moneyLabel = Add<Text>("MoneyLabel", stats.transform);
        stats.gemsLabel = Add<Text>("GemsLabel", stats.transform);
        stats.xpLabel = Add<Text>("XPLabel", stats.transform);

        // Built between the menu and the credits, which makes the options screen index 1 here.
        Options(screens, ui);

        CreditsScreen credits = Screen<CreditsScreen>(screens, ui);
        Btn("BackBtn", credits.transform, credits.OnBackBtn);

        Map(Screen<MapScreen>(screens, ui));

        ChallengesIntro intro = Screen<ChallengesIntro>(screens, ui);
        intro.StatusLabel = Add<Text>("StatusLabel", intro.transform);
        intro.SignInLabel = Add<Text>("SignInLabel", Btn("SignInBtn", intro.transform, intro.OnSignIn).transform);
        Btn("SkipBtn", intro.transform, intro.OnSkipBtn);
        Btn("BackBtn", intro.transform, intro.OnBackBtn);

        Challenges(Screen<ChallengesScreen>(screens, ui));

        // A plain UIScreen would be named "UIScreen", so it is renamed for Show and Find.
        UIScreen shop = Screen<UIScreen>(screens, ui);
        shop.name = "ShopScreen";
        Btn("BackBtn", shop.transform, () => UISystem.Instance.SwitchToScreen(-1));
        // Copied after the last screen; a screen built after this line would be missing from the
        // array.
        ui.screens = screens.ToArray();

        // The overlay sits outside the UISystem and has no CanvasGroup, so Show lists its parts
        // whichever screen is active.
        GameObject overlay = Obj("Overlay");
        Add<Text>("FPSLabel", overlay.transform).gameObject.AddComponent<FPSCounter>();
        Add<Text>("GyroLabel", overlay.transform).gameObject.AddComponent<GyroStatusLabel>();
        UIStars starRow = Add<UIStars>("StarRow", overlay.transform);
        // Each star row child is one UISprite; Show prints their x positions, spaced by starWidth
        // 40, and the dot row by 20.
        starRow.starWidth = 40;
        starRow.starPrefab = Add<UISprite>("Star", starRow.transform);
        UIDots dotRow = Add<UIDots>("DotRow", overlay.transform);
        dotRow.dotWidth = 20;
        dotRow.dotPrefab = Add<UISprite>("Dot", dotRow.transform);
        Atlases(overlay.transform);
    }

    static void Options(List<CanvasGroup> screens, UISystem ui)
    {
        OptionsScreen o = Screen<OptionsScreen>(screens, ui);
        Transform t = o.transform;
        o.SoundVolumeSlider = SliderObj("SoundVolumeSlider", t, o.OnSoundVolumeChanged);
        o.MusicVolumeSlider = SliderObj("MusicVolumeSlider", t, o.OnMusicVolumeChanged);
        o.QualitySelector = Selector("Quality", t, QualitySettings.names, o.OnQualityChanged);
        o.ControlMode = Selector("ControlMode", t, new[] { "Touch", "Gyro" }, o.OnControlModeChanged);
        o.SensitivityGroup = Group("SensitivityGroup", t);
        o.SensitivitySlider = SliderObj("SensitivitySlider", o.SensitivityGroup.transform, o.OnSensitivityChanged);
        o.BowDrawModeSelector = Selector("BowDrawMode", t, new[] { "Tap", "Drag" }, o.OnBowDrawModeChanged);
        o.ButtonLayoutSelector = Selector("ButtonLayout", t, new[] { "Right", "Left" }, o.OnButtonLayoutChanged);
        Btn("ResetBtn", t, o.OnResetGame);
        Btn("BackBtn", t, o.OnBackBtn);
    }

    /// <summary>
    /// Three areas share one LevelsGroup of ten level slots, since each area's LevelsGroup is set
    /// to the same object.
    /// </summary>
    static void Map(MapScreen map)
    {
        map.usesAdBanner = true;
        Btn("BackBtn", map.transform, map.OnBackBtn);
        map.myAreasGroup = Group("AreasGroup", map.transform).gameObject.AddComponent<AreasGroup>();
        Transform grid = Obj("Grid", map.myAreasGroup.transform).transform;
        map.myAreasGroup.Grid = grid.gameObject.AddComponent<GridLayoutGroup>();

        map.myLevelsGroup = Group("LevelsGroup", map.transform).gameObject.AddComponent<LevelsGroup>();
        map.myLevelsGroup.levels = new LevelUI[10];
        for (int i = 0; i < 10; i++)
        {
            // Named Level1 to Level10. Each slot's button runs StartLevel, and its "Lock" image
            // gives Show's "LevelN is locked" line.
            GameObject g = Obj("Level" + (i + 1), map.myLevelsGroup.transform);
            g.AddComponent<CanvasGroup>();
            LevelUI level = g.AddComponent<LevelUI>();
            level.Background = Add<Image>("Background", g.transform);
            level.StarsCounter = Add<Text>("Stars", g.transform);
            level.LockImage = Add<Image>("Lock", g.transform);
            level.LevelNumber = Add<Text>("Number", g.transform);
            g.AddComponent<Button>().onClick.AddListener(level.StartLevel);
            map.myLevelsGroup.levels[i] = level;
        }

        // The stars needed per area: Area1 0, Area2 10, Area3 25.
        int[] starsToUnlock = { 0, 10, 25 };
        map.myAreasGroup.areas = new AreaUI[3];
        for (int i = 0; i < 3; i++)
        {
            // (i - 1) * 320 places the areas at x -320, 0 and 320 in the grid.
            GameObject g = Obj("Area" + (i + 1), grid, (i - 1) * 320, 0, 0);
            g.AddComponent<CanvasGroup>();
            AreaUI area = g.AddComponent<AreaUI>();
            area.id = i;
            area.starsToUnlock = starsToUnlock[i];
            area.Background = Add<Image>("Background", g.transform);
            area.Image = Add<Image>("Image", g.transform);
            area.ImageContainer = Group("ImageContainer", g.transform);
            area.LockIcon = Add<Image>("Lock", g.transform);
            area.AreaNameLabel = Add<Text>("Name", g.transform);
            area.StarsCounter = Add<Text>("Stars", g.transform);
            area.UnlockBtn = Btn("Unlock" + (i + 1), g.transform, area.OnUnlockBtn);
            // A group that ignores its parents ends Program's CanvasGroup walk at the button. The
            // area's alpha and blocksRaycasts then neither hide nor block Unlock.
            area.UnlockBtn.gameObject.AddComponent<CanvasGroup>().ignoreParentGroups = true;
            area.UnlockCostLabel = Add<Text>("UnlockCost", area.UnlockBtn.transform);
            area.LevelsGroup = map.myLevelsGroup;
            // Clicking the area itself expands it; its unlock and level buttons are separate
            // objects.
            g.AddComponent<Button>().onClick.AddListener(area.Expand);
            map.myAreasGroup.areas[i] = area;
        }
    }

    /// <summary>
    /// Two challenge cards at (i - 0.5) * 320, that is x -160 and 160, with leaderboard ids
    /// "challenge_1" and "challenge_2".
    /// </summary>
    static void Challenges(ChallengesScreen screen)
    {
        screen.usesAdBanner = true;
        // The field takes the button's label Text, not the Button.
        screen.SignInButton = Add<Text>("SignInLabel", Btn("SignInBtn", screen.transform, screen.OnSighInBtn).transform);
        Btn("BackBtn", screen.transform, screen.OnBackBtn);
        screen.MyAreasGroup = Group("ChallengesGroup", screen.transform).gameObject.AddComponent<ChallengesAreasGroup>();
        Transform grid = Obj("Grid", screen.MyAreasGroup.transform).transform;
        screen.MyAreasGroup.Grid = grid.gameObject.AddComponent<GridLayoutGroup>();
        screen.MyAreasGroup.areas = new ChallengesAreaUI[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject g = Obj("Challenge" + (i + 1), grid, (i - 0.5f) * 320, 0, 0);
            g.AddComponent<CanvasGroup>();
            ChallengesAreaUI card = g.AddComponent<ChallengesAreaUI>();
            card.id = i;
            card.leaderboardId = "challenge_" + (i + 1);
            card.Background = Add<Image>("Background", g.transform);
            card.Image = Add<Image>("Image", g.transform);
            card.ImageContainer = Group("ImageContainer", g.transform);
            card.NameContainer = Group("NameContainer", g.transform);
            card.DetailedContainer = Group("DetailedContainer", g.transform);
            card.ButtonsContainer = Group("ButtonsContainer", g.transform);
            // Play and Leaderboard sit inside ButtonsContainer, so that group's alpha and
            // blocksRaycasts decide whether Show lists them and Click accepts them.
            Btn("Play" + (i + 1), card.ButtonsContainer.transform, card.OnPlayBtn);
            card.LeaderboardBtn = Btn("Leaderboard" + (i + 1), card.ButtonsContainer.transform, card.OnLeaderboardsBtn);
            g.AddComponent<Button>().onClick.AddListener(card.Expand);
            screen.MyAreasGroup.areas[i] = card;
        }
    }

    /// <summary>Reference atlases and fonts, with blank SD, HD and UHD placeholders as resources.</summary>
    static void Atlases(Transform parent)
    {
        // Each reference name is assigned inline and also names its object, so field and object
        // name always match. The reference atlases and fonts stay active under the overlay, and
        // Show prints "X uses Y" once one has a replacement.
        UIAtlasLoader loader = Add<UIAtlasLoader>("AtlasLoader", parent);
        loader.ReferenceMenuBackground = Add<UIAtlas>(loader.MenuBackgroundName = "MenuBackground", parent);
        loader.ReferenceMenuAtlas = Add<UIAtlas>(loader.MenuAtlasName = "MenuAtlas", parent);
        loader.ReferenceAreasAtlas = Add<UIAtlas>(loader.AreasAtlasName = "AreasAtlas", parent);
        loader.ReferenceFontLarge = Add<UIFont>(loader.FontLargeName = "FontLarge", parent);
        loader.ReferenceFontSmall = Add<UIFont>(loader.FontSmallName = "FontSmall", parent);
        loader.screenWidthLabel = Add<UILabel>("ScreenWidth", parent);
        loader.screenHeightLabel = Add<UILabel>("ScreenHeight", parent);
        foreach (string tier in new[] { "SD", "HD", "UHD" })
        {
            // Paths look like "Menu/SRC/HD/MenuAtlas_HD"; the areas atlas keeps its folder, e.g.
            // "Menu/SRC/SD/Areas/AreasAtlas_SD".
            foreach (string atlas in new[] { "MenuBackground", "MenuAtlas", "Areas/AreasAtlas" })
                Resources.Register("Menu/SRC/" + tier + "/" + atlas + "_" + tier, Placeholder<UIAtlas>(atlas + "_" + tier));
            foreach (string font in new[] { "FontLarge", "FontSmall" })
                Resources.Register("Fonts/SRC/" + tier + "/" + font + "_" + tier, Placeholder<UIFont>(font + "_" + tier));
        }
    }

    /// <summary>
    /// The object's name drops the "Areas/" folder, so "Areas/AreasAtlas_UHD" becomes
    /// "AreasAtlas_UHD". It is inactive and holds a T component.
    /// </summary>
    static GameObject Placeholder<T>(string name) where T : Component
    {
        GameObject g = Prefab(name.Replace("Areas/", "")).gameObject;
        g.AddComponent<T>();
        return g;
    }
    #endregion

    #region Rounds
    /// <summary>
    /// Screen indices are 0 game, 1 pause and 2 options. A challenge adds 3 ChallengeComplete; a
    /// level adds 3 RoundComplete, 4 RoundFailed and 5 Briefing.
    /// </summary>
    static void Round(bool challenge, int id)
    {
        UISystem ui = UI(out List<CanvasGroup> screens);
        // The rig must exist first, because the game screen wires its buttons to this bow and its
        // look.
        Bow bow = PlayerRig();
        GameScreenParts(challenge, screens, ui, bow);

        PauseScreen pause = Screen<PauseScreen>(screens, ui);
        Btn("ContinueBtn", pause.transform, pause.OnContinueBtn);
        Btn("RetryBtn", pause.transform, pause.OnRetryBtn);
        Btn("OptionsBtn", pause.transform, pause.OnOptionsBtn);
        Btn("QuitBtn", pause.transform, pause.OnQuitBtn);
        Options(screens, ui);

        if (challenge)
        {
            ChallengeCompleteScreen done = Screen<ChallengeCompleteScreen>(screens, ui);
            done.TargetHitsLabel = Add<Text>("HitsLabel", done.transform);
            done.ScoreLabel = Add<Text>("ScoreLabel", done.transform);
            done.LeaderboardsWidget = Group("LeaderboardsWidget", done.transform);
            done.LeaderboardsBtn = Btn("LeaderboardsBtn", done.LeaderboardsWidget.transform, done.OnLeaderboards);
            Btn("RetryBtn", done.transform, done.OnRetryBtn);
            Btn("QuitBtn", done.transform, done.OnQuitBtn);
            if (id == 0) ChallengeTargets0();
            else ChallengeTargets1();
        }
        else
        {
            // Index 5 is the briefing screen only while the three end screens are built in this
            // order; another screen before it changes the target.
            Btn("BriefingBtn", pause.transform, () => UISystem.Instance.SwitchToScreen(5));
            RoundCompleteScreen done = Screen<RoundCompleteScreen>(screens, ui);
            done.usesAdBanner = true;
            done.TitleLabel = Add<Text>("TitleLabel", done.transform);
            done.BestStarsCounter = Add<Text>("BestStars", done.transform);
            done.StarsCounter = Add<Text>("Stars", done.transform);
            Btn("ContinueBtn", done.transform, done.OnContinueBtn);
            Btn("RetryBtn", done.transform, done.OnRetryBtn);
            Btn("QuitBtn", done.transform, done.OnQuitBtn);

            RoundFailedScreen failed = Screen<RoundFailedScreen>(screens, ui);
            failed.usesAdBanner = true;
            failed.TitleLabel = Add<Text>("TitleLabel", failed.transform);
            failed.SkipBtn = Btn("SkipBtn", failed.transform, failed.OnSkipBtn);
            Btn("RetryBtn", failed.transform, failed.OnRetryBtn);
            Btn("QuitBtn", failed.transform, failed.OnQuitBtn);

            BriefingScreen briefing = Screen<BriefingScreen>(screens, ui);
            Btn("BackBtn", briefing.transform, briefing.OnBackBtn);
            // Five target layouts repeat every five levels. L13 gives 13 % 5 = 3, a pumpkin; L07
            // gives 2, a torch and a sack.
            LevelTargets(id % 5);
        }
        ui.screens = screens.ToArray();
    }

    /// <summary>The player: camera with look and joystick, bow with crosshair, trajectory and two arrows.</summary>
    static Bow PlayerRig()
    {
        // The player stands at the origin and the camera is its child. Every target is placed at
        // positive z in front of it.
        GameObject player = Obj("Player");
        player.tag = "Player";
        PlayerController controller = player.AddComponent<PlayerController>();
        GameObject cam = Obj("MainCamera", player.transform);
        // The "MainCamera" tag is what Camera.main finds, which is where Show reads the field of
        // view.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        controller.look = cam.AddComponent<CameraJoystickLook>();

        GameObject uiRoot = Obj("UIRoot");
        uiRoot.AddComponent<UIRoot>();
        // A full-screen joystick under UIRoot with a 1280 by 720 background; Program's touch
        // commands find this TouchJoystick and send it messages.
        GameObject stick = Obj("Joystick", uiRoot.transform);
        stick.AddComponent<BoxCollider>().isTrigger = true;
        TouchJoystick joystick = stick.AddComponent<TouchJoystick>();
        joystick.fullscreen = true;
        joystick.backgroundSprite = Add<UISprite>("JoystickBackground", stick.transform);
        joystick.backgroundSprite.width = 1280;
        joystick.backgroundSprite.height = 720;
        joystick.joystickSprite = Add<UISprite>("JoystickKnob", stick.transform);
        controller.look.joystick = joystick;

        // A child of the camera, so the bow turns with the look.
        GameObject bowObj = Obj("Bow", cam.transform);
        bowObj.AddComponent<AudioSource>();
        Bow bow = bowObj.AddComponent<Bow>();
        controller.weapon = bow;
        bow.playerController = controller;
        // The AudioSource added two lines above.
        bow.myAudioSource = bowObj.GetComponent<AudioSource>();
        bow.myAnimation = bowObj.AddComponent<Animator>();
        bow.bodyAnimation = Add<Animator>("Body", bowObj.transform);
        bow.drawSounds = Sound(Obj("DrawSounds", bowObj.transform));
        bow.releaseSounds = Sound(Obj("ReleaseSounds", bowObj.transform));
        bow.projectileDummy = Obj("ProjectileDummy", bowObj.transform).transform;
        bow.dummyProjectile1 = Obj("ArrowInHand", bowObj.transform).transform;
        bow.dummyProjectile2 = Obj("HomingArrowInHand", bowObj.transform).transform;
        bow.myTrajectory = Add<Trajectory>("Trajectory", bowObj.transform);

        // The crosshair sits 10 units ahead of the bow along its local z.
        GameObject cross = Obj("Crosshair", bowObj.transform, 0, 0, 10);
        cross.AddComponent<Renderer>();
        cross.AddComponent<Animation>();
        bow.crosshair = cross.AddComponent<Crosshair>();

        // Both arrow templates are inactive, so Show's "arrow at" lines never list them.
        bow.projectile1Prefab = Prefab("Arrow").gameObject.AddComponent<Projectile>();
        bow.projectile2Prefab = Prefab("HomingArrow").gameObject.AddComponent<HomingProjectile>();
        return bow;
    }

    /// <summary>Screen 0 of a round: labels, shoot controls (tap and drag), cancel, tutorial, pause, retry; a challenge's has a volume bar.</summary>
    static void GameScreenParts(bool challenge, List<CanvasGroup> screens, UISystem ui, Bow bow)
    {
        // Both game screen types get the same children. Only the challenge screen adds the volume
        // bar and the hit and score labels.
        UIScreen screen = challenge ? (UIScreen)Screen<ChallengeGameScreen>(screens, ui) : Screen<GameScreen>(screens, ui);
        Transform t = screen.transform;
        Text level = Add<Text>("LevelLabel", t);
        GameObject method1 = Obj("ShootMethod1", t), method2 = Obj("ShootMethod2", t);
        Button shoot = Add<Button>("ShootBtn", method1.transform);
        Text ammo1 = Add<Text>("Ammo1Label", method1.transform), ammo2 = Add<Text>("Ammo2Label", method2.transform);
        AmmoNotifier notifier = Add<AmmoNotifier>("AmmoNotifier", t);

        // The cancel button cancels the shot and then hides itself through CancelBtn. The group on
        // its object is what the walk up from the button reaches first.
        GameObject cancelObj = Obj("CancelBtn", t);
        cancelObj.AddComponent<CanvasGroup>();
        Button cancel = cancelObj.AddComponent<Button>();
        CancelBtn cancelBtn = cancelObj.AddComponent<CancelBtn>();
        cancel.onClick.AddListener(() => { bow.CancelShot(); cancelBtn.Hide(); });

        // Moving the slider's value calls bow.MoveTrigger, which "set ReleaseSlider v" does.
        Slider slider = Add<Slider>("ReleaseSlider", method2.transform);
        ReleaseSlider release = slider.gameObject.AddComponent<ReleaseSlider>();
        slider.onValueChanged.AddListener(bow.MoveTrigger);
        // Each hold pairs a bow call with showing or hiding Cancel. Release on the slider first
        // stops the trigger, then starts the slider's release and hides Cancel.
        Holds["ShootBtn"] = (() => { bow.TriggerPulled(); cancelBtn.Show(); }, () => { bow.TriggerReleased(); cancelBtn.Hide(); });
        Holds["ReleaseSlider"] = (() => { bow.StartMovingTrigger(); cancelBtn.Show(); }, () => { bow.StopMovingTrigger(); release.StartReleaseSlider(); cancelBtn.Hide(); });

        Btn("ChangeBtn", t, bow.ChangeProjectile);
        // Reads the look through the bow's controller, which PlayerRig has already set.
        Btn("ZoomBtn", t, bow.playerController.look.Zoom);

        GameObject dialogObj = Obj("TutorialDialog", t);
        dialogObj.AddComponent<CanvasGroup>();
        TutorialDialog dialog = dialogObj.AddComponent<TutorialDialog>();
        Add<Text>("TutorialText", dialogObj.transform).text = "Drag to look around, hold Shoot to draw the bow and let go to shoot.";
        Btn("ContinueBtn", dialogObj.transform, dialog.OnContinueBtn);

        // Both branches assign the same fields, so a part added above must be assigned in both.
        if (screen is GameScreen g)
        {
            Btn("PauseBtn", t, g.OnPauseBtn);
            Btn("RetryBtn", t, g.OnRetryBtn);
            g.LevelLabel = level; g.ShootBtn = shoot; g.CancelBtn = cancel; g.Ammo1Label = ammo1; g.Ammo2Label = ammo2;
            g.AmmoNotifier = notifier; g.ShootMethod1 = method1; g.ShootMethod2 = method2; g.TutorialDialog = dialog;
        }
        else
        {
            var c = (ChallengeGameScreen)screen;
            Btn("PauseBtn", t, c.OnPauseBtn);
            Btn("RetryBtn", t, c.OnRetryBtn);
            // The volume bar is the progress bar that Program's Set moves without an interactable
            // check.
            Add<UIProgressBar>("VolumeBar", t).onChange.Add(c.OnSliderChanged);
            c.LevelLabel = level; c.ShootBtn = shoot; c.CancelBtn = cancel; c.Ammo1Label = ammo1; c.Ammo2Label = ammo2;
            c.AmmoNotifier = notifier; c.ShootMethod1 = method1; c.ShootMethod2 = method2; c.TutorialDialog = dialog;
            c.TargetsHitLabel = Add<Text>("HitsLabel", t);
            c.ScoreLabel = Add<Text>("ScoreLabel", t);
        }
    }
    #endregion

    #region Targets
    /// <summary>
    /// Layouts 0 to 3 place one or two fixed targets; any other kind, here only 4, places a
    /// renewable shield.
    /// </summary>
    static void LevelTargets(int kind)
    {
        switch (kind)
        {
            case 0:
                BullseyeAt(null, new Vector3(0, -0.5f, 15), true);
                break;
            case 1:
                DummyAt(new Vector3(0, -0.3f, 12));
                break;
            case 2:
                TorchAt(new Vector3(-1.5f, 0, 10));
                SackAt(new Vector3(0, -1, 20));
                break;
            case 3:
                PumpkinAt(new Vector3(0, -0.4f, 12));
                break;
            default:
                ShieldAt<Shield>(new Vector3(0, -0.4f, 12), "Shield_collider1");
                break;
        }
    }

    /// <summary>
    /// The outer box is 1.2 by 1.2 and kinematic. The small inner "Bullseye_collider2" sits 0.05
    /// nearer the player, in front of the face.
    /// </summary>
    static Bullseye BullseyeAt(Transform parent, Vector3 pos, bool startTriggered)
    {
        GameObject g = Obj("Bullseye", parent, pos.x, pos.y, pos.z);
        g.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
        g.AddComponent<Animation>();
        Rigidbody rb = g.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        Bullseye b = g.AddComponent<Bullseye>();
        b.myRigidbody = rb;
        b.startTriggered = startTriggered;
        b.myImpactAudio = Sound(g);
        Box<BoxCollider>("Bullseye_collider2", g.transform, new Vector3(0, 0, -0.05f), new Vector3(0.3f, 0.3f, 0.25f));
        return b;
    }

    /// <summary>
    /// The body box is 0.6 by 1.8. The two small colliders sit at chest and head height: 0.3 and
    /// 1.15 above the centre.
    /// </summary>
    static void DummyAt(Vector3 pos)
    {
        GameObject g = Obj("Dummy", null, pos.x, pos.y, pos.z);
        g.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.3f);
        g.AddComponent<Animation>();
        Dummy d = g.AddComponent<Dummy>();
        d.startTriggered = true;
        d.myImpactAudio = Sound(g);
        Box<BoxCollider>("Dummy_collider1", g.transform, new Vector3(0.1f, 0.3f, -0.1f), new Vector3(0.2f, 0.2f, 0.2f));
        Box<BoxCollider>("Dummy_collider2", g.transform, new Vector3(0, 1.15f, 0), new Vector3(0.4f, 0.4f, 0.4f));
    }

    /// <summary>
    /// In layout 2 the torch stands at x -1.5. Its fire trigger at local x 1.5 lands at world x 0,
    /// the same x as the sack at z 20.
    /// </summary>
    static void TorchAt(Vector3 pos)
    {
        GameObject g = Obj("Torch", null, pos.x, pos.y, pos.z);
        Torch torch = g.AddComponent<Torch>();
        torch.startTriggered = true;
        torch.myImpactAudio = Sound(g);
        // Handle, cloth and fire are stacked: centres at -0.6, 0 and 0.45.
        Box<BoxCollider>("Torch_Handle", g.transform, new Vector3(0, -0.6f, 0), new Vector3(0.1f, 0.8f, 0.1f));
        Box<BoxCollider>("Torch_Cloth", g.transform, Vector3.zero, new Vector3(0.3f, 0.4f, 0.3f));
        Box<BoxCollider>("Torch_Fire", g.transform, new Vector3(0, 0.45f, 0), new Vector3(0.3f, 0.5f, 0.3f));
        torch.onFireEffect = Add<ParticleSystem>("Flame", g.transform);
        torch.onFireEffect.loop = true;
        // The flame's heat reaches across the line of fire in front of the torch.
        torch.setOnFireTrigger = Box<BoxCollider>("FireTrigger", g.transform, new Vector3(1.5f, 0, 0), new Vector3(1, 1, 1), true).gameObject;
    }

    static void SackAt(Vector3 pos)
    {
        GameObject g = Obj("ExplosiveSack", null, pos.x, pos.y, pos.z);
        ExplosiveSack sack = g.AddComponent<ExplosiveSack>();
        sack.myImpactAudio = Sound(g);
        // The sack's collider is its own child object, which the sack component holds.
        sack.explosiveSack = Box<BoxCollider>("Sack", g.transform, Vector3.zero, new Vector3(0.8f, 1, 0.8f)).gameObject;
        sack.particleSystemPrefab = Particles("Explosion");
    }

    /// <summary>
    /// Three pieces with rigidbodies at x -0.2, 0 and 0.2 under an inactive parent. Each call
    /// builds a new set, so the two pumpkin kinds share nothing.
    /// </summary>
    static Transform PumpkinParts()
    {
        Transform parts = Prefab("PumpkinParts");
        parts.gameObject.AddComponent<TargetDesintegratorPumpkinPieces>();
        for (int i = 0; i < 3; i++) Obj("Piece" + i, parts, (i - 1) * 0.2f, 0, 0).AddComponent<Rigidbody>();
        return parts;
    }

    static void PumpkinAt(Vector3 pos)
    {
        GameObject g = Obj("Pumpkin", null, pos.x, pos.y, pos.z);
        Pumpkin p = g.AddComponent<Pumpkin>();
        // A sphere of radius 0.4 for the body.
        p.pumpkin = Box<SphereCollider>("PumpkinBody", g.transform, Vector3.zero, Vector3.one * 0.8f).gameObject;
        p.pumpkinPartsPrefab = PumpkinParts().gameObject;
        p.particleSystemPrefab = Particles("Burst");
    }

    /// <summary>A shield on a stand; its body is a pooled part with a heart collider.</summary>
    static T ShieldAt<T>(Vector3 pos, string heartName) where T : Enemy
    {
        GameObject g = Obj(typeof(T).Name, null, pos.x, pos.y, pos.z);
        Box<BoxCollider>("Stand", g.transform, new Vector3(0, -1.1f, 0), new Vector3(0.2f, 1.2f, 0.2f));
        Transform holder = Obj("ShieldHolder", g.transform).transform;
        Transform part = Prefab("ShieldPart");
        part.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
        part.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        part.gameObject.AddComponent<TargetDesintegrator>();
        Box<BoxCollider>(heartName, part, new Vector3(0, 0, -0.05f), new Vector3(0.3f, 0.3f, 0.15f));
        ParticleSystem impact = Particles("Impact");
        T enemy = g.AddComponent<T>();
        enemy.myImpactAudio = Sound(g);
        if (enemy is Shield s)
        {
            s.renewable = true; s.myShieldHolder = holder; s.myShieldPartPrefab = part; s.impactParticlesPrefab = impact;
        }
        if (enemy is ShieldChallenge c)
        {
            c.renewable = true; c.myShieldHolder = holder; c.myShieldPartPrefab = part; c.impactParticlesPrefab = impact;
        }
        return enemy;
    }

    /// <summary>Two bullseyes back to back that move to a new place each time one is shot, and a hopping pumpkin.</summary>
    static void ChallengeTargets0()
    {
        GameObject g = Obj("RandomTarget");
        RandomTarget random = g.AddComponent<RandomTarget>();
        // The helpers bound where the bullseyes go: x -3 to 3, y 0 to 0.8, z 12 to 18.
        random.minPosHelper = Obj("MinPos", g.transform, -3, 0, 12).transform;
        random.maxPosHelper = Obj("MaxPos", g.transform, 3, 0.8f, 18).transform;
        random.target = Obj("Mover", g.transform, 0, 0, 15).transform;
        // Mover, Rotator and HeightBar nest, so the bullseyes follow all three. The rotator starts
        // turned 180 degrees and the bar sits 0.5 below.
        random.rotator = Obj("Rotator", random.target).transform;
        random.rotator.localRotation = Quaternion.Euler(0, 180, 0);
        random.heightBar = Obj("HeightBar", random.rotator, 0, -0.5f, 0).transform;
        random.relocateTime = 0.5f;
        random.relocateEase = DG.Tweening.Ease.InOutCubic;
        // Back to back: the relocation turns the renewed one to face the player.
        random.target1 = BullseyeAt(random.heightBar, new Vector3(0, 0, 0.15f), true);
        random.target1.transform.localRotation = Quaternion.Euler(0, 180, 0);
        random.target2 = BullseyeAt(random.heightBar, new Vector3(0, 0, -0.15f), false);
        // One shared array, so a hit on either bullseye triggers the RandomTarget.
        random.target1.objectsToTrigger = random.target2.objectsToTrigger = new EnemyTrigger[] { random };

        // The hopping pumpkin sits right of the bullseyes at x 4, z 14; its parts template and
        // burst are built new, as for the level pumpkin.
        GameObject p = Obj("PumpkinChallenge", null, 4, 0, 14);
        p.AddComponent<FollowCurve2>();
        PumpkinChallenge pumpkin = p.AddComponent<PumpkinChallenge>();
        pumpkin.pumpkin = Box<SphereCollider>("PumpkinBody", p.transform, Vector3.zero, Vector3.one * 0.8f).gameObject;
        pumpkin.pumpkinPartsPrefab = PumpkinParts().gameObject;
        pumpkin.particleSystemPrefab = Particles("Burst");
        pumpkin.triggerSound = Sound(Obj("HopSound", p.transform));
    }

    /// <summary>Two shields that an activator brings back once both are down.</summary>
    static void ChallengeTargets1()
    {
        // global:: is needed because using System also brings System.Activator into scope.
        global::Activator activator = Obj("Activator").AddComponent<global::Activator>();
        activator.objectsToTrigger = new EnemyTrigger[]
        {
            ShieldAt<ShieldChallenge>(new Vector3(-1.5f, 0, 12), "Shield_Collider1"),
            ShieldAt<ShieldChallenge>(new Vector3(1.5f, 0, 12), "Shield_Collider1"),
        };
    }
    #endregion
}
