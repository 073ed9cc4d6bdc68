/*
 * Registers three map scenes with EngineHost. Each scene is a lambda that first builds the shared
 * arena through Map, then passes the returned light to a map-specific builder. Register runs
 * HudPrefabs.Register and MechPrefab.Register first, so the prefabs that Map and
 * HudPrefabs.MatchPanels fetch by name already exist when a scene is built. The map builders find
 * objects Map created by name ("Ground", "GameMain"), so they only work after Map in the same
 * scene. Private serialized fields are filled through Rig.Set or the Set pair helper, keyed by
 * field name.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Game;

// The map scenes: an arena with GameMain and its parts, the overview flythrough, bounds, the spectator and a map effect.
public static class MapScenes
{
    /// <summary>
    /// The scene builders are lambdas and run only when EngineHost invokes them. The Media prefabs
    /// registered after them are first looked up inside the Tutorial builder.
    /// </summary>
    public static void Register()
    {
        HudPrefabs.Register();
        MechPrefab.Register();

        // The tile prefab only carries an empty named mesh. ProvingGround uses it as the effect's
        // PGPrefab.
        GameObject tile = Build.Prefab("ProvingGroundTile", typeof(MeshFilter));
        tile.GetComponent<MeshFilter>().mesh = new Mesh { name = "ProvingGroundTile" };

        // The name string also names the music and flythrough clips. "Dojo", for example, gives
        // "BGM_Dojo" and "Overview_Dojo".
        EngineHost.RegisterScene("MapProvingGround", () => ProvingGround(Map("ProvingGround")));
        EngineHost.RegisterScene("MapDojo", () => Dojo(Map("Dojo")));
        EngineHost.RegisterScene("MapTutorial", () => Tutorial(Map("Tutorial")));

        Build.Prefab("MediaImage", typeof(RectTransform), typeof(Image));
        Build.Prefab("MediaText", typeof(RectTransform), typeof(Text));
        Build.Prefab("MediaSpacer", typeof(RectTransform));
    }

    // GameMain and everything it serializes, spawn points, bounds and ground.
    static GameObject Map(string name)
    {
        // Every map scene gets its own EventSystem for the UI canvases created below.
        Build.EventSystem();

        // The ground box is 800x10x800 centred at y -5, so its top face is at y 0. Dojo later
        // shrinks this collider, and ProvingGround hands it to its effect. Both find it by the
        // name "Ground".
        GameObject ground = Build.Object("Ground");
        ground.tag = "Floor";
        ground.transform.position = new Vector3(0, -5, 0);
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.size = new Vector3(800, 10, 800);

        // Map returns this light, and each map builder passes it on to its effect's
        // directionalLight.
        GameObject light = Build.Object("DirectionalLight");
        light.AddComponent<Light>();

        // GameMain and its six parts share one object. The parts are linked into GameMain's
        // private fields by name just below.
        GameObject mainObject = Build.Object("GameMain");
        GameMain main = mainObject.AddComponent<GameMain>();
        GameInterface gameInterface = mainObject.AddComponent<GameInterface>();
        GamePlayers players = mainObject.AddComponent<GamePlayers>();
        GameTimer timer = mainObject.AddComponent<GameTimer>();
        GameMapBounds bounds = mainObject.AddComponent<GameMapBounds>();
        GameSpectator spectator = mainObject.AddComponent<GameSpectator>();
        GameAnnouncer announcer = mainObject.AddComponent<GameAnnouncer>();
        // The music uses its own AudioSource. The announcer gets a second one on the same object
        // further down, so voice lines and music can play together.
        main.bgmSource = mainObject.AddComponent<AudioSource>();
        main.bgmSource.clip = Build.Clip("BGM_" + name);
        Rig.Set(main, "_players", players);
        Rig.Set(main, "_timer", timer);
        Rig.Set(main, "_interface", gameInterface);
        Rig.Set(main, "_mapBounds", bounds);
        Rig.Set(main, "_spectator", spectator);
        Rig.Set(main, "_announcer", announcer);

        // MatchPanels must run here, before rootCanvas, timerPanel, timeUpPanel and countdownPanel
        // are read below.
        HudPrefabs.MatchPanels(gameInterface, spectator);
        Transform canvas = gameInterface.rootCanvas.transform;

        // The four slots sit 60 units from the centre at height 1. Each is rotated to face the
        // middle with its y component dropped. Slot1 at (0,1,-60), for example, looks along
        // (0,0,60).
        GameObject spawns = Build.Object("SpawnPoints");
        players.spawnPoints = spawns.AddComponent<SpawnPoints>();
        Vector3[] slots = { new Vector3(0, 1, -60), new Vector3(0, 1, 60), new Vector3(-60, 1, 0), new Vector3(60, 1, 0) };
        for (int i = 0; i < slots.Length; i++)
        {
            Transform slot = Rig.Child(spawns, "Slot" + (i + 1)).transform;
            slot.position = slots[i];
            slot.rotation = Quaternion.LookRotation(-new Vector3(slots[i].x, 0, slots[i].z));
        }
        // The AI variables loaded here are the default. Tutorial replaces them with the tutorial
        // set.
        players.spawnPrefab = EngineHost.GetPrefab(MechPrefab.PlayerPrefabName);
        players.aiReference = Resources.Load<AIVariableReference>("Data/AIVariables");

        // The timer draws its text and infinity image inside the timer panel. It shares the
        // time-up and countdown panel objects with GameInterface.
        timer.initialDelay = 3;
        timer.timeText = Build.Text("TimeText", gameInterface.timerPanel.transform, "0");
        timer.timeInfSprite = Build.Image("TimeInfinite", gameInterface.timerPanel.transform);
        timer.timeUpPanel = gameInterface.timeUpPanel;
        timer.countdownPanel = gameInterface.countdownPanel;

        // the flythrough: its clip ends with the OnAnimationFinish event
        GameObject overviewObject = Build.Object("OverviewCamera");
        // The flythrough camera starts at (0,80,-200). Its clip is 4 long and named after the map,
        // and the same clip is the only one in its controller.
        overviewObject.transform.position = new Vector3(0, 80, -200);
        overviewObject.AddComponent<Camera>();
        OverviewCamera overview = overviewObject.AddComponent<OverviewCamera>();
        overview.animationClip = new AnimationClip { name = "Overview_" + name, length = 4 };
        overview.animator = overviewObject.AddComponent<Animator>();
        overview.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { overview.animationClip } };
        overview.fadeInDuration = 0.5f;
        // The overlay and skip message are placed on the match canvas, not on the camera. The
        // overlay starts hidden.
        overview.overlay = HudPrefabs.Ui(canvas, "OverviewOverlay", false).gameObject.AddComponent<CanvasGroup>();
        overview.skipMessage = HudPrefabs.Fader(canvas, "SkipMessage", CanvasGroupFX.FadeMode.Alpha);
        Build.Text("SkipText", overview.skipMessage.transform, "PRESS START TO SKIP");
        AnimationEvents overviewEvents = overviewObject.AddComponent<AnimationEvents>();
        overviewEvents.animator = overview.animator;
        // The event is keyed by the clip's own name, so it stays tied to this map's clip.
        overviewEvents.Add(overview.animationClip.name, 1f, "OnAnimationFinish");
        gameInterface.overviewCamera = overview;

        // leaving the arena box and then the ring box is a ring-out; falling into the pit is a hazard
        bounds.boundsColliders = new[]
        {
            Bound("MapBound", MapBoundCollider.BoundsType.Map, new Vector3(0, 60, 0), new Vector3(300, 200, 300)),
            Bound("RingBound", MapBoundCollider.BoundsType.Ring, new Vector3(0, 80, 0), new Vector3(400, 300, 400)),
        };

        // The spectator only receives a camera prefab fetched by name; nothing is instantiated
        // here.
        spectator.cameraPrefab = EngineHost.GetPrefab("SpectatorCamera");

        // Six announcer clips are loaded by name onto the announcer's own AudioSource.
        announcer.source = mainObject.AddComponent<AudioSource>();
        announcer.readyVO = Build.Clip("VO_Ready");
        announcer.goVO = Build.Clip("VO_Go");
        announcer.drawVO = Build.Clip("VO_Draw");
        announcer.matchVO = Build.Clip("VO_Match");
        announcer.rektVO = Build.Clip("VO_Rekt");
        announcer.timeUpVO = Build.Clip("VO_TimeUp");
        // Only the light is returned. Later builders reach GameMain and Ground through
        // GameObject.Find.
        return light;
    }

    /// <summary>
    /// Creates a trigger box at the given centre. Of the two bounds built in Map, the map box
    /// (300x200x300 at y 60) spans x -150..150 and y -40..160. The ring box (400x300x400 at y 80)
    /// spans x -200..200 and y -70..230, so it fully contains the map box.
    /// </summary>
    static MapBoundCollider Bound(string name, MapBoundCollider.BoundsType type, Vector3 center, Vector3 size)
    {
        GameObject go = Build.Object(name);
        go.transform.position = center;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        MapBoundCollider bound = go.AddComponent<MapBoundCollider>();
        bound.boundsType = type;
        return bound;
    }

    /// <summary>
    /// Returns a new array on each call, so ProvingGround and Dojo never share one. It holds three
    /// opaque colours.
    /// </summary>
    static Color[] Palette()
    {
        return new[] { new Color(0.2f, 0.8f, 1f, 1f), new Color(1f, 0.5f, 0.1f, 1f), new Color(0.6f, 1f, 0.3f, 1f) };
    }

    /// <summary>
    /// Sets the Proving Ground effect's private fields by name: the palette, the map light, a dust
    /// particle system and three new materials. PGTiles is an empty parent that the effect receives
    /// as PGTransform. The remaining public fields are its grid of 6x6 with size 40 and its wall
    /// odds.
    /// </summary>
    static void ProvingGround(GameObject light)
    {
        GameObject effectObject = Build.Object("ProvingGroundMapEffect");
        GameObject tiles = Build.Object("PGTiles");
        ProvingGroundMapEffect effect = effectObject.AddComponent<ProvingGroundMapEffect>();
        Rig.Set(effect, "possibleColors", Palette());
        Rig.Set(effect, "directionalLight", light.GetComponent<Light>());
        Rig.Set(effect, "particles", new[] { Rig.Particle(effectObject, "Dust") });
        Rig.Set(effect, "floor", new Material(Shader.Find("Standard")) { name = "PG_Floor" });
        Rig.Set(effect, "wall", new Material(Shader.Find("Standard")) { name = "PG_Wall" });
        Rig.Set(effect, "skybox", new Material(Shader.Find("Skybox/Procedural")) { name = "PG_Skybox" });
        // GameObject.Find depends on Map having created "Ground" in this scene, and on no other
        // object carrying that name.
        effect.floorCollider = GameObject.Find("Ground").GetComponent<BoxCollider>();
        effect.PGTransform = tiles.transform;
        effect.PGPrefab = EngineHost.GetPrefab("ProvingGroundTile");
        effect.mapSize = new Vector2(6, 6);
        effect.prefabSize = 40;
        effect.wallChance = 0.08f;
        effect.wallLowChance = 0.5f;
        effect.wallHighChance = 0.5f;
        effect.wallHeight = 20;
    }

    /// <summary>
    /// Builds a floor renderer with no mesh for the effect to use. It shrinks the ground collider
    /// to 240x240, so its edges are at ±120. The pit trigger is 2000x20x2000 at y -50, spanning y
    /// -60..-40. Its top face therefore meets the bottom of the map bound from Map.
    /// </summary>
    static void Dojo(GameObject light)
    {
        GameObject floor = Build.Object("DojoFloor");
        floor.AddComponent<MeshFilter>();
        MeshRenderer floorRenderer = floor.AddComponent<MeshRenderer>();
        GameObject.Find("Ground").GetComponent<BoxCollider>().size = new Vector3(240, 10, 240);

        GameObject pit = Build.Object("DojoPit");
        pit.transform.position = new Vector3(0, -50, 0);
        BoxCollider pitBox = pit.AddComponent<BoxCollider>();
        pitBox.isTrigger = true;
        pitBox.size = new Vector3(2000, 20, 2000);
        pit.AddComponent<MapHazardCollider>();

        // The Dojo effect gets the same palette shape and map light as Proving Ground. It also
        // receives the floor renderer, a petal particle system and its own skybox material.
        GameObject effectObject = Build.Object("DojoMapEffect");
        DojoMapEffect effect = effectObject.AddComponent<DojoMapEffect>();
        Rig.Set(effect, "possibleColors", Palette());
        Rig.Set(effect, "directionalLight", light.GetComponent<Light>());
        Rig.Set(effect, "dojoFloor", floorRenderer);
        Rig.Set(effect, "particles", new[] { Rig.Particle(effectObject, "Petals") });
        Rig.Set(effect, "skybox", new Material(Shader.Find("Skybox/Procedural")) { name = "Dojo_Skybox" });
    }

    // The tutorial: GlobalTutorialHandler runs the movement checklist, then the combat one.
    static void Tutorial(GameObject light)
    {
        // The tutorial UI goes on its own canvas, separate from the match canvas built by Map.
        Transform canvas = Build.Canvas("TutorialCanvas").transform;
        GameObject controls = Build.Object("TutorialControls");
        // The controls object is deactivated before its components are added. Unity then holds
        // back their Awake until the object is activated.
        controls.SetActive(false);
        ControlSettingsKeyboard keyboard = controls.AddComponent<ControlSettingsKeyboard>();
        keyboard.options = new OptionsTriggerKeyboard[0];
        ControlSettingsGamepad gamepad = controls.AddComponent<ControlSettingsGamepad>();
        ControlListener listener = Build.Object("ControlListener").AddComponent<ControlListener>();
        MixedMediaGamepadDictionary sprites = ScriptableObject.CreateInstance<MixedMediaGamepadDictionary>();

        // Each call adds a new child to controls, named "Key" + action + range, for example
        // "KeyMoveZPositive". It resolves the action name to its id through ReInput.mapping. The
        // movement and combat UIs call it with the same pairs, so such names occur twice.
        Func<string, AxisRange, OptionsTriggerKeyboard> key = (action, range) =>
        {
            OptionsTriggerKeyboard trigger = Rig.Child(controls, "Key" + action + range).AddComponent<OptionsTriggerKeyboard>();
            trigger.controlSettings = keyboard;
            trigger.actionId = ReInput.mapping.GetAction(action).id;
            trigger.axisRange = range;
            return trigger;
        };
        // Gamepad triggers always use the positive range, and their children are named "Pad" +
        // action.
        Func<string, OptionsTriggerGamepad> pad = action =>
        {
            OptionsTriggerGamepad trigger = Rig.Child(controls, "Pad" + action).AddComponent<OptionsTriggerGamepad>();
            trigger.controlSettings = gamepad;
            trigger.actionId = ReInput.mapping.GetAction(action).id;
            trigger.axisRange = AxisRange.Positive;
            return trigger;
        };

        // The keybind, sprite, script and scroller fields are filled by name through Set. Movement
        // and combat both share the same listener and sprite dictionary.
        Tutorial00MovementUI movement = HudPrefabs.Ui(canvas, "Tutorial00MovementUI").gameObject.AddComponent<Tutorial00MovementUI>();
        movement.controlListener = listener;
        Set(movement, "kbmPosZKeybind", key("MoveZ", AxisRange.Positive), "kbmNegZKeybind", key("MoveZ", AxisRange.Negative),
            "kbmPosXKeybind", key("MoveX", AxisRange.Positive), "kbmNegXKeybind", key("MoveX", AxisRange.Negative),
            "kbmBoostKeybind", key("Boost", AxisRange.Positive), "kbmLockKeybind", key("LockOn", AxisRange.Positive),
            "gpdBoostKeybind", pad("Boost"), "gpdLockKeybind", pad("LockOn"), "spriteDictionary", sprites,
            "script", Script("TutorialMovement", "tutorial_Script_Move", "tutorial_Script_Boost", "tutorial_Script_Dodge", "tutorial_Script_Lockon"), "textScroller", Scroller(movement.transform, "MovementText"));
        // In each row, the first name is both the holder object and its field. The second is the
        // field that receives the AnimatedObjective array. The rest are objective fields, named as
        // they stand.
        string[][] lists =
        {
            new[] { "baseMovementList", "baseMoveObjectives", "baseForward", "baseBack", "baseRight", "baseLeft" },
            new[] { "boostedMovementList", "boostMoveObjectives", "boostedForward", "boostedBack", "boostedRight", "boostedLeft", "boostedUp" },
            new[] { "dodgeMovementList", "dodgeObjectives", "dodgeDirectinoal", "dodgeUp" },
            new[] { "lockonMovementList", "lockonObjectives", "lockedOn", "lockedOff" },
        };
        foreach (string[] list in lists) Checklist(movement, list);

        // The combat logic and its UI are separate objects. The logic links to the UI through
        // uiLink and needs two attacks to complete.
        Tutorial01Combat combat = Build.Object("Tutorial01Combat").AddComponent<Tutorial01Combat>();
        Rig.Set(combat, "attacksToComplete", 2);
        Tutorial01CombatUI combatUI = HudPrefabs.Ui(canvas, "Tutorial01CombatUI").gameObject.AddComponent<Tutorial01CombatUI>();
        combat.uiLink = combatUI;
        combatUI.controlListener = listener;
        Set(combatUI, "kbmPosZKeybind", key("MoveZ", AxisRange.Positive), "kbmNegZKeybind", key("MoveZ", AxisRange.Negative),
            "kbmPosXKeybind", key("MoveX", AxisRange.Positive), "kbmNegXKeybind", key("MoveX", AxisRange.Negative),
            "kbmShoulderKeybind", key("UseWeaponShoulder", AxisRange.Positive), "kbmRearKeybind", key("UseWeaponBack", AxisRange.Positive),
            "kbmRightHandKeybind", key("UseWeaponRight", AxisRange.Positive), "kbmLeftHandKeybind", key("UseWeaponLeft", AxisRange.Positive),
            "kbmRightSpecialKeybind", key("UseWeaponRightSpecial", AxisRange.Positive), "kbmLeftSpecialKeybind", key("UseWeaponLeftSpecial", AxisRange.Positive),
            "gpdShoulderKeybind", pad("UseWeaponShoulder"), "gpdRearKeybind", pad("UseWeaponBack"),
            "gpdRightHandKeybind", pad("UseWeaponRight"), "gpdLeftHandKeybind", pad("UseWeaponLeft"),
            "gpdRightSpecialKeybind", pad("UseWeaponRightSpecial"), "gpdLeftSpecialKeybind", pad("UseWeaponLeftSpecial"),
            "spriteDictionary", sprites, "script", Script("TutorialCombat", "tutorial_Script_Melee", "tutorial_Script_Ranged", "tutorial_Script_Aux"), "textScroller", Scroller(combatUI.transform, "CombatText"));
        // The combat checklists all hang under combatUI, in the same field layout as the movement
        // rows.
        Checklist(combatUI, new[] { "meleeList", "meleeObjectives", "hasAtkForward", "hasAtkBack", "hasAtkLeft", "hasAtkRight", "hasAtkNeutral", "hasMeleeSpecial" });
        Checklist(combatUI, new[] { "handRangedList", "handRangedObjectives", "hasShoot", "hasReloaded" });
        Checklist(combatUI, new[] { "auxRangedList", "auxRangedObjectives", "hasAtkShoulder", "hasAtkRear" });

        // The handler receives the movement UI directly. Combat is its only navigator, as a
        // one-element array.
        GlobalTutorialHandler handler = Build.Object("GlobalTutorialHandler").AddComponent<GlobalTutorialHandler>();
        handler.movementUI = movement;
        handler.navigators = new TutorialNavigator[] { combat };
        handler.moveDuration = 0.3f;
        // This replaces the AI variables Map loaded, on the GamePlayers component found on
        // "GameMain".
        GameObject.Find("GameMain").GetComponent<GamePlayers>().aiReference = Resources.Load<AIVariableReference>("Data/AIVariables_Tutorial");
    }

    /// <summary>
    /// Reads pairs as alternating field name and value. For example, ("a", 1, "b", 2) sets a to 1
    /// and b to 2. Names must be strings or the cast throws. An odd count makes pairs[i + 1] throw
    /// IndexOutOfRangeException.
    /// </summary>
    static void Set(object target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2) Rig.Set(target, (string)pairs[i], pairs[i + 1]);
    }

    /// <summary>
    /// Creates one stage per message key, in the order given. The combat script, for example, gets
    /// three stages: melee, ranged, aux. Every stage uses the same scroll delay of 0.5.
    /// </summary>
    static TutorialScript Script(string name, params string[] stages)
    {
        TutorialScript script = ScriptableObject.CreateInstance<TutorialScript>();
        script.name = name;
        script.scrollDelay = 0.5f;
        script.tutorialStages = new TutorialScript.TutorialStage[stages.Length];
        for (int i = 0; i < stages.Length; i++) script.tutorialStages[i] = new TutorialScript.TutorialStage { messageScript = stages[i] };
        return script;
    }

    /// <summary>
    /// The Text goes on the scroller's own object, and textDisplay points at it.
    /// </summary>
    static TextScroller Scroller(Transform parent, string name)
    {
        TextScroller scroller = HudPrefabs.Ui(parent, name).gameObject.AddComponent<TextScroller>();
        scroller.textDisplay = scroller.gameObject.AddComponent<Text>();
        return scroller;
    }

    // A checklist: its holder, its animated objectives, and the objective fields it fills.
    static void Checklist(MonoBehaviour owner, string[] fields)
    {
        // fields[0] names the hidden holder and its field, and fields[1] names the array field.
        // The loop starts at 2, so each remaining name becomes one objective. For example,
        // "handRangedList" gets two objectives, hasShoot and hasReloaded, and a two-element array.
        // With fewer than two entries, fields[1] throws.
        GameObject holder = HudPrefabs.Ui(owner.transform, fields[0], false).gameObject;
        List<AnimatedObjective> animated = new List<AnimatedObjective>();
        for (int i = 2; i < fields.Length; i++)
        {
            RectTransform rt = HudPrefabs.Ui(holder.transform, fields[i]);
            // Each objective object carries a CanvasGroup and an AnimatedObjective beside its
            // ChecklistObjective. The AnimatedObjective array keeps the order of fields.
            rt.gameObject.AddComponent<CanvasGroup>();
            animated.Add(rt.gameObject.AddComponent<AnimatedObjective>());
            ChecklistObjective objective = rt.gameObject.AddComponent<ChecklistObjective>();
            objective.label = Build.Text(fields[i] + "Label", rt);
            objective.progressBar = Build.Image(fields[i] + "Progress", rt);
            objective.checkmark = Build.Image(fields[i] + "Check", rt).gameObject;
            // The checkmark starts hidden; the label and progress bar stay visible.
            objective.checkmark.SetActive(false);
            RectTransform media = HudPrefabs.Ui(rt, fields[i] + "Media");
            media.gameObject.AddComponent<HorizontalLayoutGroup>();
            // The media row lays its spawned items out horizontally. Its prefabs are fetched by
            // the names Register created. Both lists start empty rather than null.
            MixedMediaDisplay display = media.gameObject.AddComponent<MixedMediaDisplay>();
            Set(display, "imagePrefab", EngineHost.GetPrefab("MediaImage"), "flexibleTextPrefab", EngineHost.GetPrefab("MediaText"),
                "spacerObject", EngineHost.GetPrefab("MediaSpacer"), "targetParent", media);
            display.spawnedObjects = new List<GameObject>();
            display.mixedMediaList = new List<MixedMedia>();
            objective.mediaDisplay = display;
            Rig.Set(owner, fields[i], objective);
        }
        // The holder and the array are assigned only after the loop, once every objective has been
        // built.
        Rig.Set(owner, fields[0], holder);
        Rig.Set(owner, fields[1], animated.ToArray());
    }
}
