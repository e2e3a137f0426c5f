// The scenes, built in code as the editor saved them, with blank placeholder art.
using System;
using System.Linq;
using UnityEngine;
using Btn = UIFrame.Button;
using Tgl = UIFrame.Toggle;
using Pnl = UIFrame.Panel;

public static class Scenes
{
    /// <summary>
    /// Ten levels, Level01 to Level10; the intro's Levels grid gets GridRows × GridCols = 2 × 5 =
    /// 10 cells, the same count as LevelCount.
    /// </summary>
    public const int LevelCount = 10, GridRows = 2, GridCols = 5;
    // Level layout (world units): spawn point, finish column, spike strip height, orbs.
    public static readonly Vector2 Spawn = new Vector2(0f, 0f);
    /// <summary>
    /// The spikes lie 12 units below the spawn, and the finish column stands 20 units to its right.
    /// </summary>
    public static readonly float FinishX = 20f, SpikeY = -12f;
    /// <summary>
    /// Each entry becomes one orb object, named Orb1, Orb2 and so on, in every level.
    /// </summary>
    public static readonly Vector2[] Orbs = { new Vector2(4f, 0.3f), new Vector2(12f, 0f) };

    /// <summary>
    /// One font object is shared by every scene: the FPS text, MainScript.defaultFont and the level
    /// grid all get it.
    /// </summary>
    static readonly Font font = new Font("defaultFont");
    /// <summary>
    /// These cache the prefabs that Prefab fills on first use; scene loads skip prefab objects when
    /// destroying, so the prefabs outlive each level.
    /// </summary>
    static GameObject uiPrefab, pathPrefab, linePrefab, spikePrefab;

    public static void Register()
    {
        EngineHost.RegisterScene("IntroScene01", Intro);
        // Copying i into n gives each lambda its own number. The loop variable is shared, so
        // lambdas capturing i would all see 11 after the loop and build Level(11).
        for (int i = 1; i <= LevelCount; i++) { int n = i; EngineHost.RegisterScene(LevelName(n), () => Level(n)); }
    }

    /// <summary>
    /// D2 pads the number to two digits: 3 gives Level03 and 10 gives Level10.
    /// </summary>
    public static string LevelName(int n) { return "Level" + n.ToString("D2"); }

    static Texture2D Tex(string n) { return new Texture2D(n); }

    /// <summary>
    /// With no parent given, the object sits at the scene root; the position is set before any
    /// parent is attached.
    /// </summary>
    static GameObject Obj(string name, float x = 0f, float y = 0f, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        go.transform.position = new Vector3(x, y, 0f);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    // Prefabs are made once and remade if a run's end destroyed them.
    static GameObject Prefab(ref GameObject p, Func<GameObject> build)
    {
        if (p == null) p = EngineHost.MakePrefab(build);
        return p;
    }

    /// <summary>
    /// Under Prefab, this build runs inside MakePrefab, which holds Awake and marks the tree as a
    /// prefab, so this component is never awoken.
    /// </summary>
    static GameObject With<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<T>();
        return go;
    }

    // Camera, services, FPS text, the player and MainScript: what every scene holds.
    static MainScript Common(string next, int number, Vector2 player)
    {
        var cam = Obj("Main Camera", player.x, player.y, null, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraController>();
        Obj("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
        Obj("FileHandler").AddComponent<FileHandler>();
        Obj("PurchaseHandler").AddComponent<PurchaseHandler>();
        Obj("MessagePrompt").AddComponent<MessagePrompt>();
        var fps = Obj("FPS", 0.02f, 0.98f, null, "FPS").AddComponent<GUIText>();
        fps.text = "FPS";
        fps.font = font;

        var p = Obj("Player", player.x, player.y, null, "Player");
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<CircleCollider2D>();
        var path = p.AddComponent<PathController>();
        // The player's prefabs are made on the first Common call, which is the intro load in
        // Host.Start; every later scene reuses them.
        path.pathPrefab = Prefab(ref pathPrefab, () => With<Renderer>("PathParticle"));
        path.lineRendererObject = Prefab(ref linePrefab, () => With<LineRenderer>("PathLine"));
        p.AddComponent<PlinkController>();
        Obj("Light", player.x, player.y, p.transform).AddComponent<Light>();

        var ms = Obj("MainScript").AddComponent<MainScript>();
        ms.nextLevel = new MainScript.NextLevel { sceneName = next, levelNumber = number };
        // The screen size is read once, when the scene is built; a 1280 × 720 screen would give an
        // mAspect of 1280 / 720 ≈ 1.78.
        ms.mScreen = new Vector2(Screen.width, Screen.height);
        ms.mAspect = ms.mScreen.x / ms.mScreen.y;
        ms.defaultFont = font;
        ms.debugBorder = Tex("debugBorder");
        ms.touchPadTexture = Tex("touchPad");
        return ms;
    }

    // Buttons in a row at height y (ratios of the screen, y from the top).
    static Btn[] Row(float y, params string[] names)
    {
        // The i-th of n buttons is centred at x = (i + 1) / (n + 1). Three names give 0.25, 0.5
        // and 0.75, and one name gives 0.5. All the buttons share a size of 0.12 × 0.06.
        return names.Select((n, i) => new Btn {
            name = n, texture = Tex(n), positionRatio = new Vector2((i + 1f) / (names.Length + 1), y),
            sizeRatio = new Vector2(0.12f, 0.06f) }).ToArray();
    }

    static Btn Button(string n, float x, float y, float s)
    {
        return new Btn { name = n, texture = Tex(n), positionRatio = new Vector2(x, y), sizeRatio = new Vector2(s, s) };
    }

    static Tgl Toggle(string n, string global, float x, float y)
    {
        // The textures come from the name: Volume gives VolumeOn as textureUp and VolumeOff as
        // textureDown. Host.Look reports a toggle as on while its texture is textureUp.
        return new Tgl { name = n, globalSwitch = global, textureUp = Tex(n + "On"), textureDown = Tex(n + "Off"),
            positionRatio = new Vector2(x, y), sizeRatio = new Vector2(0.08f, 0.05f) };
    }

    /// <summary>
    /// By default, a panel is centred at x 0.5, a quarter of the way down, half the screen wide and
    /// 0.06 high.
    /// </summary>
    static Pnl Panel(string n, string text, float x = 0.5f, float y = 0.25f, float w = 0.5f, float h = 0.06f)
    {
        return new Pnl { name = n, text = text, texture = Tex(n), positionRatio = new Vector2(x, y), sizeRatio = new Vector2(w, h) };
    }

    static T[] A<T>(params T[] a) { return a; }

    static T Frame<T>(Transform ui, string name, Btn[] b, Tgl[] t = null, Pnl[] p = null) where T : UIFrame
    {
        // Each frame is a child of the UIController object, and its uiName equals the object's
        // name; the fallback pairs and the uiFrames list look it up by that name.
        var f = Obj(name, 0f, 0f, ui).AddComponent<T>();
        f.uiName = name;
        f.buttons = b;
        // Missing toggle or panel lists become empty arrays, so no frame holds a null list.
        f.toggles = t ?? new Tgl[0];
        f.panels = p ?? new Pnl[0];
        return f;
    }

    static UIFrame Frame(Transform ui, string name, Btn[] b, Tgl[] t = null, Pnl[] p = null)
    {
        return Frame<UIFrame>(ui, name, b, t, p);
    }

    static void ShopFrames(Transform ui)
    {
        Frame(ui, "Connect", new Btn[0], null, A(Panel("ConnectText", "CONNECTING...")));
        // The three shop buttons carry the same names as the ids in Store.products.
        Frame(ui, "Shop", Row(0.5f, "revive_2", "revive_5", "revive_10").Concat(Row(0.8f, "Back")).ToArray(),
            null, A(Panel("ShopText", "REVIVES")));
        Frame(ui, "NoShop", Row(0.8f, "Back"), null, A(Panel("NoShopText", "STORE UNAVAILABLE")));
    }

    // A UIController with its frames (the first is the start frame), fallbacks "Frame>Fallback ...",
    // built with UIBuilder as the editor did.
    static GameObject UI(bool inGame, string fallbacks, Action<Transform> frames)
    {
        // The steps run in this order: frames first, then fallbacks and the frame list, and
        // BuildUI last, after every field is set. The UI shows on start only in game.
        var go = Obj("UIController");
        var uic = go.AddComponent<UIController>();
        go.AddComponent<UIBuilder>();
        uic.inGame = inGame;
        uic.showOnStart = inGame;
        uic.touchPadTexture = Tex("touchPad");
        frames(go.transform);
        var fs = go.GetComponentsInChildren<UIFrame>();
        // Each space-separated pair names a frame and its fallback: Settings>Main gives the
        // Settings frame Main as its fallback. An unknown name makes First throw, and a pair
        // without '>' fails on pair[1].
        foreach (var pair in fallbacks.Split(' ').Select(s => s.Split('>')))
            fs.First(f => f.uiName == pair[0]).fallbackFrame = fs.First(f => f.uiName == pair[1]);
        uic.uiFrames = fs.Select(f => new UIController.UI { name = f.uiName, uiFrame = f }).ToArray();
        uic.startFrame = fs[0];
        go.GetComponent<UIBuilder>().BuildUI();
        return go;
    }

    static void Intro()
    {
        // The intro names Level01 as the next scene, with level number 0, and puts the player at
        // the origin.
        Common("Level01", 0, Vector2.zero);
        // The intro's player rests in place; with no contacts in the physics, no gravity stands in for its ground.
        GameObject.FindWithTag("Player").rigidbody2D.gravityScale = 0f;
        // Main falls back to Exit, and every other intro frame falls back to Main.
        var ui = UI(false, "Main>Exit Levels>Main Settings>Main About>Main Exit>Main Rate>Main Connect>Main Shop>Main NoShop>Main", t => {
            // Play, the button Host.Start keeps stepping frames for, sits alone at (0.5, 0.35).
            Frame(t, "Main", Row(0.35f, "Play").Concat(Row(0.6f, "Shop", "Settings", "About")).Concat(Row(0.85f, "Giftiz", "Exit")).ToArray(),
                A(Toggle("Volume", "volume", 0.9f, 0.1f)));
            // The Levels grid gets no fixed buttons. Instead it is given rows, cols, a locked
            // texture and the four unlocked textures levelStars0 to levelStars3.
            var grid = Frame<UIGrid>(t, "Levels", new Btn[0]);
            grid.rows = GridRows;
            grid.cols = GridCols;
            grid.unlockedLevelTex = Enumerable.Range(0, 4).Select(i => (Texture)Tex("levelStars" + i)).ToArray();
            grid.lockedLevelTex = Tex("levelLocked");
            grid.backButton = Tex("Back");
            grid.font = font;
            Frame(t, "Settings", Row(0.8f, "Back"), A(Toggle("Graphics", "gfx", 0.25f, 0.45f),
                Toggle("FPS", "fps", 0.5f, 0.45f), Toggle("RightHanded", "righthanded", 0.75f, 0.45f)));
            Frame(t, "About", Row(0.8f, "Back"), null, A(Panel("AboutText", "A BALL GAME")));
            Frame(t, "Exit", Row(0.5f, "Yes", "No"), null, A(Panel("ExitText", "QUIT?")));
            Frame(t, "Rate", Row(0.5f, "Yes", "No"), null, A(Panel("RateText", "RATE THE GAME?")));
            ShopFrames(t);
        });
        // GiftizTextures is added after UI has already run BuildUI on the same object.
        var gt = ui.AddComponent<GiftizTextures>();
        gt.m_textureInvisible = Tex("giftizInvisible");
        gt.m_textureNaked = Tex("giftizNaked");
        gt.m_textureBadge = Tex("giftizBadge");
        gt.m_textureWarning = Tex("giftizWarning");
        Obj("IntroScript").AddComponent<IntroScript>().uiController = ui.GetComponent<UIController>();
    }

    static GameObject LevelUI()
    {
        // The level UI is built once, as the shared uiPrefab. Main falls back to Menu and Menu to
        // Main; the exit and shop frames fall back to Menu, RevivePanel to LevelFailed, and
        // LevelComplete and LevelFailed to themselves.
        return UI(true, "Main>Menu Menu>Main MenuExit>Menu Connect>Menu Shop>Menu NoShop>Menu RevivePanel>LevelFailed LevelComplete>LevelComplete LevelFailed>LevelFailed", t => {
            // OrbCount starts at 0 / 0; OrbBehavior rewrites it as count / total on each pickup,
            // for example 1 / 2.
            Frame(t, "Main", A(Button("Pause", 0.05f, 0.08f, 0.06f)), null,
                A(Panel("OrbCount", "0 / 0", 0.5f, 0.06f, 0.15f, 0.05f), Panel("ReviveIconText", "0", 0.95f, 0.06f, 0.05f, 0.05f)));
            Frame(t, "Menu", Row(0.45f, "Resume", "Restart", "Main", "Shop"), A(Toggle("Volume", "volume", 0.5f, 0.7f)));
            Frame(t, "MenuExit", Row(0.5f, "Yes", "No"), null, A(Panel("MenuExitText", "BACK TO THE MENU?")));
            Frame(t, "LevelComplete", Row(0.5f, "Menu", "Next", "Replay"), null, A(Panel("LevelCompleteText", "LEVEL COMPLETE")));
            // Row spaces the four buttons at x 0.2, 0.4, 0.6 and 0.8. That puts ReviveButtonText
            // at (0.4, 0.38) just above the Revive button at (0.4, 0.5), since y is measured from
            // the top.
            Frame(t, "LevelFailed", Row(0.5f, "Menu", "Revive", "FailShop", "Replay"), null,
                A(Panel("LevelFailedText", "LEVEL FAILED"), Panel("ReviveButtonText", "0", 0.4f, 0.38f, 0.05f, 0.04f)));
            Frame(t, "RevivePanel", Row(0.5f, "Yes", "No"), null, A(Panel("RevivePanelText", "USE A REVIVE?")));
            ShopFrames(t);
        });
    }

    static PowerBarGUI.UI Bar(string n, float y, float w, float h)
    {
        return new PowerBarGUI.UI { texture = Tex(n), posRatio = new Vector2(0f, y), sizRatio = new Vector2(w, h) };
    }

    // One small level: the start, two orbs to the right, the finish column and spikes below.
    static void Level(int n)
    {
        Vector2 s = Spawn;
        // The next scene is the following level, or the intro after the last one: Level(3) sets
        // Level04 and number 4, and Level(10) sets IntroScene01 and 11. The player starts at (0,
        // 1), one unit above the spawn point.
        var ms = Common(n == LevelCount ? "IntroScene01" : LevelName(n + 1), n + 1, s + Vector2.up);
        // Every level shares one UI prefab, so LevelUI runs only on the first level load, or again
        // after the prefab was destroyed.
        ms.uiController = Prefab(ref uiPrefab, LevelUI);

        var bar = Obj("PowerBar").AddComponent<PowerBarGUI>();
        bar.posOffsetRatio = new Vector2(0.04f, 0.2f);
        // The lives panel and the lives label share one rectangle.
        bar.livesPanel = Bar("livesPanel", 0f, 0.06f, 0.05f);
        bar.livesLabel = Bar("livesLabel", 0f, 0.06f, 0.05f);
        bar.lightningIcon = Bar("lightningIcon", 0.1f, 0.04f, 0.04f);
        bar.barBorder = Bar("barBorder", 0.18f, 0.03f, 0.25f);
        bar.barFill = Bar("barFill", 0.18f, 0.03f, 0.25f);
        ms.powerBarGUI = bar.gameObject;

        // The pad's GUITexture gets no texture; Host.Drag reads its pixelInset to find the pad's
        // centre and radius.
        var pad = Obj("TouchPad", 0f, 0f, null, "TouchPad").AddComponent<TouchPadBehavior>();
        pad.pad = Obj("Pad", 0f, 0f, pad.transform).AddComponent<GUITexture>();
        pad.joystick = Obj("Joystick", 0f, 0f, pad.transform).AddComponent<GUITexture>();
        pad.joystick.texture = Tex("joystick");
        Obj("InputController").AddComponent<InputController>();

        var sp = Obj("SpawnPoint", s.x, s.y);
        sp.AddComponent<ParticleSystem>();
        var spawn = sp.AddComponent<SpawnPoint>();
        // The spawn point starts in its Starting state. Its Origin and its trigger Collider sit at
        // the same place, and both of its clips last 1 s.
        spawn.state = SpawnPoint.State.Starting;
        spawn.spawnClip = new AudioClip("spawn", 1f);
        spawn.rechargeClip = new AudioClip("recharge", 1f);
        Obj("Origin", s.x, s.y, sp.transform);
        Obj("Collider", s.x, s.y, sp.transform).AddComponent<BoxCollider2D>().isTrigger = true;

        // MainScript is created in Common before the orbs. The scene build holds every Awake until
        // it ends, then runs them in creation order, so MainScript's Awake comes before each orb's
        // Awake adds to orbTotal.
        for (int i = 0; i < Orbs.Length; i++) {
            var orb = Obj("Orb" + (i + 1), Orbs[i].x, Orbs[i].y);
            orb.AddComponent<OrbBehavior>();
            var oc = orb.AddComponent<CircleCollider2D>();
            oc.isTrigger = true;
            oc.radius = 1f;
        }

        // The strip runs along y = -12 from StartPoint at x -8 to EndPoint at x 32 (FinishX + 12),
        // 40 units in all, and its collider is solid. BuildDevice is called only after these
        // children exist.
        var ss = Obj("SpikeStrip", s.x, SpikeY);
        ss.AddComponent<SpikeStrip>().spikePrefab = Prefab(ref spikePrefab, () => With<Renderer>("Spike"));
        Obj("StartPoint", s.x - 8f, SpikeY, ss.transform).AddComponent<Renderer>();
        Obj("EndPoint", FinishX + 12f, SpikeY, ss.transform).AddComponent<Renderer>();
        Obj("Collider", s.x, SpikeY, ss.transform).AddComponent<BoxCollider2D>();
        ss.AddComponent<DeviceBuilder>().BuildDevice();

        // PlinkController finds the finish by name: it completes the level on entering a trigger
        // named LevelFinish. The 2 × 40 box, centred at y 0, spans y -20 to 20.
        var fin = Obj("LevelFinish", FinishX, 0f).AddComponent<BoxCollider2D>();
        fin.isTrigger = true;
        fin.size = new Vector2(2f, 40f);
    }
}
