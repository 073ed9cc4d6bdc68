/*
 * Builds the HUD in code and hands each part to its component's fields. Register creates named
 * prefabs: a warning message, a health divider, two round orbs and the pause popup. The warning
 * and divider are kept in static fields that PlayerCanvas and HealthBar later copy, so Register
 * must run before those. MatchPanels fetches the orb and pause prefabs back by name through
 * EngineHost.GetPrefab. Every piece of UI hangs off Ui, which creates a RectTransform child.
 * Panel, Fader and HealthBar add one more layer on top of it.
 */
using UnityEngine;
using UnityEngine.UI;

// The HUD: each mech's canvas, the match panels of a map, the pause popup and the small UI prefabs they spawn.
public static class HudPrefabs
{
    /// <summary>
    /// Both are null until Register runs. Every canvas built afterwards shares these same two
    /// objects as warningPrefab and dividerPrefab.
    /// </summary>
    static GameObject warning, divider;

    /// <summary>
    /// Creates the prefabs under names that MatchPanels later looks up through EngineHost.GetPrefab
    /// ("RoundOrb", "RoundOrbInverse", "PausePopup"). It also fills the two static fields that
    /// PlayerCanvas and HealthBar read.
    /// </summary>
    public static void Register()
    {
        // The warning prefab is only a RectTransform with one WarningText child. PlayerCanvas
        // gives it to UIGameWarning as its warningPrefab.
        warning = Build.Prefab("WarningMessage", typeof(RectTransform));
        Build.Text("WarningText", warning.transform);

        // Each health bar built by HealthBar receives this Image prefab as its dividerPrefab.
        divider = Build.Prefab("HealthDivider", typeof(RectTransform), typeof(Image));
        // The two orb prefabs differ only in their name. Both get identical components and sprites
        // from Orb.
        Orb("RoundOrb");
        Orb("RoundOrbInverse");

        PausePopup();
    }

    /// <summary>
    /// Builds the prefab with all four components in one call. It then points the BestOfRoundOrb
    /// fields at the Image and Animator on the same object.
    /// </summary>
    static void Orb(string name)
    {
        // GetComponent relies on the prefab carrying every type listed in the call, BestOfRoundOrb
        // included.
        BestOfRoundOrb orb = Build.Prefab(name, typeof(RectTransform), typeof(Image), typeof(Animator), typeof(BestOfRoundOrb)).GetComponent<BestOfRoundOrb>();
        orb.image = orb.GetComponent<Image>();
        orb.shineAnimation = orb.GetComponent<Animator>();
        orb.inactiveSprite = Build.Sprite("Orb_Inactive");
        orb.activeSPrite = Build.Sprite("Orb_Active");
        // A fresh orb shows the inactive sprite; activeSPrite is only stored for later.
        orb.image.sprite = orb.inactiveSprite;
    }

    /// <summary>
    /// Passing false to SetParent keeps local position, rotation and scale instead of the world
    /// ones. The cast on return holds because a GameObject created with RectTransform uses it in
    /// place of a plain Transform. With active set to false the object starts hidden; panels that
    /// appear only on some event use this.
    /// </summary>
    public static RectTransform Ui(Transform parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return (RectTransform)go.transform;
    }

    // The player's own canvas: bars, reticule, warnings, hit counters.
    public static UIGameCanvas PlayerCanvas(Transform parent, PlayerHealth health, Camera camera, Transform player)
    {
        RectTransform root = Ui(parent, "PlayerCanvas");
        // The root is sized to a 1920x1080 reference area. The reticule, hit panel and stats
        // children are positioned inside it.
        root.sizeDelta = new Vector2(1920, 1080);
        // This Canvas is kept so the reticule and hit panel can be given the same parent canvas
        // further down.
        Canvas canvas = root.gameObject.AddComponent<Canvas>();
        root.gameObject.AddComponent<CanvasGroup>();
        UIGameCanvas gameCanvas = root.gameObject.AddComponent<UIGameCanvas>();
        gameCanvas.playerHealth = health;
        gameCanvas.gameCamera = camera;
        // The flicker and shake components sit on the root, so they act on the whole canvas at
        // once.
        gameCanvas.canvasFlicker = root.gameObject.AddComponent<LeanFlicker>();
        gameCanvas.canvasShake = root.gameObject.AddComponent<LeanShake>();

        UIGamePlayerStats stats = Ui(root, "Stats").gameObject.AddComponent<UIGamePlayerStats>();
        stats.displayHealth = Build.Image("HealthFill", stats.transform);
        stats.displayHealthDamaged = Build.Image("HealthDamaged", stats.transform);
        stats.enemyDisplayHealth = Build.Image("EnemyHealthFill", stats.transform);
        stats.enemyDisplayHealthDamaged = Build.Image("EnemyHealthDamaged", stats.transform);
        stats.displayStability = Build.Image("StabilityFill", stats.transform);
        // The boost gauge is its own child carrying a CanvasGroup. BoostFill is nested under it,
        // so fading the gauge also fades the fill.
        stats.boostGauge = Ui(stats.transform, "BoostGauge").gameObject.AddComponent<CanvasGroup>();
        stats.displayBoost = Build.Image("BoostFill", stats.boostGauge.transform);
        // These two names must match the clip names added to losePanelAnimation below. Otherwise
        // the lose animation has no clip to play.
        stats.loseAnimation = "LosePanel";
        stats.loseAnimationSplitscreen = "LosePanelSplit";
        // The lose panel starts inactive and holds only the "DESTROYED" text.
        stats.losePanel = Ui(stats.transform, "LosePanel", false).gameObject;
        Build.Text("LoseText", stats.losePanel.transform, "DESTROYED");
        stats.losePanelAnimation = stats.losePanel.AddComponent<Animation>();
        // Both clips are empty and 2 long. Each is registered under the same name it carries, and
        // that name is what loseAnimation and loseAnimationSplitscreen refer to.
        stats.losePanelAnimation.AddClip(new AnimationClip { name = "LosePanel", length = 2 }, "LosePanel");
        stats.losePanelAnimation.AddClip(new AnimationClip { name = "LosePanelSplit", length = 2 }, "LosePanelSplit");
        // Boost fill colours: cyan by default, red when overloaded, grey when delayed.
        stats.colorBoostDefault = Color.cyan;
        stats.colorBoostOverload = Color.red;
        stats.colorBoostDelayed = Color.gray;
        stats.activeColor = Color.white;

        UIGamePlayerWeapons weapons = Ui(root, "Weapons").gameObject.AddComponent<UIGamePlayerWeapons>();
        weapons.weaponUIRoot = Ui(weapons.transform, "WeaponUIRoot");
        // Only the stats and weapons roots are listed for scaling. The reticule, hit panel and
        // warnings keep their size.
        gameCanvas.elementsToScale = new[] { (RectTransform)stats.transform, (RectTransform)weapons.transform };

        UIGameReticule reticule = Ui(root, "Reticule").gameObject.AddComponent<UIGameReticule>();
        reticule.reticuleRoot = Ui(reticule.transform, "ReticuleRoot");
        reticule.reticuleLock = Build.Image("ReticuleLock", reticule.reticuleRoot).gameObject;
        reticule.reticuleTop = Build.Image("ReticuleTop", reticule.reticuleRoot).gameObject;
        reticule.reticuleLeft = Build.Image("ReticuleLeft", reticule.reticuleRoot).gameObject;
        reticule.reticuleRight = Build.Image("ReticuleRight", reticule.reticuleRoot).gameObject;
        reticule.targetGauge = Ui(reticule.transform, "TargetGauge");
        // The target gauge is 200x40 and holds only the distance text.
        reticule.targetGauge.sizeDelta = new Vector2(200, 40);
        reticule.distanceText = Build.Text("DistanceText", reticule.targetGauge);
        // These three sprite fields are assigned by their names as strings, so the strings must
        // match the field names of UIGameReticule exactly.
        Rig.Set(reticule, "invulReticule", Build.Sprite("Reticule_Invulnerable"));
        Rig.Set(reticule, "blockingReticule", Build.Sprite("Reticule_Blocking"));
        Rig.Set(reticule, "normalReticule", Build.Sprite("Reticule_Normal"));
        // The reticule follows the player's transform and uses the same camera that
        // gameCanvas.gameCamera holds.
        reticule.rootTransform = player;
        reticule.parentCanvas = canvas;
        reticule.parentCamera = camera;

        UIGameHitPanel hitPanel = Ui(root, "HitPanel").gameObject.AddComponent<UIGameHitPanel>();
        hitPanel.panelLeft = Build.Image("HitLeft", hitPanel.transform).gameObject;
        hitPanel.panelRight = Build.Image("HitRight", hitPanel.transform).gameObject;
        hitPanel.panelUp = Build.Image("HitUp", hitPanel.transform).gameObject;
        hitPanel.panelDown = Build.Image("HitDown", hitPanel.transform).gameObject;
        // All four directional hit indicators start hidden.
        foreach (GameObject panel in new[] { hitPanel.panelLeft, hitPanel.panelRight, hitPanel.panelUp, hitPanel.panelDown }) panel.SetActive(false);
        hitPanel.rootCanvas = canvas;

        // Each bar is built by HealthBar, so both use the shared divider prefab and are 400x20.
        gameCanvas.playerHealthDisplay = HealthBar(root, "PlayerHealthBar");
        gameCanvas.enemyHealthDisplay = HealthBar(root, "EnemyHealthBar");

        UIGameWarning warnings = Ui(root, "Warnings").gameObject.AddComponent<UIGameWarning>();
        // If Register has not run, warning is still null here and UIGameWarning gets no prefab.
        warnings.warningPrefab = warning;

        UIGameHitCount hitCount = Ui(root, "HitCount").gameObject.AddComponent<UIGameHitCount>();
        hitCount.panelRoot = Ui(hitCount.transform, "HitCountPanel");
        // Both texts start as composite format patterns. "{0} {1}" has two placeholders and "{0}
        // DMG" has one.
        hitCount.textHit = Build.Text("HitText", hitCount.panelRoot, "{0} {1}");
        hitCount.textDmg = Build.Text("DamageText", hitCount.panelRoot, "{0} DMG");

        UIGameWarningOverlay overlay = Ui(root, "WarningOverlay").gameObject.AddComponent<UIGameWarningOverlay>();
        overlay.ringInMessage = "RETURN TO THE ARENA";
        overlay.ringOutMessage = "RING OUT";
        overlay.hazardMessage = "HAZARD";
        // The overlay's root starts hidden. The three messages share the single big text under it.
        overlay.root = Ui(overlay.transform, "WarningOverlayRoot", false).gameObject;
        overlay.textBigMessage = Build.Text("WarningOverlayText", overlay.root.transform);

        // Each wave message has its own hidden holder with a text inside. waveClearMesage is the
        // field's name as it stands.
        UIGameHordeWaveOverlay horde = Ui(root, "HordeWaveOverlay").gameObject.AddComponent<UIGameHordeWaveOverlay>();
        horde.mookWaveMessage = "INCOMING";
        horde.bossWaveMessage = "BOSS INCOMING";
        horde.waveClearedMessage = "WAVE CLEAR";
        horde.incomingMessage = Ui(horde.transform, "IncomingMessage", false).gameObject;
        horde.incomingText = Build.Text("IncomingText", horde.incomingMessage.transform);
        horde.bossIncomingMessage = Ui(horde.transform, "BossIncomingMessage", false).gameObject;
        horde.bossIncomingText = Build.Text("BossIncomingText", horde.bossIncomingMessage.transform);
        horde.waveClearMesage = Ui(horde.transform, "WaveClearMessage", false).gameObject;
        horde.waveClearText = Build.Text("WaveClearText", horde.waveClearMesage.transform);

        // Only these five displays are linked from gameCanvas. The two health bars were linked
        // above. The hit count, warning overlay and horde overlay are reachable only as children
        // of root.
        gameCanvas.statsDisplay = stats;
        gameCanvas.weaponsDisplay = weapons;
        gameCanvas.reticuleDisplay = reticule;
        gameCanvas.hitPanelDisplay = hitPanel;
        gameCanvas.warningDisplay = warnings;
        return gameCanvas;
    }

    /// <summary>
    /// Builds a bar whose root is its own RectTransform, 400 wide and 20 high. It reads divider,
    /// which Register fills.
    /// </summary>
    static UIGameHealthBar HealthBar(Transform parent, string name)
    {
        UIGameHealthBar bar = Ui(parent, name).gameObject.AddComponent<UIGameHealthBar>();
        bar.root = (RectTransform)bar.transform;
        bar.root.sizeDelta = new Vector2(400, 20);
        bar.dividerPrefab = divider;
        return bar;
    }

    // The match panels of a map's GameInterface, the overview fade and the spectator panel.
    public static void MatchPanels(GameInterface gameInterface, GameSpectator spectator)
    {
        // The canvas is created fresh on each call. rootCanvas is assigned first because
        // MapScenes.Map reads gameInterface.rootCanvas.transform right after this method returns.
        Canvas canvas = Build.Canvas("GameCanvas");
        Transform root = canvas.transform;
        gameInterface.rootCanvas = canvas.gameObject;

        // The countdown panel's Animator has a controller whose only clip is "Countdown", 3 long.
        // AnimationEvents is bound to that state and fires PlayReadyVO at 0.05 and PlayGoVO at
        // 0.8. ReadyGoEvents sits on the same object.
        GameObject countdown = Ui(root, "CountdownPanel").gameObject;
        Build.Text("CountdownText", countdown.transform, "READY");
        countdown.AddComponent<ReadyGoEvents>();
        Animator countdownAnimator = countdown.AddComponent<Animator>();
        countdownAnimator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Countdown", length = 3 } } };
        AnimationEvents countdownEvents = countdown.AddComponent<AnimationEvents>();
        countdownEvents.animator = countdownAnimator;
        countdownEvents.defaultState = "Countdown";
        countdownEvents.Add("Countdown", 0.05f, "PlayReadyVO");
        countdownEvents.Add("Countdown", 0.8f, "PlayGoVO");
        gameInterface.countdownPanel = countdown;

        // The timer panel is left empty here. MapScenes.Map adds the time text and infinity image
        // to it.
        gameInterface.timerPanel = Ui(root, "TimerPanel").gameObject;
        // Each of these is built by Panel: an active child holding one text child with the given
        // caption.
        gameInterface.timeUpPanel = Panel(root, "TimeUpPanel", "TIME UP");
        gameInterface.matchPanel = Panel(root, "MatchPanel", "MATCH");
        gameInterface.roundFinishedPanel = Panel(root, "RoundFinishedPanel", "ROUND");
        gameInterface.overtimePanel = Panel(root, "OvertimePanel", "OVERTIME");
        gameInterface.playerWinnerPanel = Panel(root, "PlayerWinnerPanel", "VICTORY");
        gameInterface.playerDownedPanel = Panel(root, "PlayerDownedPanel", "DESTRUCTION");

        // Only uiHolder starts hidden, and the four counters live inside it. The two position
        // markers are siblings of uiHolder, so hiding it leaves them in place.
        UIGameHordeStatusTracker horde = Ui(root, "HordeWaveCounter").gameObject.AddComponent<UIGameHordeStatusTracker>();
        horde.uiHolder = Ui(horde.transform, "HordeStatus", false).gameObject;
        horde.twoPlayerPosition = Ui(horde.transform, "TwoPlayerPosition");
        horde.threePlayerPosition = Ui(horde.transform, "ThreePlayerPosition");
        horde.progressCounter = Build.Text("HordeProgress", horde.uiHolder.transform);
        horde.killCounter = Build.Text("HordeKills", horde.uiHolder.transform);
        horde.waveCounter = Build.Text("HordeWave", horde.uiHolder.transform);
        horde.scoreCounter = Build.Text("HordeScore", horde.uiHolder.transform);
        gameInterface.hordeWaveCounter = horde.gameObject;

        // This is built like the horde tracker but without position markers. Its kill, score and
        // target texts sit inside a hidden uiHolder.
        UIGameSurvivalStatusTracker survival = Ui(root, "SurvivalWaveCounter").gameObject.AddComponent<UIGameSurvivalStatusTracker>();
        survival.uiHolder = Ui(survival.transform, "SurvivalStatus", false).gameObject;
        survival.killCounter = Build.Text("SurvivalKills", survival.uiHolder.transform);
        survival.scoreCounter = Build.Text("SurvivalScore", survival.uiHolder.transform);
        survival.targetNameDisplay = Build.Text("SurvivalTarget", survival.uiHolder.transform);
        gameInterface.survivalWaveCounter = survival.gameObject;

        // The best-of holder starts hidden. The two orb holders and both player names are inside
        // it, so they show together when it is activated.
        gameInterface.bestOfHolder = Ui(root, "BestOfHolder", false).gameObject;
        gameInterface.player1OrbHolder = Ui(gameInterface.bestOfHolder.transform, "Player1Orbs");
        gameInterface.player2OrbHolder = Ui(gameInterface.bestOfHolder.transform, "Player2Orbs");
        gameInterface.player1_name = Build.Text("Player1Name", gameInterface.bestOfHolder.transform);
        gameInterface.player2_name = Build.Text("Player2Name", gameInterface.bestOfHolder.transform);
        // These names match the prefabs Register created, so MatchPanels needs HudPrefabs.Register
        // to have run first.
        gameInterface.roundOrbPrefab = EngineHost.GetPrefab("RoundOrb");
        gameInterface.roundOrbInversePrefab = EngineHost.GetPrefab("RoundOrbInverse");
        gameInterface.bestOfFader = Fader(root, "BestOfFader", CanvasGroupFX.FadeMode.Alpha);
        gameInterface.pausePrefab = EngineHost.GetPrefab("PausePopup");
        // The options popup is stored on the UIPausePopup of the fetched pause prefab itself, not
        // on an instance of it.
        gameInterface.pausePrefab.GetComponent<UIPausePopup>().prefabOptions = EngineHost.GetPrefab("OptionsPopup");

        // The spectator panel starts hidden and holds a fixed "SPECTATING" text.
        spectator.spectatorPanel = Ui(root, "SpectatorPanel", false).gameObject;
        Build.Text("SpectatorText", spectator.spectatorPanel.transform, "SPECTATING");
    }

    /// <summary>
    /// Adds a CanvasGroup and a CanvasGroupFX to a new child. It sets three of the CanvasGroupFX
    /// fields by name: cg is that CanvasGroup, images is an empty array, and timeInterval is 0.5.
    /// The caller chooses only the fade mode. Both the best-of fader and the overview skip message
    /// use this.
    /// </summary>
    public static CanvasGroupFX Fader(Transform parent, string name, CanvasGroupFX.FadeMode mode)
    {
        RectTransform rt = Ui(parent, name);
        CanvasGroup group = rt.gameObject.AddComponent<CanvasGroup>();
        CanvasGroupFX fx = rt.gameObject.AddComponent<CanvasGroupFX>();
        Rig.Set(fx, "cg", group);
        Rig.Set(fx, "images", new RectTransform[0]);
        Rig.Set(fx, "timeInterval", 0.5f);
        fx.fadeMode = mode;
        return fx;
    }

    /// <summary>
    /// The text child's name is derived from the panel's name. For example, "TimeUpPanel" gets a
    /// child "TimeUpPanelText" reading "TIME UP". The panel itself starts active.
    /// </summary>
    static GameObject Panel(Transform parent, string name, string text)
    {
        GameObject panel = Ui(parent, name).gameObject;
        Build.Text(name + "Text", panel.transform, text);
        return panel;
    }

    /// <summary>
    /// Creates the "PausePopup" prefab with its own Canvas. It adds UIPausePopup and the
    /// PlayerInputUI it uses, and sets the four quit prompts it can show.
    /// </summary>
    static void PausePopup()
    {
        GameObject root = Build.Prefab("PausePopup", typeof(RectTransform), typeof(Canvas));
        UIPausePopup popup = root.AddComponent<UIPausePopup>();
        popup.playerInput = root.AddComponent<PlayerInputUI>();
        popup.messageQuitToTitle = "QUIT TO TITLE?";
        popup.messageQuitToArcade = "QUIT TO ARCADE?";
        popup.messageQuitToGarage = "QUIT TO GARAGE?";
        popup.messageQuitToLobby = "QUIT TO LOBBY?";

        // Each menu button's onClick is wired straight to a UIPausePopup method. QUIT only opens
        // the confirmation; it does not quit.
        popup.panelMenu = Ui(root.transform, "PauseMenu").gameObject;
        Build.Button("ButtonResume", popup.panelMenu.transform, "RESUME").onClick.AddListener(popup.ResumeGame);
        Build.Button("ButtonRematch", popup.panelMenu.transform, "REMATCH").onClick.AddListener(popup.RematchGame);
        Build.Button("ButtonOptions", popup.panelMenu.transform, "OPTIONS").onClick.AddListener(popup.ShowOptions);
        Build.Button("ButtonQuit", popup.panelMenu.transform, "QUIT").onClick.AddListener(popup.ShowQuitConfirm);

        // The confirmation panel starts hidden. Its text is wrapped in a LocalizedText, and
        // popup.quitConfirmText holds that wrapper rather than the raw Text.
        popup.panelQuitConfirm = Ui(root.transform, "QuitConfirm", false).gameObject;
        Text confirm = Build.Text("QuitConfirmText", popup.panelQuitConfirm.transform);
        popup.quitConfirmText = confirm.gameObject.AddComponent<LocalizedText>();
        popup.quitConfirmText.textComponent = confirm;
        Build.Button("ButtonQuitConfirm", popup.panelQuitConfirm.transform, "YES").onClick.AddListener(popup.QuitGame);
        // NO calls ShowPauseMenu; only YES reaches QuitGame.
        Build.Button("ButtonQuitCancel", popup.panelQuitConfirm.transform, "NO").onClick.AddListener(popup.ShowPauseMenu);

        // The control indicator and the reconnect prompt both start hidden.
        popup.controlIndicator = Ui(root.transform, "ControlIndicator", false).gameObject;
        popup.textControlIndicator = Build.Text("ControlIndicatorText", popup.controlIndicator.transform);
        popup.reconnectPopup = Ui(root.transform, "ReconnectPopup", false).gameObject;
        Build.Text("ReconnectText", popup.reconnectPopup.transform, "RECONNECT YOUR CONTROLLER");
    }
}
