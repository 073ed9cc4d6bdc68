/*
 * Sets up a player object once, at Start. It caches the sibling player components and initializes
 * the engine. Then, if GameSession has a mech profile for playerNumber, it registers splitscreen
 * players, names the object, and initializes input and loadout and picks the team; horde players
 * use hordeMechPreset and a fixed team lookup. Weapon, movement, camera and health UI follow, and
 * in some game types stats and mech size are scaled from advanced settings. playerNumber,
 * isHordePlayer and hordeMechPreset are read during Start, so they must be set before it runs to
 * have any effect.
 */
using System;
using UnityEngine;

public class PlayerNetwork : MonoBehaviour
{
    [Header("Engine")]
    [SerializeField]
    private PlayerNetworkEngine engine;

    [Header("Misc")]
    public GameObject mechObject;

    public UIGameCanvas playerGameCanvas;
    public Transform spawnPoint;

	/// <summary>
	/// Other players' engines are reached through this property, as in
	/// GetComponent&lt;PlayerNetwork&gt;().Engine.
	/// </summary>
	public PlayerNetworkEngine Engine { get { return engine; } }
    // PROPERTIES
    public bool isHuman { get { return GetComponent<BaseAI>() == null; } }

    // REMOTE PROPERTIES
    [HideInInspector]
    public int playerNumber = 1;

    /// <summary>
    /// InitializePlayer overwrites this from GameSession, so the inspector value only survives if
    /// the profile lookup fails.
    /// </summary>
    public int teamNumber = 1;

    [HideInInspector]
    public bool isHordePlayer;

    [HideInInspector]
    public HordeMechPreset hordeMechPreset;

    // REFERENCES
    private PlayerMovement playerMovement;

    private PlayerCamera playerCamera;

    private PlayerInput playerInput;
    private PlayerLoadout playerLoadout;

    private PlayerHealth playerHealth;

    private PlayerBoost playerBoost;

    private PlayerBodyParts playerBodyParts;

    private PlayerWeapon playerWeapon;

    /// <summary>
    /// Deactivates rather than destroys, so references held elsewhere stay valid; it relies on
    /// playerCamera having been cached by Start.
    /// </summary>
    public void DestroyPlayer()
    {
        playerCamera.gameObject.SetActive(false);
        playerGameCanvas.gameObject.SetActive(false);
        mechObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Caching comes first because InitializeEngine and InitializePlayer both use the cached
    /// components.
    /// </summary>
    private void Start()
    {
        playerMovement = Utility.GetComponent<PlayerMovement>(this.gameObject);
        playerCamera = Utility.GetComponent<PlayerCamera>(this.gameObject);
        playerInput = Utility.GetComponent<PlayerInput>(this.gameObject);
        playerLoadout = Utility.GetComponent<PlayerLoadout>(this.gameObject);
        playerHealth = Utility.GetComponent<PlayerHealth>(this.gameObject);
        playerBoost = Utility.GetComponent<PlayerBoost>(this.gameObject);
        playerBodyParts = Utility.GetComponent<PlayerBodyParts>(this.gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(this.gameObject);

        InitializeEngine();
        InitializePlayer();
    }

    private void InitializeEngine()
    {
        Engine.Initialize();
    }

    private void InitializePlayer()
    {
        // With no profile the method returns here, leaving the name, input, team, loadout, weapon,
        // movement, camera and UI all uninitialized.
        if (GameSession.Instance.GetMechProfile(playerNumber) == null)
        {
            Debug.Log("Could not Initialize PlayerNetwork. Profile " + playerNumber + " does not exist");
            return;
        }

        if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            InitializeMultiplayer();
        }

        // For example, playerNumber 2 gives the name "Player2".
        gameObject.name = "Player" + playerNumber;

        playerInput.Initialize(playerNumber);

        // Need to check here to see if we are the horde player
        if (isHordePlayer)
        {
            // A horde player looks up its team with the fixed id 9000 rather than its own
            // playerNumber, and its loadout comes from the preset instead of a profile.
            teamNumber = GameSession.Instance.GetTeamNumber(9000);
            playerLoadout.Initialize_Horde(hordeMechPreset);
        }
        else
        {
            teamNumber = GameSession.Instance.GetTeamNumber(playerNumber);
            // NOTE: only initialize loadout if they are not horde player
            playerLoadout.Initialize(GameSession.Instance.GetMechProfile(playerNumber));
            // The gesture only comes from the profile for non-horde players; a horde player keeps
            // whatever playerMovement.gesture already holds.
            playerMovement.gesture = GameSession.Instance.GetMechProfile(playerNumber).activeGesture;
        }

        // normal initialization
        playerWeapon.Initialize();
        // Weapon, movement and camera are initialized after the loadout and team are set.
        playerMovement.Initialize();
        playerCamera.Initialize();

        // Only a horde player has its camera switched on explicitly here.
        if (isHordePlayer)
        {
            playerCamera.SetActive(true);
        }

        InitializeUI();

        // Only these game types scale health, boost, ammo and size from the per-player advanced
        // setting.
        if (GameSession.Instance.gameType == GameType.Multi_SingleInstancePVP
            || GameSession.Instance.gameType == GameType.Spectator
            || GameSession.Instance.gameType == GameType.Attract
            || GameSession.Instance.gameType == GameType.CustomGame
            )
        {
            ApplyAdvancedSetting();
        }

        // When the game type above also matched, ApplyAdvancedSetting runs a second time.
        if (CheatSettings.arcade_OneshotEnemies)
        {
            ApplyAdvancedSetting();
        }
    }

    private void InitializeMultiplayer()
    {
        // important stuff to note here - only called for splitscreen multiplayer
        GameMain.Players.RegisterPlayer(this.gameObject, this.playerNumber);
    }

    /// <summary>
    /// Any mpType other than Singleplayer or splitscreen leaves the canvas uninitialized; the
    /// warning display is set up only in splitscreen.
    /// </summary>
    private void InitializeUI()
    {
        if (GameSession.Instance.mpType == MultiplayerType.Singleplayer)
        {
            playerGameCanvas.playerHealthDisplay.Initialize(playerHealth);
        }
        else if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            playerGameCanvas.playerHealthDisplay.Initialize(playerHealth);
            playerGameCanvas.warningDisplay.Initialize(playerNumber);
        }
    }

    private void ApplyAdvancedSetting()
    {
        AdvancedSetting localSetting = GameSession.Instance.GetAdvancedSetting(playerNumber);
        
        playerHealth.ApplyBonus(localSetting.healthMultiplier);
        playerBoost.ApplyBonus(localSetting.boostMultiplier);
        playerWeapon.ApplyAmmoBonus(localSetting.ammoMultiplier);

        // Set mech scale and camera zVal
        mechObject.transform.localScale = Vector3.one * localSetting.scaleMultiplier;
        Vector3 currentPos = playerCamera.playerGameCamera.smoothMouse.transform.localPosition;
        // The camera rig moves back as the mech grows: scale 1.5 gives z = -10 × 0.5 = -5, scale
        // 1.0 gives 0, and scale 0.5 gives +5, which moves it forward.
        currentPos.z = -10.0f * (localSetting.scaleMultiplier - 1.0f);
        playerCamera.playerGameCamera.smoothMouse.transform.localPosition = currentPos;
    }
}
