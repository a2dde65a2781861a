// The host's part of the engine for the game's scripts: it builds what the game scene, the lose
// scene and their prefabs hold (as the scene files would), runs the frames and feeds the finger
// (or, with --desktop, the mouse) from commands. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameHost
{
    /// <summary>
    /// Every button that MakeButton builds, keyed by the name it was given. Tap looks names up
    /// here. Each scene build clears it first, so after a load only the new scene's buttons can be
    /// found. A later button with the same name replaces the earlier one.
    /// </summary>
    public static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    /// <summary>
    /// Where the deck sits. The card prefab's spawn-flip clip also ends by moving the card to this
    /// same point, so both read this one value.
    /// </summary>
    static readonly Vector3 deckPosition = new Vector3(0, -8.5f, 0);
    /// <summary>
    /// Loaded at the start of BuildGameScene. SetUpCard reads its colours, so no card may be set up
    /// before that load has run.
    /// </summary>
    static ThemeSettings themeSettings;

    /// <summary>A new run: the persistent object and one frame, then the phone game scene.</summary>
    public static void Start(string dataDir, bool desktop, int seed)
    {
        EngineHost.Reset();
        VoodooSauce.Reset();
        // The relaunch counter is static on Global, so building a new Global object would not
        // reset it; it is zeroed here instead.
        Global.gameRelaunch = 0;
        // SaveGameSystem combines this directory with each save's name, so every save of this run
        // goes under dataDir.
        Application.persistentDataPath = dataDir;
        // The three platform values are set together, so scripts that check any one of them see
        // the same kind of device.
        Application.platform = desktop ? RuntimePlatform.LinuxPlayer : RuntimePlatform.Android;
        Application.isMobilePlatform = !desktop;
        SystemInfo.deviceType = desktop ? DeviceType.Desktop : DeviceType.Handheld;
        // The same seed gives the same deals on each run. Program passes the tick count when no
        // --seed is given.
        UnityEngine.Random.InitState(seed);
        // All three game scene names lead to the same builder. Whichever scene
        // LevelManager.LoadGame picks for the screen shape, the same layout is built.
        foreach (string scene in new[] { "2_Game_Phone", "2_Game_X", "2_Game_Pad" }) SceneManager.AddScene(scene, BuildGameScene);
        SceneManager.AddScene("3_Lose_Menu", BuildLoseScene);
        // The persistent object is built, and one frame is run, before any scene loads.
        // BuildGameScene reads Global.instance.sound when it wires the menu button, so this order
        // is needed.
        EngineHost.Build(BuildPersistent);
        EngineHost.Frame();
        // Loads the phone layout directly, without LevelManager's screen-shape check.
        SceneManager.LoadScene("2_Game_Phone");
        // One second of frames lets the scene's start-up run before the first command arrives.
        EngineHost.Run(1f);
    }

    /// <summary>
    /// Runs one command line. For drag, the second word is ignored. If the third word is discard,
    /// the card goes to the pile. Otherwise the fourth word is a 1-based column: "drag to column 3"
    /// aims at slots[2].
    /// </summary>
    public static void Command(string line)
    {
        // Runs of spaces leave no empty words. A blank line would leave w empty, which is why
        // Program passes only non-blank lines.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // && binds tighter than ||, so this reads as "drag, or tap discard, while there is no
        // GameManager". Taps on other names still go through, so the lose scene's retry button can
        // be pressed.
        if ((w[0] == "drag" || w[0] == "tap" && w[1] == "discard") && GameManager.instance == null)
        {
            Console.WriteLine("no game to play");
            return;
        }
        switch (w[0])
        {
            case "drag":
                Drag(w[2] == "discard" ? Object.FindObjectOfType<DiscardButton>().transform.position
                    : GameManager.instance.slots[int.Parse(w[3]) - 1].position);
                break;
            case "tap":
                Tap(w[1]);
                break;
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" means half a second
                // whatever the machine's locale.
                EngineHost.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            case "pause":
                // Pause and quit reach every object's scripts as messages, with pause carrying
                // true as when the app goes to the background.
                EngineHost.SendToAll("OnApplicationPause", true);
                break;
            case "quit":
                // This only sends the message; Program ends the process after its input runs out
                // or it reads quit.
                EngineHost.SendToAll("OnApplicationQuit");
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>Presses on the deck's next card, holds it over the target, releases, then a second of frames.</summary>
    public static void Drag(Vector3 target)
    {
        Camera cam = Camera.main;
        // The finger aims pointerOffset world units below the target, so a point held that far
        // above the finger lands on the target itself.
        Vector3 to = cam.WorldToScreenPoint(target - Vector3.up * GameManager.instance.pointerOffset);
        // The press starts on the position of what Deck.Discard returns. The pointer is not down
        // before this, so the next frame reports a Began touch and a mouse-down.
        Input.SetPointer(true, cam.WorldToScreenPoint(Object.FindObjectOfType<Deck>().Discard().position));
        EngineHost.Frame();
        // Moving while still held makes the next frame report Moved, then Stationary for the rest
        // of the 0.3 seconds. The release that follows is reported as Ended with a mouse-up.
        Input.SetPointer(true, to);
        EngineHost.Run(0.3f);
        Input.SetPointer(false, to);
        // One second of frames covers the 0.25-second clips and any merges that follow from the
        // drop.
        EngineHost.Run(1f);
    }

    /// <summary>
    /// For discard, presses and releases on the pile's screen point. Any other name must be a
    /// registered button that is active in the hierarchy and interactable; UndoButton.UpdateUI
    /// clears interactable when no undo is left.
    /// </summary>
    static void Tap(string name)
    {
        if (name == "discard")
        {
            Vector3 at = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<DiscardButton>().transform.position);
            Input.SetPointer(true, at);
            // Held for exactly one frame, so the game sees the press begin. The release is seen on
            // the first frame of the Run below.
            EngineHost.Frame();
            Input.SetPointer(false, at);
        }
        else if (!buttons.TryGetValue(name, out Button button) || !button.gameObject.activeInHierarchy)
        {
            Console.WriteLine(name + ": hidden, not clicked");
            return;
        }
        else if (!button.interactable)
        {
            Console.WriteLine(name + ": can't be pressed, not clicked");
            return;
        }
        else
        {
            button.onClick.Invoke();
        }
        // Only taps that went through reach this line. Refused ones return above without advancing
        // time.
        EngineHost.Run(1f);
    }

    /// <summary>
    /// Prints the game's state. With no GameManager, as in the lose scene, only the saved high
    /// score and the scene name print.
    /// </summary>
    static void Show()
    {
        GameManager gm = GameManager.instance;
        if (gm == null)
        {
            Console.WriteLine("high score: " + PlayerPrefsManager.GetHighScore().ToDisplay());
        }
        else
        {
            // BuildGameScene gives each of these text arrays one entry, so index 0 is the only
            // one.
            Console.WriteLine("score: " + gm.scoreText[0].text + "  high score: " + gm.highScoreText[0].text);
            Console.WriteLine("level: " + gm.lvlSys.CurrentLevel + "  xp: " + gm.lvlSys.XPCount);
            Deck deck = Object.FindObjectOfType<Deck>();
            Console.WriteLine("deck: " + deck.GetCards() + "  types " + deck.GetCardTypes());
            for (int i = 0; i < gm.slots.Length; i++)
            {
                // slots[i] is the root made by ColumnRoot, a Card of value 0, and the column's
                // listing is asked of that card.
                Card top = gm.slots[i].GetComponent<Card>();
                Console.WriteLine("column " + (i + 1) + ": " + top.CollectColumn() + "  types " + top.CollectColumnTypes());
            }
            Console.WriteLine("discards used: " + Object.FindObjectOfType<DiscardButton>().GetCount() + "  undos: " + gm.GetAvailableUndo()
                + "  multiplier: " + gm.GetMultiplier());
            // A missing DarkTheme key reads as 0, so a fresh install prints light.
            Console.WriteLine("theme: " + (PlayerPrefs.GetInt("DarkTheme") == 1 ? "dark" : "light") + "  vibration: "
                + Global.instance.vibration.vibrationSetting + "  second chance: " + (gm.secondChance.gameObject.activeSelf ? "shown" : "hidden"));
        }
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds the object that Global keeps across scene loads, with sound, haptics, leaderboard and
    /// purchase services all on that one object.
    /// </summary>
    static void BuildPersistent()
    {
        GameObject go = new GameObject("Global");
        Global global = go.AddComponent<Global>();
        global.enableVoodooAB = true;
        SoundSystem sound = go.AddComponent<SoundSystem>();
        // Effects and music each get their own AudioSource on the same object.
        sound.sfxSource = go.AddComponent<AudioSource>();
        sound.bgmSource = go.AddComponent<AudioSource>();
        // Each clip carries only a name. The stub AudioSource prints that name when it plays, so
        // the output shows which sound fired.
        sound.bgm = Clip("music");
        sound.noMerge = Clip("no merge");
        sound.discard = Clip("discard");
        sound.mergeDefault = Clip("merge");
        sound.merge2048 = Clip("merge 2048");
        sound.mergeWildCard = Clip("merge wild");
        sound.outerGlow = Clip("glow");
        sound.menu = Clip("menu");
        sound.levelup = Clip("level up");
        sound.gameOver = Clip("game over");
        VibrationManager v = go.AddComponent<VibrationManager>();
        // The h set uses stronger haptics than the l set. In the l set, outer glow and menu play
        // none at all.
        v.hVibrateNoMerge = v.hVibrateDiscard = HapticTypes.MediumImpact;
        v.hVibrate2048 = HapticTypes.Success;
        v.hVibrateMerge = HapticTypes.HeavyImpact;
        v.hVibrateOuterGlow = v.hVibrateMenu = HapticTypes.Selection;
        v.lVibrateNoMerge = v.lVibrateDiscard = v.lVibrate2048 = v.lVibrateMerge = HapticTypes.LightImpact;
        v.lVibrateOuterGlow = v.lVibrateMenu = HapticTypes.None;
        global.socialMan = go.AddComponent<SocialMan>();
        global.socialMan.AndroidLeaderBoardID = "highscores";
        global.IAP = go.AddComponent<InAppPurchase>();
        global.IAP.AndroidNoAdProductId = "remove_ads";
    }

    /// <summary>
    /// Builds the game scene. Camera and theme come first, then the prefabs, the manager, the deck,
    /// the pile and the multiplier slot, then the buttons and the second-chance panel. The order
    /// matters: cards need themeSettings, and the menu button needs Global.instance.
    /// </summary>
    static void BuildGameScene()
    {
        buttons.Clear();
        // The camera sits at z -10 with a half-height of 10, so 20 world units fill the screen
        // height. At 9:16 the half-width is 10 × 0.5625 = 5.625. That keeps the columns, whose
        // outer edges are at ±5.4, and the deck at y -8.5 in view.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        Camera view = camera.AddComponent<Camera>();
        view.orthographicSize = 10;
        // The scene is made in the dark theme (Primary background and borders, Secondary glows and
        // texts); ThemeSelector switches it to the saved one.
        themeSettings = Resources.Load<ThemeSettings>("ThemeSettings");
        view.backgroundColor = themeSettings.PrimaryColor;

        // The explosion is made first because both the card back and the card hold it. The card
        // back is made before the card, which holds it too.
        GameObject explosion = ExplosionPrefab();
        GameObject cardPrefab = CardPrefab(CardBackPrefab(explosion), explosion);

        GameObject managers = new GameObject("GameManager");
        GameManager gm = managers.AddComponent<GameManager>();
        gm.lvlSys = managers.AddComponent<LevelSystem>();
        gm.LvlMan = managers.AddComponent<LevelManager>();
        gm.SaveFileVersion = 1;
        gm.scoreText = new[] { UiText("Score") };
        gm.highScoreText = new[] { UiText("High Score") };
        gm.gamePanel = Panel("Game Panel");
        gm.pausePanel = Panel("Pause Panel");
        gm.cardPrefab = cardPrefab;
        gm.multiplierPrefab = MultiplierPrefab();
        gm.UndoIcon = Blank("undo icon");
        gm.RockyIcon = Blank("rocky icon");
        gm.BombyIcon = Blank("bomby icon");
        gm.CardSprite = Blank("card");
        gm.WildCardSprite = Blank("wild card");
        gm.scoreSmoothDamp = 5f;
        gm.spawnHighCards = true;
        gm.spawnChances = new[] { 0, 40, 75, 120, 180, 260, 360, 480, 620, 800, 1000 };
        gm.timeRange = new[] { 0.05f, 0.15f };
        // Fills slots in place rather than assigning a new array. Columns are 0 to 3 here and 1 to
        // 4 in commands.
        for (int i = 0; i < 4; i++)
        {
            gm.slots[i] = ColumnRoot(i).transform;
        }

        GameObject deckObject = new GameObject("Deck");
        deckObject.transform.position = deckPosition;
        Deck deck = deckObject.AddComponent<Deck>();
        deck.body = new GameObject("Body").transform;
        deck.body.parent = deckObject.transform;
        // When the deck's Flip Spawn clip ends after the default 0.25 s at speed 1, the stub
        // animator calls CallSpawnCard on the deck's scripts.
        deckObject.AddComponent<Animator>().states["Flip Spawn"] = new Animator.Clip { endEvent = "CallSpawnCard" };

        // On layer 8, the one layer the card prefab's contact filter keeps, so a dropped card's
        // overlap test can find the pile. It sits below the left column, at x -4.2.
        GameObject pile = new GameObject("Discard") { tag = "Discard", layer = 8 };
        pile.transform.position = new Vector3(-4.2f, -8.5f, 0);
        pile.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 3.2f);
        DiscardButton discard = pile.AddComponent<DiscardButton>();
        discard.sR = new SpriteRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            discard.sR[i] = Child(pile, "Slot " + (i + 1));
            // Both pile slots start fully transparent.
            discard.sR[i].color = new Color(1, 1, 1, 0);
            Child(discard.sR[i].gameObject, "Icon");
        }
        discard.cardDropGlow = Glow(pile);
        discard.xSprite = Blank("x");
        discard.videoSprite = Blank("video");

        GameObject slot = new GameObject("CardMultiplier");
        slot.transform.position = new Vector3(4.2f, -8.5f, 0);
        CardMultiplier multiplier = slot.AddComponent<CardMultiplier>();
        multiplier.cardColors = Colors(11);
        multiplier.cardDropGlow = Glow(slot);
        multiplier.Inactive = Child(slot, "Inactive");
        multiplier.body = Child(slot, "Body");
        multiplier.body.gameObject.SetActive(false);
        multiplier.border = Child(slot, "Border");
        multiplier.text = Child(slot, "Text");
        multiplier.score = new GameObject("Score").AddComponent<TextMesh>();
        multiplier.score.transform.parent = slot.transform;
        gm.cardMultiplierSlot = multiplier;

        Button undo = MakeButton("undo", null, gm.Undo);
        // The undo button gets an UndoButton holding its own Button. UpdateUI's interactable flag
        // then decides whether Tap will press it.
        gm.UndoButton = undo.gameObject.AddComponent<UndoButton>();
        gm.UndoButton.button = undo;
        gm.UndoButton.countText = UiText("Undo Count");

        ThemeSelector theme = new GameObject("Theme").AddComponent<ThemeSelector>();
        GUIMan gui = new GameObject("GUI").AddComponent<GUIMan>();
        gui.vibrationBtn = MakeButton("vibration", null, gui.CycleVibration);
        gui.vibrationHighSprite = Blank("vibration high");
        gui.vibrationLowSprite = Blank("vibration low");
        gui.vibrationOffSprite = Blank("vibration off");
        gui.themeButton = MakeButton("theme", null, theme.ToggleTheme);
        // The menu button's listeners run in the order added: toggle the menu, vibrate, then play
        // the menu sound.
        MakeButton("menu", null, gui.ToggleDisplayMenu, gui.MenuVibrate, Global.instance.sound.Menu);
        Button music = MakeButton("music", null, gui.RestartBGM);
        gui.leaderboardBtn = MakeButton("leaderboard", null, gui.DisplayLeaderBoard);
        Button purchase = MakeButton("purchase", null, gui.PurchaseNoAd);
        gui.restorePurcahseBtn = MakeButton("restore", null, gui.RestorePurchase);
        gui.menuButtons = new List<GameObject> { gui.themeButton.gameObject, music.gameObject, purchase.gameObject };

        theme.ToggleThemeIcon = gui.themeButton.image;
        theme.nightMode = Blank("night mode");
        theme.lightMode = Blank("light mode");
        theme.ToggleThemeIcon.sprite = theme.lightMode;
        theme.CardPrefab = cardPrefab.GetComponent<Card>();
        // The score and high-score texts are the UI texts ThemeSelector recolours. They start in
        // SecondaryColor, like the rest of the dark build.
        theme.TextUI = gm.scoreText.Concat(gm.highScoreText).ToArray();
        theme.TextMeshUI = new[] { multiplier.score };
        foreach (Text text in theme.TextUI) text.color = themeSettings.SecondaryColor;
        multiplier.score.color = themeSettings.SecondaryColor;

        // The second-chance panel holds watch and decline buttons and a radial timer. Decline and
        // the timer running out both call EndGame.
        gm.secondChance = Panel("Second Chance");
        MakeButton("watch", gm.secondChance, gm.WatchSecondChanceVideo);
        MakeButton("decline", gm.secondChance, gm.EndGame);
        GameObject timer = new GameObject("Timer");
        timer.transform.parent = gm.secondChance;
        RadialTimer radial = timer.AddComponent<RadialTimer>();
        radial.image = timer.AddComponent<Image>();
        radial.onTimerComplete.AddListener(gm.EndGame);
    }

    /// <summary>
    /// The lose scene holds only a LevelManager and the retry button. Retry reloads whichever game
    /// scene LoadGame picks for the screen shape.
    /// </summary>
    static void BuildLoseScene()
    {
        buttons.Clear();
        LevelManager levels = new GameObject("LevelManager").AddComponent<LevelManager>();
        MakeButton("retry", null, levels.LoadGame);
    }

    /// <summary>
    /// A column's base: a value-0 Card on layer 8, so the cards' contact filter finds it.
    /// </summary>
    static GameObject ColumnRoot(int column)
    {
        GameObject root = new GameObject("Column " + (column + 1)) { layer = 8 };
        // Columns are 2.8 apart starting at x -4.2: column 0 is at -4.2 and column 3 at 4.2, all
        // at y 5.
        root.transform.position = new Vector3(-4.2f + 2.8f * column, 5, 0);
        root.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 3.2f);
        Card card = root.AddComponent<Card>();
        card.value = 0;
        card.column = column;
        card.Index = 0;
        card.order = -39;
        SetUpCard(card);
        return root;
    }

    /// <summary>
    /// The card template that GameManager's cardPrefab points to. Its clips each run 0.25 s by
    /// default, then call their named method on the card's scripts.
    /// </summary>
    static GameObject CardPrefab(GameObject cardBack, GameObject explosion)
    {
        GameObject go = new GameObject("Card") { tag = "Card" };
        go.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 3.2f);
        Card card = go.AddComponent<Card>();
        SetUpCard(card);
        // The mask 1 << 8 keeps only layer 8, which is the layer of the column roots and the
        // discard pile.
        card.collideLayers = new ContactFilter2D { useLayerMask = true, layerMask = 1 << 8 };
        card.cardColors = Colors(12);
        // i runs from 1 to 12 and gives 1 << i, so the sprites are named "number 2" up to "number
        // 4096".
        card.cardNumbers = Enumerable.Range(1, 12).Select(i => Blank("number " + (1 << i))).ToArray();
        card.cardBack = cardBack;
        card.Explosion = explosion;
        Animator anim = go.AddComponent<Animator>();
        // Besides its end event, the spawn flip leaves the card at deckPosition.
        anim.states["Card Flip Spawn"] = new Animator.Clip { position = deckPosition, endEvent = "SpawnDeckReset" };
        anim.states["Card Move Up"] = new Animator.Clip { endEvent = "PassToCardAbove" };
        anim.states["Card Shrink"] = new Animator.Clip { endEvent = "FinishMerge" };
        anim.states["Card Grow"] = new Animator.Clip { endEvent = "CheckMergeAbove" };
        anim.states["Card Flip"] = new Animator.Clip { endEvent = "FlipCard" };
        // The Place trigger plays Card Idle, which has no state here. Play finds nothing and sets
        // no clip, so any running clip stops without calling its end event.
        anim.triggers["Place"] = "Card Idle";
        EngineHost.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// Shared by the column roots and the card prefab, so both get the same children and theme
    /// colours. It needs themeSettings loaded first.
    /// </summary>
    static void SetUpCard(Card card)
    {
        GameObject go = card.gameObject;
        card.attachOffset = new Vector3(0, -1, 0);
        card.boxSize = new Vector2(2.2f, 3f);
        card.body = Child(go, "Body");
        card.border = Child(go, "Border");
        card.text = Child(go, "Text");
        card.PowerUpIcon = Child(go, "PowerUp Icon");
        card.WildCardSprite = Child(go, "Wild Card");
        card.cardDropGlow = Glow(go);
        card.border.color = themeSettings.PrimaryColor;
        card.cardDropGlow.color = themeSettings.SecondaryColor;
    }

    static GameObject CardBackPrefab(GameObject explosion)
    {
        GameObject go = new GameObject("Card Back");
        go.AddComponent<SpriteRenderer>();
        CardBack back = go.AddComponent<CardBack>();
        back.logo = Child(go, "Logo");
        back.symbol = Child(go, "Symbol");
        back.explosion = explosion;
        Animator anim = go.AddComponent<Animator>();
        anim.states["Explode"] = new Animator.Clip { endEvent = "RemoveCard" };
        // The Explode trigger plays the Explode clip, which calls RemoveCard on the card back's
        // scripts after 0.25 s.
        anim.triggers["Explode"] = "Explode";
        EngineHost.MakePrefab(go);
        return go;
    }

    static GameObject ExplosionPrefab()
    {
        GameObject go = new GameObject("Explosion");
        GameObject particles = new GameObject("Particles");
        particles.transform.parent = go.transform;
        // The particle object starts inactive.
        particles.SetActive(false);
        go.AddComponent<Explosion>().particle = particles.AddComponent<ParticleSystem>();
        EngineHost.MakePrefab(go);
        return go;
    }

    static GameObject MultiplierPrefab()
    {
        GameObject go = new GameObject("Multiplier");
        go.AddComponent<Multiplier>().text = go.AddComponent<TextMesh>();
        EngineHost.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// parent may be null, which leaves the button at the scene root. Listeners are added in the
    /// order given.
    /// </summary>
    static Button MakeButton(string name, Transform parent, params UnityAction[] onClick)
    {
        GameObject go = new GameObject(name + " button");
        go.AddComponent<RectTransform>().parent = parent;
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        foreach (UnityAction call in onClick) button.onClick.AddListener(call);
        buttons[name] = button;
        return button;
    }

    static RectTransform Panel(string name)
    {
        return new GameObject(name).AddComponent<RectTransform>();
    }

    static Text UiText(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    /// <summary>
    /// Each call makes a new sprite object at the parent's origin, so the same child name can
    /// repeat under different parents.
    /// </summary>
    static SpriteRenderer Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go.AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Glows start hidden.
    /// </summary>
    static SpriteRenderer Glow(GameObject parent)
    {
        SpriteRenderer glow = Child(parent, "Glow");
        glow.enabled = false;
        return glow;
    }

    /// <summary>
    /// Spreads red from 0 up and blue from 1 down, with green fixed at 0.5. Colors(11) runs from
    /// (0, 0.5, 1) to (10/11, 0.5, 1/11).
    /// </summary>
    static Color[] Colors(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Color(i / (float)count, 0.5f, 1 - i / (float)count)).ToArray();
    }

    static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
