/*
 * Builds the game's whole main scene in code and starts it. Load makes each root inactive through
 * Root, creates children along slash paths with Node, adds components and fills their public
 * fields as an inspector would, and hooks buttons to sound and game methods through AddButton.
 * Roots are switched on only in the final loop, so every field is set before any Awake runs.
 * NewBikeList supplies the store's twenty bikes, and Clip, Clips, Placeholder and Group make the
 * assets the fields point to.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start. No scene file is written: Load builds the main scene in code as the scene file
/// would, with the names the scripts Find, the inspector values and the buttons' wiring. Every
/// root stays inactive until all is set, then the roots are activated in an order in which each
/// Awake finds what it needs. Clips and sprites are blank placeholders.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// A bike's index here is its soundID, and every motor clip array below is sized to this count,
    /// so clips[soundID] always has an entry.
    /// </summary>
    static readonly string[] standardBikeNames = { "Default", "Oldie1", "Dirt2", "Roady1", "American1", "Racer1", "Dirt1", "Scoot1", "GP1", "Quad1" };

    public static void Load()
    {
        GameObject adsRoot = Root("AdsManager");
        adsRoot.AddComponent<AdsManager>();
        GameObject analyticsRoot = Root("AnalyticsManager");
        analyticsRoot.AddComponent<AnalyticsManager>();
        GameObject rumbleRoot = Root("RumbleManager");
        rumbleRoot.AddComponent<RumbleManager>();

        // Sound
        GameObject soundRoot = Root("SoundSystem");
        // The mixer and its groups are plain objects; Group ties each group to this mixer by
        // setting audioMixer.
        AudioMixer mixer = new AudioMixer();
        mixer.name = "MasterMixer";
        Script_MainSoundSystem sound = soundRoot.AddComponent<Script_MainSoundSystem>();
        sound.masterMixer = mixer;
        sound.outputUI = Group(mixer, "UI");
        sound.outputReward = Group(mixer, "Reward");
        sound.outputAmbiant = Group(mixer, "Ambiant");
        sound.outputPlayer = Group(mixer, "Player");
        sound.outputMusic = Group(mixer, "Music");
        // Every public field of exact type AudioClip gets a blank clip named after it; array
        // fields such as clip_coinRattles fail the type test and are filled separately below.
        foreach (FieldInfo field in typeof(Script_MainSoundSystem).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(sound, Clip(field.Name));
            }
        }
        sound.clip_coinRattles = Clips("clip_coinRattles", 3);
        // Sound_Motor is a child of SoundSystem, so BikesSounds.Awake runs when SoundSystem is
        // activated, setting BikesSounds.instance and making its AudioSource on the motor group.
        BikesSounds bikesSounds = Node(soundRoot, "Sound_Motor").AddComponent<BikesSounds>();
        bikesSounds.outputMotor = Group(mixer, "Motor");
        // One clip per standard bike, e.g. "clips_Idle3" is played for soundID 3 ("Roady1").
        bikesSounds.clips_Idle = Clips("clips_Idle", standardBikeNames.Length);
        bikesSounds.clips_Rev = Clips("clips_Rev", standardBikeNames.Length);
        bikesSounds.clips_Landing = Clips("clips_Landing", standardBikeNames.Length);
        bikesSounds.clips_ShowRevving = Clips("clips_ShowRevving", standardBikeNames.Length);
        GameObject testSound = Node(soundRoot, "TestSound");
        Script_RandomSound randomSound = testSound.AddComponent<Script_RandomSound>();
        randomSound.clips = Clips("clips", 3);
        randomSound.output = sound.outputUI;
        testSound.AddComponent<TestSoundScript>().CallRandomSound = randomSound;

        // Camera and scenery
        GameObject cameraRoot = Root("MainCamera");
        // The camera sits 10 units in front of the scene, and an orthographic size of 5 shows 10
        // units of height.
        cameraRoot.transform.localPosition = new Vector3(0, 0, -10);
        Camera camera = cameraRoot.AddComponent<Camera>();
        camera.orthographicSize = 5;
        cameraRoot.AddComponent<Animator>();
        SunMover sunMover = cameraRoot.AddComponent<SunMover>();
        cameraRoot.AddComponent<CameraAspectRatioScaler>();
        cameraRoot.AddComponent<EnableCameraDepthInForward>();

        GameObject diorama = Root("Diorama");
        diorama.AddComponent<Animator>();
        GameObject scenery = Node(diorama, "Scenery");
        // Scenery is inactive in itself, so it stays off when Diorama is activated.
        scenery.SetActive(false);
        // Empty groups that DebugManager is handed below by name lookup.
        foreach (string name in new[] { "Buildings", "BuildingsFelt", "BuildingsFences", "Trees", "RoadSides", "Background", "Birds", "Grass" })
        {
            Node(scenery, name);
        }
        GameObject clouds = Node(scenery, "Clouds");
        // The renderer starts on a sprite named Clouds0, and SpriteSwitcher gets its own two
        // frames, Clouds0 and Clouds1.
        clouds.AddComponent<SpriteRenderer>().sprite = Placeholder("Clouds0");
        clouds.AddComponent<SpriteSwitcher>().SpriteFrames.AddRange(new[] { Placeholder("Clouds0"), Placeholder("Clouds1") });
        GameObject road = Node(scenery, "Road");
        road.AddComponent<MeshRenderer>();
        road.AddComponent<DuplicateMeshMaterial>();
        // Node creates the missing NPCs parent on the way; it is looked up again for DebugManager.
        GameObject tipe = Node(scenery, "NPCs/Tipe");
        Script_RandomSoundOnlyOne kidLaughts = tipe.AddComponent<Script_RandomSoundOnlyOne>();
        kidLaughts.clips = Clips("clips", 3);
        kidLaughts.output = sound.outputAmbiant;
        TipeToSoundEngine tipeSound = tipe.AddComponent<TipeToSoundEngine>();
        tipeSound.SoundEngineScript = sound;
        tipeSound.KidLaughtsPool = kidLaughts;
        GameObject sun = Node(scenery, "Sun");
        // The sun's Animator lives on Sun but is handed to SunMover on the camera root.
        sunMover.sunAnimator = sun.AddComponent<Animator>();
        sun.AddComponent<Sound_SunMoonToSoundEngine>().SoundEngineScript = sound;

        // Player
        GameObject bikeRoot = Root("PlayerBike");
        PlayerBike playerBike = bikeRoot.AddComponent<PlayerBike>();
        playerBike.SoundEngineScript = sound;
        bikeRoot.AddComponent<SpriteRenderer>().sprite = Placeholder("PlayerBike");
        bikeRoot.AddComponent<DuplicateSpriteMaterial>();
        GameObject frontWheel = Node(bikeRoot, "FrontWheel");
        // FrontWheel sits one unit ahead of the bike's pivot; ScoreManager gets it below.
        frontWheel.transform.localPosition = new Vector3(1, 0, 0);
        GameObject fxWheel1 = Node(bikeRoot, "FxWheel1");
        fxWheel1.AddComponent<Animator>();
        GameObject fxWheel2 = Node(bikeRoot, "FxWheel2");
        fxWheel2.AddComponent<Animator>();
        Node(bikeRoot, "Sparks").AddComponent<Sound_SparkToSoundEngine>().SoundEngineScript = sound;

        // Canvases
        GameObject startMenu = Root("StartMenuCanvas");
        startMenu.AddComponent<Canvas>();
        GameObject logo = Root("LogoCanvas");
        logo.AddComponent<Canvas>();
        AddImage(Node(logo, "Logo"));
        GameObject hud = Root("HudCanvas");
        hud.AddComponent<Canvas>();
        GameObject inventory = Root("InventoryCanvas");
        inventory.AddComponent<Canvas>();

        // Game controller
        GameObject controllerRoot = Root("GameController");
        GameController gameController = controllerRoot.AddComponent<GameController>();
        ScoreManager scoreManager = controllerRoot.AddComponent<ScoreManager>();
        SilhouettesManager silhouettesManager = controllerRoot.AddComponent<SilhouettesManager>();
        silhouettesManager.simultaneousSilhouettes = 1;
        silhouettesManager.spawnInterval = 2f;
        silhouettesManager.travelTime = 3f;
        controllerRoot.AddComponent<SilhoueteToSoundEngine>().SoundEngineScript = sound;

        // HUD
        Text scoreText = Label(hud, "ScoreText", "0", 80);
        // The main score text starts disabled; its MultiplierText and BestText children are
        // separate Text components with their own enabled state.
        scoreText.enabled = false;
        // The path reuses ScoreText made above, so MultiplierText and BestText become its
        // children.
        Text multiplierText = Label(hud, "ScoreText/MultiplierText", "x1", 50);
        Text bestText = Label(hud, "ScoreText/BestText", "", 105);
        Label(hud, "Panel/DailyText", "DAILY", 40);
        Text dailyScoreText = Label(hud, "Panel/DailyText/ScoreText", "0", 40);
        Label(hud, "Panel/HighestText", "BEST", 40);
        Text highestScoreText = Label(hud, "Panel/HighestText/ScoreText", "0", 40);
        GameObject waitPanel = Node(hud, "WaitPaneyl");
        // The wait panel and everything made under it start hidden.
        waitPanel.SetActive(false);
        Label(waitPanel, "Score", "0", 120);
        // With a null label no Text child is made, so the countdown Label below creates the
        // button's "Text" child itself; the click sound is the first listener.
        Button rewardedButton = AddButton(waitPanel, "RewardedButton", null, sound.PlaySound_UI_Click);
        RewardedButton rewarded = rewardedButton.gameObject.AddComponent<RewardedButton>();
        rewarded.countdownDuration = 5f;
        rewarded.countdownText = Label(rewardedButton.gameObject, "Text", "", 60);
        // The button also starts hidden in itself, so showing the wait panel alone does not reveal
        // it.
        rewardedButton.gameObject.SetActive(false);
        // As the scene's listeners would: the accepted continue hides the button, then resumes.
        rewardedButton.onClick.AddListener(() => rewardedButton.gameObject.SetActive(false));
        // This listener follows the click sound and the hiding lambda, so it runs last.
        rewardedButton.onClick.AddListener(gameController.AcceptRewarded);
        // NO THANKS plays the click sound, then calls RefuseRewarded.
        Button refuseButton = AddButton(waitPanel, "RefuseButton", "NO THANKS", sound.PlaySound_UI_Click, gameController.RefuseRewarded);
        refuseButton.gameObject.AddComponent<SetInteractable>();
        GameObject countdownPanel = Node(hud, "RestartCountdownPaneyl");
        countdownPanel.SetActive(false);
        Label(countdownPanel, "Countdown", "3", 200);
        Image tutorial = AddImage(Node(hud, "Tutorial"));
        tutorial.gameObject.AddComponent<Animator>();
        tutorial.gameObject.SetActive(false);
        AddImage(Node(tutorial.gameObject, "Hand_tuto_FX")).gameObject.AddComponent<Animator>();

        // Store
        InventoryManager inventoryManager = inventory.AddComponent<InventoryManager>();
        // InventoryCanvas is a root left out of the activation list, so it stays inactive after
        // Load and InventoryManager.Awake waits until something activates it.
        inventory.SetActive(false);
        Node(inventory, "Panel/InventoryViewport/BikesContent");
        Node(inventory, "Panel/ColorsViewport/ColorsContent");
        Node(inventory, "Panel/BikesScrollbar").AddComponent<Scrollbar>();
        // The video button has no label; its coin amount goes in the CoinsText child made below.
        Button videoButton = AddButton(inventory, "UIPanel/VideoRewardedButton", null);
        VideoRewardedCoins videoRewardedCoins = videoButton.gameObject.AddComponent<VideoRewardedCoins>();
        videoButton.gameObject.AddComponent<Animator>();
        videoButton.onClick.AddListener(videoRewardedCoins.OnClicked);
        Label(videoButton.gameObject, "CoinsText", "", 40);
        AddImage(Node(videoButton.gameObject, "CoinIcon"));
        AddImage(Node(inventory, "UIPanel/BikeImage")).gameObject.AddComponent<Animator>();
        // The back button is an EventTrigger for pointer clicks rather than a Button; both
        // listeners ignore the event data, playing the close sound and hiding the store.
        EventTrigger backButton = Node(inventory, "UIPanel/BackButton").AddComponent<EventTrigger>();
        EventTrigger.Entry backEntry = new EventTrigger.Entry();
        backEntry.eventID = EventTriggerType.PointerClick;
        backEntry.callback.AddListener(data => sound.PlaySound_UI_InventoryClose());
        backEntry.callback.AddListener(data => inventory.SetActive(false));
        backButton.triggers.Add(backEntry);
        Label(inventory, "UIPanel/CoinsText", "0", 50).gameObject.AddComponent<CoinsUI>();
        GameObject purchasePanel = Node(inventory, "PopUpPurchasePaneyl");
        BikePurchasePanel bikePurchasePanel = purchasePanel.AddComponent<BikePurchasePanel>();
        // The purchase pop-up starts hidden inside the store.
        purchasePanel.SetActive(false);
        AddImage(Node(purchasePanel, "PopUpPanel/BikeImage")).gameObject.AddComponent<Animator>();
        AddImage(Node(purchasePanel, "PopUpPanel/BikeImage/Lock")).gameObject.AddComponent<Animator>();
        Node(purchasePanel, "PopUpPanel/BikeImage/unlock_fx").AddComponent<Animator>();
        // Buy has no label; its price is the Price_text child made next.
        AddButton(purchasePanel, "PopUpPanel/BuyButton", null, bikePurchasePanel.TryCoinsPurchase);
        Label(purchasePanel, "PopUpPanel/BuyButton/Price_text", "0", 50).gameObject.AddComponent<Animator>();
        // X plays the click sound, then closes the pop-up.
        AddButton(purchasePanel, "PopUpPanel/CloseButton", "X", sound.PlaySound_UI_Click, bikePurchasePanel.ClosePopUp);

        // Start menu
        AddButton(startMenu, "PlayButton", "PLAY", sound.PlaySound_UI_Click, sound.StopMenuEffect,
            () => startMenu.SetActive(false), () => logo.SetActive(false), gameController.StartGame);
        // STORE plays the open sound, then shows the inventory.
        AddButton(startMenu, "StoreButton", "STORE", sound.PlaySound_UI_InventoryOpen, inventoryManager.DisplayInventory);
        // NotifIcon is handed to InventoryManager below.
        Image notifIcon = AddImage(Node(startMenu, "StoreButton/NotifIcon"));
        Button soundButton = AddButton(startMenu, "SoundButton", "SOUND", sound.PlaySound_UI_Switch, sound.SwitchSound);
        soundButton.gameObject.AddComponent<Animator>();
        soundButton.gameObject.AddComponent<SoundButton>();
        AddButton(startMenu, "MusicButton", "MUSIC", sound.PlaySound_UI_Switch, sound.SwitchMusic);

        // Debug overlay: a button for each switch of DebugManager, named after it; SwitchAll takes its
        // bool from two buttons.
        GameObject debugRoot = Root("DebugCanvas");
        debugRoot.AddComponent<Canvas>();
        DebugManager debugManager = debugRoot.AddComponent<DebugManager>();
        debugRoot.AddComponent<FPSDisplay>();
        // DeclaredOnly leaves out methods inherited from MonoBehaviour and its bases.
        foreach (MethodInfo method in typeof(DebugManager).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            // Only methods with no parameters and no return value fit UnityAction; SwitchAll takes
            // a bool, so it is skipped here and gets the two buttons below.
            if (method.ReturnType == typeof(void) && method.GetParameters().Length == 0)
            {
                // Each delegate is bound to this DebugManager, and the button's object and label
                // both take the method's name.
                AddButton(debugRoot, method.Name, method.Name, (UnityAction)method.CreateDelegate(typeof(UnityAction), debugManager));
            }
        }
        AddButton(debugRoot, "SwitchAllOff", "SwitchAllOff", () => debugManager.SwitchAll(false));
        AddButton(debugRoot, "SwitchAllOn", "SwitchAllOn", () => debugManager.SwitchAll(true));
        // The token field is an InputField added on the FbTokenID object beside its Text.
        debugManager.fbTokenIDText = Label(debugRoot, "FbTokenID", "", 30).gameObject.AddComponent<InputField>();
        // These lookups rely on Node having made the groups under Scenery above; a name missing
        // there gives null and throws here.
        debugManager.buildings = scenery.transform.Find("Buildings").gameObject;
        debugManager.buildingsFelt = scenery.transform.Find("BuildingsFelt").gameObject;
        debugManager.buildingsFences = scenery.transform.Find("BuildingsFences").gameObject;
        debugManager.trees = scenery.transform.Find("Trees").gameObject;
        debugManager.roadSides = scenery.transform.Find("RoadSides").gameObject;
        debugManager.npcs = scenery.transform.Find("NPCs").gameObject;
        debugManager.background = scenery.transform.Find("Background").gameObject;
        debugManager.clouds = clouds;
        debugManager.birds = scenery.transform.Find("Birds").gameObject;
        debugManager.road = road;
        debugManager.grass = scenery.transform.Find("Grass").gameObject;
        debugManager.tipe = tipe;
        debugManager.sun = sun;
        debugManager.dailyScore = dailyScoreText.gameObject;
        debugManager.highestScore = highestScoreText.gameObject;
        // Panel holds both the daily and the highest labels.
        debugManager.dailyHighestText = hud.transform.Find("Panel").gameObject;
        debugManager.multiplier = multiplierText.gameObject;
        debugManager.fxMultiplier = bestText.gameObject;
        debugManager.currentScoreText = scoreText.gameObject;
        debugManager.StartMenuCanvas = startMenu.GetComponent<Canvas>();
        debugManager.InventoryCanvas = inventory.GetComponent<Canvas>();
        debugManager.silhouettesManager = silhouettesManager;

        GameObject inventoryRoot = Root("PlayerInventory");
        inventoryRoot.AddComponent<PlayerInventory>();

        // Store templates
        GameObject prefabs = Root("Prefabs");
        // Prefabs is never activated here, so the two templates stay inactive and their own Awake
        // does not run.
        Image bikeTile = AddImage(Node(prefabs, "InventoryBikeButton"));
        InventoryBikeButton inventoryBikeButton = bikeTile.gameObject.AddComponent<InventoryBikeButton>();
        inventoryBikeButton.myIcon = bikeTile;
        inventoryBikeButton.myAnimator = bikeTile.gameObject.AddComponent<Animator>();
        // Each template's Button calls Pressed on the component of the same object.
        bikeTile.gameObject.AddComponent<Button>().onClick.AddListener(inventoryBikeButton.Pressed);
        AddImage(Node(bikeTile.gameObject, "InventoryBikeButtonLock"));
        Image swatch = AddImage(Node(prefabs, "ColorButton"));
        ColorButton colorButton = swatch.gameObject.AddComponent<ColorButton>();
        swatch.gameObject.AddComponent<Animator>();
        swatch.gameObject.AddComponent<Button>().onClick.AddListener(colorButton.Pressed);
        AddImage(Node(swatch.gameObject, "LockIcon"));

        // The store gets the twenty generated bikes, the two templates and the notification icon.
        inventoryManager.bikeList = NewBikeList();
        inventoryManager.inventoryBikeButtonTemplate = inventoryBikeButton;
        inventoryManager.colorButtonTemplate = colorButton;
        inventoryManager.notifIcon = notifIcon;

        // Inspector values of the run
        gameController.playerBike = playerBike;
        gameController.hudCanvas = hud.GetComponent<Canvas>();
        gameController.startMenuCanvas = startMenu.GetComponent<Canvas>();
        gameController.logoCanvas = logo.GetComponent<Canvas>();
        gameController.inventoryManager = inventoryManager;
        gameController.mainCamera = camera;
        // The tuning values an inspector would hold for this run.
        gameController.maxCameraOffset = 2f;
        gameController.tutorial1 = tutorial;
        gameController.diorama = diorama;
        gameController.scenery = scenery;
        gameController.fxWheel1 = fxWheel1;
        gameController.fxWheel2 = fxWheel2;
        gameController.maxAddedSpeedWhenAccelerating = 1f;
        gameController.addedSpeedAccelerator = 0.5f;
        gameController.addedSpeedDecelerator = 1f;
        // Keyframe(time, value) gives flat tangents, so the curve eases from 1 at 0 to 2 at 90;
        // evaluating at 45 gives 1.5.
        gameController.wheelingToRotationSpeed = new AnimationCurve(new Keyframe(0, 1), new Keyframe(90, 2));
        gameController.timeBeforeTutorial = 3f;
        gameController.slowdownRotationWhenFallen = 1f;
        scoreManager.SoundEngineScript = sound;
        scoreManager.mainCamera = camera;
        scoreManager.frontWheel = frontWheel;
        scoreManager.scoreRightOffset = 0.05f;
        scoreManager.scoreUI = scoreText;
        scoreManager.dailyUI = dailyScoreText;
        scoreManager.highestUI = highestScoreText;
        scoreManager.multiplierUI = multiplierText;
        scoreManager.bestUI = bestText;
        scoreManager.elevationSpeed = 0.002f;
        scoreManager.fadeSpeed = 1f;
        scoreManager.scoreFontMultiplier = 1.5f;
        scoreManager.scoreFontModifiedColor = new Color(1f, 0.8f, 0f, 1f);
        scoreManager.topWheelingMultiplier = 3;
        scoreManager.lowWheelingMultiplier = 2;

        // Order matters: PlayerBike.Awake reads AnalyticsManager.instance, so AnalyticsManager is
        // activated before PlayerBike, and SoundSystem comes before every root that holds a
        // reference to the sound system. HudCanvas, InventoryCanvas and Prefabs are not listed and
        // stay inactive.
        foreach (GameObject root in new[] { adsRoot, analyticsRoot, rumbleRoot, soundRoot, cameraRoot, diorama, bikeRoot,
            controllerRoot, startMenu, logo, debugRoot, inventoryRoot })
        {
            root.SetActive(true);
        }
    }

    static BikeList NewBikeList()
    {
        // BikeList is a ScriptableObject, so it is made with CreateInstance rather than new.
        BikeList bikeList = ScriptableObject.CreateInstance<BikeList>();
        for (int i = 0; i < standardBikeNames.Length; i++)
        {
            // The colours change in tenths with i; e.g. i = 3 gives light (0.7, 0.5, 0.3) and dark
            // (0.2, 0.3, 0.5).
            Color light = new Color(1f - i / 10f, 0.5f, i / 10f, 1f);
            Color dark = new Color(0.2f, i / 10f, 0.5f, 1f);
            bikeList.bikes.Add(NewBike(standardBikeNames[i], standardBikeNames[i], i, light, dark));
            // Each standard bike is followed by its "_B" colour variant with the two colours
            // swapped and the same soundID, giving 20 bikes in all.
            bikeList.bikes.Add(NewBike(standardBikeNames[i] + "_B", standardBikeNames[i], i, dark, light));
        }
        return bikeList;
    }

    static Bike NewBike(string name, string standardVersion, int soundID, Color color1, Color color2)
    {
        Bike bike = new Bike();
        bike.name = name;
        bike.standardVersion = standardVersion;
        bike.soundID = soundID;
        bike.color1 = color1;
        bike.color2 = color2;
        // Each bike gets its own controller, named after the bike.
        bike.imageAnimator = new RuntimeAnimatorController();
        bike.imageAnimator.name = name;
        return bike;
    }

    static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        // A root made inactive holds back Awake and OnEnable of components added to it until
        // activation, so Load can fill every field first.
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// The object at path below parent, made with its missing ancestors.
    /// </summary>
    static GameObject Node(GameObject parent, string path)
    {
        Transform current = parent.transform;
        foreach (string name in path.Split('/'))
        {
            // An existing child of that name is reused, so paths through the same parent extend
            // one tree instead of making duplicates.
            Transform child = current.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                // Passing false keeps the new child's local position at zero under its parent
                // instead of preserving its world position.
                child.SetParent(current, false);
            }
            current = child;
        }
        return current.gameObject;
    }

    static Text Label(GameObject parent, string path, string text, int fontSize)
    {
        Text label = Node(parent, path).AddComponent<Text>();
        label.text = text;
        label.fontSize = fontSize;
        label.color = Color.white;
        return label;
    }

    static Image AddImage(GameObject target)
    {
        Image image = target.AddComponent<Image>();
        // The sprite is named after the object, e.g. "Logo", which is what inspect prints for it.
        image.sprite = Placeholder(target.name);
        return image;
    }

    static Button AddButton(GameObject parent, string path, string label, params UnityAction[] onClick)
    {
        GameObject target = Node(parent, path);
        AddImage(target);
        Button button = target.AddComponent<Button>();
        // Listeners are added in argument order and run in that order on click, e.g. PLAY plays
        // the click sound, stops the menu effect, hides the start menu and logo, then calls
        // StartGame.
        foreach (UnityAction action in onClick)
        {
            button.onClick.AddListener(action);
        }
        // A null label gives a button with no Text child.
        if (label != null)
        {
            Label(target, "Text", label, 40);
        }
        return button;
    }

    static AudioMixerGroup Group(AudioMixer mixer, string name)
    {
        AudioMixerGroup group = new AudioMixerGroup();
        group.name = name;
        group.audioMixer = mixer;
        return group;
    }

    static AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz on one channel make a one-second clip that is not streamed.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            // Names are the base plus the index, e.g. "clips_Rev0" to "clips_Rev9".
            clips[i] = Clip(name + i);
        }
        return clips;
    }

    static Sprite Placeholder(string name)
    {
        // A 1×1 texture with a centre pivot.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
