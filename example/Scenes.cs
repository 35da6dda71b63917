// The host's part: builds each scene of the build list from the game's real classes, with the values that the
// Unity scenes set in the Inspector (private [SerializeField] fields through reflection, as the serializer does).
// Art and sound are blank placeholders.
using System;
using System.Reflection;
using CompleteProject;
using Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Program.Start calls Register on every start; after the first call this flag returns at once,
    /// so each scene name is added to the build list only once.
    /// </summary>
    static bool registered;

    public static void Register()
    {
        if (registered)
            return;
        registered = true;
        // Each name is passed together with the method of this class that builds that scene's
        // objects.
        SceneManager.AddToBuild("Intro", Intro);
        SceneManager.AddToBuild("MainMenu", MainMenu);
        // The bound is inclusive, so Level0 through Level16 gives seventeen names, and all of them
        // are built by Level with identical objects.
        for (int i = 0; i <= 16; i++)
            SceneManager.AddToBuild("Level" + i, Level);
    }

    /// <summary>
    /// Puts the object at (x, 0, 0); with a parent it is placed under that parent and moved to the
    /// parent's position, so x only counts for roots: Make("A", p, 5f) with p at (2, 0, 0) ends at
    /// (2, 0, 0).
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0f, 0f);
        if (parent != null)
        {
            // Setting parent also adds the transform to the parent's children, and
            // activeInHierarchy, GetComponentsInChildren and whole-hierarchy destroys follow these
            // links.
            go.transform.parent = parent.transform;
            go.transform.position = parent.transform.position;
        }
        return go;
    }

    /// <summary>
    /// Program.Show prints each enabled Text under its object's name, so the names given here are
    /// the ones that appear in the output.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The Animator sits on its own named child, and Show lists it under that name whenever its
    /// state is not null.
    /// </summary>
    static Animator Animated(string name, GameObject parent = null)
    {
        return Make(name, parent).AddComponent<Animator>();
    }

    static void Set(object target, string field, object value)
    {
        // GetField gives null for a name it cannot find, so a misspelt field name ends in a
        // NullReferenceException from SetValue.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Sets every public field of type T on the target to what make gives for its name.
    static void Fill<T>(object target, Func<string, T> make)
    {
        // GetFields without flags returns only public fields, and the field type must equal T
        // exactly; make runs once per field, so every matching field gets its own value.
        foreach (FieldInfo field in target.GetType().GetFields())
            if (field.FieldType == typeof(T))
                field.SetValue(target, make(field.Name));
    }

    // Every scene holds the game state with the sound under it, and the main camera.
    static void Common()
    {
        // Each scene makes a new GlobalControl, but its Awake keeps only the first one, and any
        // later one destroys its own object along with the SoundManager under it.
        GameObject control = Make("GlobalControl");
        control.AddComponent<GlobalControl>();
        // The sound manager is a child because DontDestroyOnLoad climbs to the root, so the kept
        // sound survives loads together with the control.
        GameObject sound = Make("SoundManager", control);
        SoundManager manager = sound.AddComponent<SoundManager>();
        // Each public AudioSource field of SoundManager gets its own AudioSource on the sound
        // object.
        Fill(manager, name => sound.AddComponent<AudioSource>());
        manager.battleMusic = new[] { new AudioClip { name = "BattleMusic" } };
        manager.ambientSound = new AudioClip { name = "Ambient" };
        manager.menuMusicTrack = new AudioClip { name = "MenuMusic" };
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
    }

    static void Intro()
    {
        Common();
        Make("Intro").AddComponent<LoadMainMenu>();
    }

    static void MainMenu()
    {
        Common();
        GameObject canvas = Make("Canvas");
        MenuScreen menu = canvas.AddComponent<MenuScreen>();
        menu.buttonsBarStart = Animated("ButtonsBarStart", canvas).gameObject;
        Label("NewGame", menu.buttonsBarStart, "New game").gameObject.AddComponent<Localize>().localizationKey = "newgame";
        menu.buttonsBarContinue = Animated("ButtonsBarContinue", canvas).gameObject;
        GameObject resetWindow = Animated("ResetWindow", canvas).gameObject;
        Label("ResetQuestion", resetWindow, "Start again? Your progress will be lost.");
        Set(menu, "resetWindow", resetWindow);
        GameObject optionsBar = Animated("OptionsBar", canvas).gameObject;
        optionsBar.AddComponent<Options>().buttonDescription = Label("ButtonDescription", optionsBar, "Music, sound and language").gameObject;
        Set(menu, "optionsBar", optionsBar);
        menu.yourPointCountText = Label("YourPoints", canvas);
        menu.shopBar = Animated("ShopBar", canvas).gameObject;
        Purchaser purchaser = menu.shopBar.AddComponent<Purchaser>();
        // Each public Text field of Purchaser gets a label under the shop bar named after that
        // field, so Show prints the shop texts by field name.
        Fill(purchaser, name => Label(name, menu.shopBar));
    }

    static void Level()
    {
        Common();
        GameObject canvas = Make("Canvas");
        LevelManager level = Make("LevelManager").AddComponent<LevelManager>();
        level.canvas = canvas;
        level.topAnim = Animated("ButtonsTop", canvas);
        level.bottomAnim = Animated("ButtonsBottom", canvas);
        level.pointsText = Label("Points", canvas);
        level.healthText = Label("Health", canvas);
        level.loadingScreen = Make("LoadingScreen", canvas);
        level.blackScreen = Animated("BlackScreen", canvas);
        level.textSkipButton = Label("SkipButton", canvas, "Skip").gameObject;
        // The shield button and joystick hang under the bottom animator, so switching that object
        // off also makes them inactive in the hierarchy.
        level.shield = Make("ShieldButton", level.bottomAnim.gameObject);
        level.shield.AddComponent<Button>();
        level.joystick = Make("Joystick", level.bottomAnim.gameObject);
        level.joystick.AddComponent<Image>().enabled = false;
        level.joystick.AddComponent<RectTransform>();
        level.gunShopSound = new AudioClip { name = "GunShop" };
        level.shieldIsActiveAlready = new AudioClip { name = "ShieldIsActive" };
        Set(level, "levelStartPoint", Make("LevelStartPoint"));
        Set(level, "levelName", Label("LevelName", canvas).gameObject);
        Set(level, "minimap", Animated("Minimap", canvas));
        Set(level, "gunShopAnim", Animated("GunShopButton", canvas));
        Set(level, "resume", Make("Resume", canvas));

        GameObject prefabs = Make("Prefabs");
        // The prefab holder is inactive, so HitPoint under it never wakes or updates and
        // FindObjectsOfType skips it; a copy made by Instantiate has no parent and so does run.
        prefabs.SetActive(false);
        GameObject hitPoint = Make("HitPoint", prefabs);
        Make("HitPointText", hitPoint).AddComponent<TextMesh>();

        GameObject player = Make("Player");
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.shield = Make("PlayerShield", player);
        // The shield is built and then switched off; PlayerController switches it back on while
        // the player is invincible, and until then the shoot command, which only reaches active
        // shields, passes it by.
        AddShield(controller.shield, 40, hitPoint);
        controller.shield.SetActive(false);
        PlayerText playerText = Make("PlayerText", player).AddComponent<PlayerText>();
        playerText.textComponent = Label("PlayerLine", playerText.gameObject, "Where am I? I have to get out of here.");
        Make("AttackController", player).AddComponent<AttackController>();

        // The enemies stand at x = 12, 25, 40 and 60, to the right of the player at 0, and each
        // carries a Target and an Enemy.
        MakeEnemy("Soldier", 12f);
        MakeEnemy("Sniper", 25f);
        Enemy guard = MakeEnemy("ShieldGuard", 40f);
        guard.invincible = true;
        // The guard's shield is a child, so it takes the guard's x = 40, and at the start it is
        // the only active shield that a shot reaches.
        AddShield(Make("GuardShield", guard.gameObject), 30, hitPoint);
        Enemy boss = MakeEnemy("Boss", 60f);
        boss.healthPoints = 500;
        boss.gameObject.AddComponent<Boss>();

        level.companions = new GameObject[2];
        for (int i = 0; i < level.companions.Length; i++)
        {
            // Companions are roots at x = -2 and -3, switched off at once, so they do not run
            // until activated and are reachable only through companions.
            GameObject companion = Make("Companion" + i, null, -2f - i);
            CompanionText companionText = companion.AddComponent<CompanionText>();
            companionText.textComponent = Label("CompanionLine" + i, companion, "Right behind you!");
            companion.AddComponent<CompanionAttackController>();
            companion.SetActive(false);
            level.companions[i] = companion;
        }

        Tutorial tutorial = Make("Tutorial", canvas).AddComponent<Tutorial>();
        tutorial.buttonsTop = level.topAnim;
        tutorial.pauseButton = Make("PauseButton", level.topAnim.gameObject);
        tutorial.inventoryButton = Make("InventoryButton", level.topAnim.gameObject);
        tutorial.fireButton = Make("FireButton", level.bottomAnim.gameObject);
        tutorial.joystickButton = level.joystick;
        tutorial.shieldButton = level.shield;
        tutorial.tutorialButtons = Make("TutorialButtons", canvas);
        tutorial.tutorialButtons.SetActive(false);
        tutorial.tutorialHolder = Make("TutorialHolder", tutorial.gameObject);
        tutorial.tutorialHolder.AddComponent<Animator>();
        // The Tutorial and its holder are given the same top-bar animator as the level, so all
        // three refer to one object.
        tutorial.tutorialHolder.AddComponent<TutorialHolder>().buttonsTop = level.topAnim;
        Label("TutorialText", tutorial.tutorialHolder, "Move with the joystick, shoot with the fire button.");

        GameObject pause = Make("PauseScreen", canvas);
        PauseScreen pauseScreen = pause.AddComponent<PauseScreen>();
        pauseScreen.ailmentLogo = Make("Logo", pause);
        pauseScreen.ailmentLogo.AddComponent<Image>();
        pauseScreen.blackScreen = Make("PauseBlackScreen", pause);
        pauseScreen.blackScreen.AddComponent<Image>();
        Label("PauseTitle", pauseScreen.blackScreen, "Paused");
        Make("ShareButton", pause).AddComponent<ShareButton>();
    }

    static void AddShield(GameObject holder, int healthPoints, GameObject hitPoint)
    {
        // The Shield, its health, the hit-point template and an Animator all go on the holder
        // object itself.
        Shield shield = holder.AddComponent<Shield>();
        shield.healthPoints = healthPoints;
        shield.hitPoint = hitPoint;
        holder.AddComponent<Animator>();
    }

    static Enemy MakeEnemy(string name, float x)
    {
        GameObject enemy = Make(name, null, x);
        enemy.AddComponent<Target>();
        return enemy.AddComponent<Enemy>();
    }
}
