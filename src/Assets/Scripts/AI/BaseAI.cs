/*
 * Drives a computer-controlled player by caching its sibling player components, then each frame
 * easing movement input, rescanning enemy players to choose a lock target, and running countdowns
 * that gate new decisions, attacks, reactions and parries. Initialize has to run first, because
 * Update does nothing until it sets isInitialized. ChooseAction picks a random dodge, a trick, or
 * an attack mode (ranged, melee or flee); the mode sets movement and the watching flags, and
 * AttackDistanceCheck then fires a weapon once the lock target is inside a watched range. The
 * public Reaction methods are a separate entry point for reactive dodges, parries and blocks, and
 * weapon presses reach PlayerWeapon through UseWeapon or UseWeaponTrick, apart from the dodge
 * weapon. Shared flags such as isBusy, isDodging, isParrying and canAttack link these paths and
 * are set and cleared by both coroutines and timers.
 */
using UnityEngine;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using Game;

public class BaseAI : MonoBehaviour
{
    #region Unserialized Variables
    public AIVariableReference variableReference;
    /// <summary>
    /// Chosen from variableReference for the current computer level in InitializeAIType; its
    /// forceDormant flag is checked at the top of Update and of most actions, and
    /// boostsDuringMovement decides whether movement also boosts.
    /// </summary>
    public AIVariableReference.AIType activeAIType;
    public GameObject dangerColliderPrefab;

    private PlayerWeapon playerWeapon;
    private PlayerMovement playerMovement;
    private PlayerPoise playerPoise;
    private PlayerHealth playerHealth;
    private PlayerAnimation playerAnimation;
    private PlayerBoost playerBoost;
    private PlayerPhysics playerPhysics;
    private PlayerInput playerInput;
    private PlayerNetwork playerNetwork;
    private SmoothMouseLook smoothMouseLook;
    #endregion

    #region Editor Variables
    //AI Editor Values
    [Header("Editor Values")]
    [SerializeField]
    private float delayBeforeActions = 0.25f;
    /// <summary>
    /// Probability, 0 to 1, that ChooseAction goes ranged when both ranged and melee weapons are
    /// free. InitializeAIType sets it from the AI type, but ChooseAction replaces it on every
    /// decision with CalculateAction's 0, 0.5 or 1, so the configured value only lasts until the
    /// first decision.
    /// </summary>
    [SerializeField]
    private float rangedChance = 0.25f;
    [SerializeField]
    private float trickChance = 0.25f;
    /// <summary>
    /// Per-decision chance of a RandomDodge in ChooseAction; it is quartered while the player can't
    /// take damage, is guard framing or has hyper armor, so 0.01 becomes 0.0025.
    /// </summary>
    [SerializeField]
    private float randomDodgeChance = 0.01f;
    /// <summary>
    /// Pass threshold for the Reaction methods: each returns early when Random.value is above it,
    /// so 0.25 lets about one reaction in four through.
    /// </summary>
    [SerializeField]
    private float reactionChance = 0.25f;
    /// <summary>
    /// Chance that a weapon use flubs: the attack presses a random entry of the full pool without
    /// availability or ammo checks, a held weapon is released after a random 1 to 3 seconds, and
    /// AttackDistanceCheck attacks even a target that can't take damage.
    /// </summary>
    [SerializeField]
    private float flubChance = 0.25f;
    /// <summary>
    /// Melee and bash attacks fire only at or inside this distance; together with the ranged and
    /// missile distances it also defines targetInReach.
    /// </summary>
    [SerializeField]
    private float preferredMeleeDistance = 30.0f;
    /// <summary>
    /// Read only by targetInReach in this class; ranged attacks in AttackDistanceCheck are gated by
    /// preferredMissileDistance instead.
    /// </summary>
    [SerializeField]
    private float perferredRangedDistance = 75.0f;
    /// <summary>
    /// Range at or inside which AttackDistanceCheck fires a ranged weapon; with the defaults it is
    /// the largest of the three, so it also decides targetInReach.
    /// </summary>
    [SerializeField]
    private float preferredMissileDistance = 120.0f;
    /// <summary>
    /// Radius of the trigger sphere built in InitializeDangerCollider; that runs before
    /// InitializeAIType and the AI type doesn't set this field, so the serialized value is the one
    /// used.
    /// </summary>
    [SerializeField]
    private float dangerColliderRadius = 30.0f;
    /// <summary>
    /// Cooldown after an attack: CountAttackTimer restores canAttack once attackTimer, reloaded to
    /// this value, has run down.
    /// </summary>
    [SerializeField]
    private float attackTime = 1.0f;
    /// <summary>
    /// Cooldown CountReactTimer uses to restore canReact.
    /// </summary>
    [SerializeField]
    private float reactTime = 1.0f;
    /// <summary>
    /// Cooldown CountParryTimer uses to restore canParry after AbortParry clears it.
    /// </summary>
    [SerializeField]
    private float parryTime = 1.0f;
    /// <summary>
    /// Base interval between ThreatCheck scans; it is doubled while a lock target exists, so 1.5
    /// becomes 3 seconds.
    /// </summary>
    [SerializeField]
    private float threatTime = 1.5f;

    /// <summary>
    /// Enemy players this AI can target, built in InitializeThreats; ThreatCheck rescores each
    /// entry on every scan and removes those no longer alive.
    /// </summary>
    [SerializeField]
    public List<Threat> threats = new List<Threat>();
    /// <summary>
    /// Names of the current threats for inspection, filled by RebuildThreatDebug.
    /// </summary>
    [SerializeField]
    public List<string> threatsDebug = new List<string>();

    //AI Guidelines
    [Header("Weapon tendency")]
    [SerializeField]
    private bool watchingMeleeDistance = false;
    /// <summary>
    /// ResetState clears all three watching flags, and every attack mode except flee sets all of
    /// them; AttackDistanceCheck reads the melee and missile flags to decide which ranges may
    /// trigger an attack.
    /// </summary>
    [SerializeField]
    private bool watchingRangedDistance = false;
    [SerializeField]
    private bool watchingMissileDistance = false;

    //AI Runtime
    [Header("Misc")]
    [SerializeField]
    private float distanceToTarget;
    /// <summary>
    /// Countdown to the next ChooseAction; CountInternalTimer refills it with delayBeforeActions,
    /// attack modes then raise it to five times that, and reactions set it to one delay.
    /// </summary>
    [SerializeField]
    private float internalTimer = 0.0f;
    [SerializeField]
    private bool isLockedOn = false;
    /// <summary>
    /// Set while a parry stance or held weapon is in progress; it freezes the decision countdown,
    /// makes ChooseAction return, and blocks the melee, ranged, block, trick and bash uses.
    /// IsDodging clears it at the start of any dodge.
    /// </summary>
    [SerializeField]
    private bool isBusy = false;
    /// <summary>
    /// True for 0.25 seconds after a dodge or jump starts, which blocks overlapping dodges and
    /// jumps.
    /// </summary>
    [SerializeField]
    private bool isDodging = false;
    [SerializeField]
    public bool isParrying = false;
    [SerializeField]
    private float attackTimer = 0.0f;
    /// <summary>
    /// Gate for AttackDistanceCheck; cleared after a melee, bash or ranged attack and restored by
    /// CountAttackTimer. Readying a parry leaves it set.
    /// </summary>
    [SerializeField]
    private bool canAttack;
    [SerializeField]
    private float reactTimer = 0.0f;
    [SerializeField]
    public bool canReact;
    [SerializeField]
    public bool isInDanger;
    [SerializeField]
    private float parryTimer = 0.0f;
    /// <summary>
    /// Cleared by AbortParry and restored by CountParryTimer; AttackDistanceCheck only readies a
    /// parry while it is true.
    /// </summary>
    [SerializeField]
    public bool canParry;

    /// <summary>
    /// Set last in Initialize; until then Update returns before touching any cached component.
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// Eased movement input that the offensive, strafing and seek movements pass to ForceMove;
    /// Update moves it toward the target values each frame.
    /// </summary>
    private float currentMoveX;
    private float currentMoveZ;
    /// <summary>
    /// Goals set by the movement methods; Update lerps the current values toward them with factor
    /// 10 × deltaTime, so at 60 frames per second about a sixth of the gap closes each frame.
    /// </summary>
    private float targetMoveX;
    private float targetMoveZ;

    /// <summary>
    /// Countdown to the next ThreatCheck; starting at 0 makes the first scan run on the first
    /// initialized frame.
    /// </summary>
    [SerializeField]
    private float threatTimer = 0.0f;
    #endregion

    #region Helper Properties
    /// <summary>
    /// True when the target is inside any of the three preferred distances, which reduces to being
    /// under the largest; with defaults 30, 75 and 120, a distance of 100 counts as in reach
    /// because it is under 120.
    /// </summary>
    bool targetInReach
    {
        get
        {
            if (distanceToTarget < preferredMeleeDistance || distanceToTarget < perferredRangedDistance || distanceToTarget < preferredMissileDistance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    //Other Components/Variables
    private AIDangerCollider dangerCollider;
    #endregion

    #region Other Objects
    /// <summary>
    /// Scored candidate target. value starts at negative infinity so the placeholder in ThreatCheck
    /// loses to any scored entry; distance and direction are refreshed on each scan.
    /// </summary>
    [System.Serializable]
    public class Threat
    {
        public GameObject go;
        public float value;
        public float distance;
        public float direction;

        public Threat(GameObject obj)
        {
            go = obj;
            value = float.NegativeInfinity;
        }
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Must run once before the AI acts: it caches the sibling player components, enables the
    /// camera's smooth mouse look that Seek turns with, and hides the child named PlayerInterface,
    /// then builds the danger trigger, applies the AI type and fills the threat list in that order.
    /// </summary>
    public void Initialize(AIVariableReference variableReference)
    {
        this.variableReference = variableReference;
        this.playerWeapon = GetComponent<PlayerWeapon>();
        this.playerMovement = GetComponent<PlayerMovement>();
        this.playerPoise = GetComponent<PlayerPoise>();
        this.playerHealth = GetComponent<PlayerHealth>();
        this.playerAnimation = GetComponent<PlayerAnimation>();
        this.playerBoost = GetComponent<PlayerBoost>();
        this.playerPhysics = GetComponent<PlayerPhysics>();
        this.playerInput = GetComponent<PlayerInput>();
        this.playerNetwork = GetComponent<PlayerNetwork>();
        this.smoothMouseLook = GetComponent<PlayerCamera>().playerGameCamera.smoothMouse;
        this.smoothMouseLook.enabled = true;
        this.transform.Find("PlayerInterface").gameObject.SetActive(false);

        //Initialize danger collider first
        InitializeDangerCollider();
        //Initialize AI Type first
        InitializeAIType();
        //Then Initialize Threats
        InitializeThreats();

        // Set only after every step above, so Update never runs against half-set references.
        isInitialized = true;
    }
    /// <summary>
    /// Builds a child object that moves with the player, holding a kinematic, gravity-free
    /// Rigidbody so Unity reports trigger contacts without physics moving it, and a trigger sphere
    /// of dangerColliderRadius. The AIDangerCollider added to it receives this AI and the player
    /// object as back-references.
    /// </summary>
    void InitializeDangerCollider()
    {
        GameObject dangerObject = new GameObject("DangerCollider");
        dangerObject.transform.SetParent(gameObject.transform, false);
        Rigidbody rb = dangerObject.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        SphereCollider sphereCol = dangerObject.AddComponent<SphereCollider>();
        sphereCol.isTrigger = true;
        sphereCol.radius = dangerColliderRadius;
        AIDangerCollider dangerCollider = dangerObject.AddComponent<AIDangerCollider>();
        dangerCollider.baseAI = this;
        dangerCollider.playerObject = this.gameObject;
    }
    /// <summary>
    /// Looks up the computer level for this player's number in the game session and copies the
    /// matching AI type's tuning into the local fields. Without a PlayerNetwork the serialized
    /// defaults stay, and activeAIType keeps whatever was assigned in the editor.
    /// </summary>
    void InitializeAIType()
    {
        PlayerNetwork net = GetComponent<PlayerNetwork>();
        if (net != null)
        {
            ComputerLevel level = GameSession.Instance.GetComputerLevel(net.playerNumber);
            this.activeAIType = variableReference.GetActiveAIType(level);
            //Apply values from the Active AI Type:
            delayBeforeActions = activeAIType.delayBeforeActions;
            rangedChance = activeAIType.rangedChance;
            trickChance = activeAIType.trickChance;
            randomDodgeChance = activeAIType.randomDodgeChance;
            reactionChance = activeAIType.reactionChance;
            flubChance = activeAIType.flubChance;
            attackTime = activeAIType.attackTime;
            reactTime = activeAIType.reactTime;
            parryTime = activeAIType.parryTime;
            preferredMeleeDistance = activeAIType.preferredMeleeDistance;
            preferredMissileDistance = activeAIType.preferredMissileDistance;
            perferredRangedDistance = activeAIType.perferredRangedDistance;
        }
    }
    /// <summary>
    /// Adds one Threat per player whose player number and team both differ from this one's and
    /// whose object is active in the hierarchy, so this player, teammates and inactive players are
    /// left out. It relies on playerNetwork having been cached earlier in Initialize.
    /// </summary>
    void InitializeThreats()
    {
        threats.Clear();
        List<LocalPlayer> allPlayers = GameMain.Players.GetAllPlayers();
        for (int i = 0; i < allPlayers.Count; i++)
        {
            //If there's players that are not on the same team, let's populate our threats list...
            PlayerNetwork net = allPlayers[i].GetComponent<PlayerNetwork>();
            if (net.playerNumber != playerNetwork.playerNumber
                && net.teamNumber != playerNetwork.teamNumber
                && net.gameObject.activeInHierarchy)
            {
                threats.Add(new Threat(allPlayers[i].gameObject));
            }
        }
    }
    #endregion

    #region AI Decision
    /// <summary>
    /// Compares weapon pool counts to return a ranged bias: 0 means melee, 1 ranged, 0.5 either.
    /// meleeLevel and rangedLevel weigh melee against ranged inside this player and inside the
    /// target, and melee_rangedLevel and ranged_meleeLevel compare each kind between the two. For
    /// example, 4 melee-side weapons against 1 ranged gives meleeLevel -1; if the target has 2
    /// melee-side weapons, melee_rangedLevel is 1 and the result is 0, so ChooseAction picks melee
    /// whenever both kinds are free.
    /// </summary>
    float CalculateAction()
    {
        PlayerWeapon threatPlayerWeapon = playerMovement.GetLockTarget().GetComponent<PlayerWeapon>();

        // Melee, bash, block and parry pools all count toward the melee side, and only the ranged
        // pool counts as ranged; pool sizes are used, not how many weapons are currently free.
        float supportingMeleeWeapons = (playerWeapon.meleeWeaponPool.Count + playerWeapon.bashWeaponPool.Count + playerWeapon.blockWeaponPool.Count + playerWeapon.parryWeaponPool.Count);
        float supportingRangedWeapons = (playerWeapon.rangedWeaponPool.Count);

        float threatingMeleeWeapons = (threatPlayerWeapon.meleeWeaponPool.Count + threatPlayerWeapon.bashWeaponPool.Count + threatPlayerWeapon.blockWeaponPool.Count + threatPlayerWeapon.parryWeaponPool.Count);
        float threatingRangedWeapons = (threatPlayerWeapon.rangedWeaponPool.Count);

        int meleeLevel = 0; //-1 is disadvantaged, 0 is equal, 1 is advantaged.
        int rangedLevel = 0; //-1 is disadvantaged, 0 is equal, 1 is advantaged.
        int melee_rangedLevel = 0; //-1 is disadvantaged, 0 is equal, 1 is advantaged.
        int ranged_meleeLevel = 0;//-1 is disadvantaged, 0 is equal, 1 is advantaged.

        //Advantage/Disadvantage Melee/Ranged
        if (supportingMeleeWeapons > supportingRangedWeapons)
        {
            meleeLevel = -1;
        }
        else if (supportingMeleeWeapons < supportingRangedWeapons)
        {
            meleeLevel = 1;
        }

        if (threatingMeleeWeapons > threatingRangedWeapons)
        {
            rangedLevel = -1;
        }
        else if (threatingMeleeWeapons < threatingRangedWeapons)
        {
            rangedLevel = 1;
        }

        //Advantage/Disadvantage Melee/Ranged
        if (supportingMeleeWeapons > threatingMeleeWeapons)
        {
            melee_rangedLevel = 1;
        }
        else if (supportingMeleeWeapons < threatingMeleeWeapons)
        {
            melee_rangedLevel = -1;
        }
        if (supportingRangedWeapons > threatingRangedWeapons)
        {
            ranged_meleeLevel = 1;
        }
        else if (supportingRangedWeapons < threatingRangedWeapons)
        {
            ranged_meleeLevel = -1;
        }

        // Each branch treats a cross-player level of 0 the same as 1, so an even count counts as
        // not being behind.
        if (meleeLevel == -1)
        {
            if (melee_rangedLevel == 0 || melee_rangedLevel == 1)
            {
                //Melee advantaged in Melee.
                Debug.Log(this.gameObject.name + " MELEE PLAYER SUPERIOR IN MELEE! GOING MELEE!");
                return 0;
            }
            else if (ranged_meleeLevel == 0 || ranged_meleeLevel == 1)
            {
                //Melee Disadvantaged in Melee, but advantaged in Ranged.
                Debug.Log(this.gameObject.name + " MELEE PLAYER INFERIOR IN MELEE BUT SUPERIOR IN RANGED! GOING RANGED!");
                return 1;
            }
            else
            {
                Debug.Log(this.gameObject.name + " MELEE PLAYER IS DISADVANTAGED! WHATEVER WORKS!");
                return 0;
            }
        }
        else if (meleeLevel == 1)
        {
            if (ranged_meleeLevel == 0 || ranged_meleeLevel == 1)
            {
                //Ranged advantaged in Ranged.
                Debug.Log(this.gameObject.name + " RANGED PLAYER SUPERIOR IN RANGED! GOING RANGED!");
                return 1;
            }
            else if (melee_rangedLevel == 0 || melee_rangedLevel == 1)
            {
                //Ranged disadvantaged in Ranged, but advantaged in melee.
                Debug.Log(this.gameObject.name + " RANGED PLAYER INFERIOR IN RANGED BUT SUPERIOR IN MELEE! GOING MELEE!");
                return 0;
            }
            else
            {
                Debug.Log(this.gameObject.name + " RANGED PLAYER IS DISADVANTAGED! WHATEVER WORKS");
                return 1;
            }
        }
        else
        {
            // Even own split: 0.5 when neither kind is behind the target, 0 when only ranged is
            // behind, 1 when only melee is behind, and 0.5 when both are behind.
            if (melee_rangedLevel == 0 || melee_rangedLevel == 1)
            {
                if (ranged_meleeLevel == 0 || ranged_meleeLevel == 1)
                {
                    Debug.Log(this.gameObject.name + " BALANCED PLAYER IS TECHNICALLY SUPERIOR");
                    return 0.5f;
                }
            }
            if (melee_rangedLevel == 0 || melee_rangedLevel == 1)
            {
                //Score not advantage proof but is advantage if unbalance factors in
                if (ranged_meleeLevel == -1)
                {
                    //Ranged disadvantaged in Ranged, but advantaged in melee.
                    Debug.Log(this.gameObject.name + " BALANCED PLAYER INFERIOR IN RANGED BUT SUPERIOR IN MELEE! GOING MELEE!");
                    return 0;
                }
            }
            if (ranged_meleeLevel == 0 || ranged_meleeLevel == 1)
            {
                //Score not advantage proof but is advantage if unbalance factors in
                if (melee_rangedLevel == -1)
                {
                    //Melee Disadvantaged in Melee, but advantaged in Ranged.
                    Debug.Log(this.gameObject.name + " BALANCED PLAYER INFERIOR IN MELEE BUT SUPERIOR IN RANGED! GOING RANGED!");
                    return 1;
                }
            }
            Debug.Log(this.gameObject.name + " BALANCED PLAYER IS DISADVANTAGED! WHATEVER WORKS!");
            return 0.5f;
        }
    }

    /// <summary>
    /// Determines Melee, Ranged, Dodge, Block, Parry, Switch Action
    /// </summary>
    void ChooseAction()
    {
        // Called by CountInternalTimer when its countdown ends. The order is dormancy and busy
        // checks, a possible random dodge, clearing the watching flags, then a lock-target check
        // before anything reads the target's position. A trick roll comes first; otherwise a
        // target in reach gets an attack mode chosen from the free weapons, and one out of reach
        // is approached with SetOffensiveMovement.
        if (activeAIType.forceDormant)
        {
            return;
        }
        if (isBusy)
        {
            return;
        }

        //Let's do a guaranteed dodge first.
        if (!playerBoost.Overloaded && playerBoost.CurrentPercent >= 0.5f)
        {
            // Random dodges need the boost meter not overloaded and at least half full; while the
            // player can't take damage, is guard framing or has hyper armor, the chance is a
            // quarter of randomDodgeChance.
            if (!playerHealth.CanTakeDamage || playerHealth.isGuardFraming || playerPoise.isHyperArmorActive)
            {
                if (UnityEngine.Random.value < (randomDodgeChance * 0.25f))
                {
                    // RandomDodge rejects a meter at exactly 0.5 while the check above accepts it,
                    // yet this method still returns, so that decision ends without any action.
                    RandomDodge();
                    return;
                }
            }
            else
            {
                if (UnityEngine.Random.value < randomDodgeChance)
                {
                    RandomDodge();
                    return;
                }
            }
        }
        //Let's reset egal settings first.
        ResetState();
        // Nothing below runs without a lock target, since the distance and CalculateAction both
        // read it; the watching flags were already cleared above.
        if (playerMovement.GetLockTarget() == null) { return; }

        distanceToTarget = Vector3.Distance(playerMovement.GetLockTarget().position, transform.position);

        // rangedChance is replaced by the matchup result on every decision, so the AI type's value
        // is only a starting point.
        rangedChance = CalculateAction();
        //First, if our opponent is within distance, let's do a trick because why not.
        if (playerWeapon.AI_TrickWeaponsAvailable().Count > 0 && playerAnimation.canBlendAnimations && UnityEngine.Random.value < trickChance)
        {
            // The trick roll needs free trick weapons and blendable animations, and it skips the
            // reach check entirely.
            UseTrickWeapon();
            return;
        }
        //Alright, so we're choosing what we're doing.
        else if (targetInReach)
        {
            //Now, can I do a ranged attack, and do I have ranged weapons?
            if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0 && playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
            {
                // With both kinds free, a rangedChance of 0.5 is a coin toss, 0 always means melee
                // and 1 almost always means ranged.
                if (UnityEngine.Random.value < rangedChance)
                {
                    SetAttackMode_Ranged();
                }
                else
                {
                    SetAttackMode_Melee();
                }
            }
            else if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Ranged();
            }
            else if (playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Melee();
            }
            else if (playerWeapon.AI_BashWeaponsAvailable().Count > 0)
            {
                // With only bash weapons free, melee mode is still used, and AttackDistanceCheck
                // then takes its bash branch.
                SetAttackMode_Melee();
            }
            else
            {
                Debug.Log("No weapons at all? FLEE!");
                SetAttackMode_Flee();
            }
        }
        else
        {
            // Out of all three ranges, the AI only closes in; the watching flags stay cleared, so
            // no attack fires until a later decision sets a mode.
            SetOffensiveMovement();
        }
    }

    /// <summary>
    /// Resets AI State
    /// </summary>
    void ResetState()
    {
        // Cleared flags stop AttackDistanceCheck from firing until an attack mode sets them again.
        watchingMeleeDistance = false;
        watchingMissileDistance = false;
        watchingRangedDistance = false;
    }
    #endregion

    #region AI Actions

    #region Random Actions:
    /// <summary>
    /// AI: Random Dodge
    /// </summary>
    void RandomDodge()
    {
        // Refuses while parried, already dodging, overloaded, or with the boost meter at or below
        // half. One time in four it jumps straight up instead of taking a random horizontal
        // direction, and the vector is converted with InverseTransformDirection before
        // ForceQuickboost.
        if(activeAIType.forceDormant) { return; }

        if (playerMovement.isParried) { return; }
        if (isDodging) { return; }
        if (playerBoost.Overloaded) { return; }
        if (playerBoost.CurrentPercent <= 0.5f) { return; }

        // A started coroutine runs up to its first yield at once, so isDodging is set and isBusy
        // cleared before the quickboost is forced.
        StartCoroutine(IsDodging());
        float moveX = UnityEngine.Random.Range(-1.0f, 1.0f);
        float moveZ = UnityEngine.Random.Range(-1.0f, 1.0f);
        float moveY = 0.0f;
        if (UnityEngine.Random.value < 0.25f)
        {
            moveY = 1.0f;
            moveX = 0.0f;
            moveZ = 0.0f;
        }

        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostQuick);
        // Normalizing turns a diagonal such as (1, 0, 1) into (0.707, 0, 0.707), so the quickboost
        // direction is a unit vector whatever the random magnitudes were.
        playerMovement.ForceQuickboost(transform.InverseTransformDirection(Vector3.Normalize(new Vector3(moveX, moveY, moveZ))));
    }

    /// <summary>
    /// AI: Random Jump
    /// </summary>
    void RandomJump()
    {
        if (activeAIType.forceDormant) { return; }

        if (playerMovement.isParried) { return; }
        if (isDodging) { return; }
        if (playerBoost.Overloaded) { return; }
        // Needs more boost than one quickboost drain rather than a percentage, and the direction
        // is always straight up.
        if (playerBoost.Current <= playerBoost.quickBoostDrain) { return; }

        StartCoroutine(IsDodging());
        float moveX = 0.0f;
        float moveZ = 0.0f;
        float moveY = 1.0f;

        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostQuick);
        playerMovement.ForceQuickboost(Vector3.Normalize(new Vector3(moveX, moveY, moveZ)));
    }

    /// <summary>
    /// AI: Forced Random Dodge
    /// </summary>
    void ForceRandomDodge()
    {
        // Used by ReactionDodge; unlike RandomDodge it doesn't check the boost level, and it hands
        // the direction to ForceQuickboost without InverseTransformDirection.
        if (activeAIType.forceDormant) { return; }

        if (playerMovement.isParried) { return; }
        if (isDodging) { return; }
        if (playerBoost.Overloaded) { return; }

        StartCoroutine(IsDodging());
        float moveX = UnityEngine.Random.Range(-1.0f, 1.0f);
        float moveZ = UnityEngine.Random.Range(-1.0f, 1.0f);
        float moveY = 0.0f;
        if (Utility.RandomBool(25.0f))
        {
            moveY = 1.0f;
            moveX = 0.0f;
            moveZ = 0.0f;
        }

        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostQuick);
        playerMovement.ForceQuickboost(Vector3.Normalize(new Vector3(moveX, moveY, moveZ)));
    }

    /// <summary>
    /// AI: Forced Escape Dodge
    /// </summary>
    void ForceEscapeDodge(Vector3 dir)
    {
        // Same guards as ForceRandomDodge; ReactionEscape passes a unit vector pointing from the
        // danger point to this player, so the boost carries the player away from it.
        if (activeAIType.forceDormant) { return; }

        if (playerMovement.isParried) { return; }
        if (isDodging) { return; }
        if (playerBoost.Overloaded) { return; }

        StartCoroutine(IsDodging());
        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostQuick);
        playerMovement.ForceQuickboost(dir);
    }

    /// <summary>
    /// AI: Random forward or backward, with either left or right. Also might boost.
    /// </summary>
    void SetRandomMovement()
    {
        // X is random in -1 to 1 and the second axis is 1 minus its magnitude, so X = -0.3 gives
        // (-0.3, 0.7). The values go straight to ForceMove, bypassing the easing done in Update.
        if (activeAIType.forceDormant) { return; }

        //Randomly set X...
        float targetX = UnityEngine.Random.Range(-1.0f, 1.0f);
        float targetY = (1.0f - Mathf.Abs(targetX));

        playerMovement.ForceMove(targetX, targetY);
        if (playerBoost.CurrentPercent > 0.25f && activeAIType.boostsDuringMovement)
        {
            ActivateBoost();
        }
        else
        {
            playerMovement.DeactivateBoost();
        }
    }

    /// <summary>
    /// AI: Move towards opponent.
    /// </summary>
    void MoveForward()
    {
        if (activeAIType.forceDormant) { return; }

        // Pushes 2 on the forward axis, also bypassing the eased values.
        playerMovement.ForceMove(0, 2.0f);
        if (playerBoost.CurrentPercent > 0.25f && activeAIType.boostsDuringMovement)
        {
            ActivateBoost();
        }
        else
        {
            playerMovement.DeactivateBoost();
        }
    }

    /// <summary>
    /// AI: Gets near to target, but not next to it. Can be set to boost.
    /// </summary>
    void SetOffensiveMovement()
    {
        if (activeAIType.forceDormant) { return; }
        // Beyond 30 units the forward goal is random in 0.5 to 1 and the sideways goal takes the
        // rest, so 0.7 forward gives 0.3 sideways; within 30 it is all sideways (X = 1, Z = 0).
        // The 30 is a literal, separate from preferredMeleeDistance. It reads the lock target's
        // position, so a target must exist.
        distanceToTarget = Vector3.Distance(playerMovement.GetLockTarget().position, transform.position);
        if (distanceToTarget > 30.0f)
        {
            targetMoveZ = UnityEngine.Random.Range(0.5f, 1.0f);
        }
        else
        {
            targetMoveZ = 0.0f;
        }
        targetMoveX = 1.0f - targetMoveZ;

        // ForceMove receives the eased current values, not the goals just set, so the new
        // direction phases in through Update's lerp.
        playerMovement.ForceMove(currentMoveX, currentMoveZ);
        if (playerBoost.CurrentPercent > 0.25f && activeAIType.boostsDuringMovement)
        {
            ActivateBoost();
        }
        else
        {
            playerMovement.DeactivateBoost();
        }
        // When grounded and the target is higher up, each call has a 10% chance to jump.
        if (playerPhysics.grounded)
        {
            if (((playerMovement.GetLockTarget().position.y > transform.position.y)) && UnityEngine.Random.value < 0.1f)
            {
                RandomJump();
            }
        }
    }

    /// <summary>
    /// AI: Get far away from target. Can be set to boost.
    /// </summary>
    void SetDefensiveMovement()
    {
        if (activeAIType.forceDormant) { return; }
        SetStrafingMovement();
    }

    /// <summary>
    /// AI: Strafe target. Can be set to boost.
    /// </summary>
    void SetStrafingMovement()
    {
        if (activeAIType.forceDormant) { return; }

        // With a melee weapon the strafe drifts slightly forward (0.25), otherwise slightly back
        // (-0.25).
        if (playerWeapon.AI_HasMeleeWeapon())
        {
            targetMoveZ = 0.25f;
        }
        else
        {
            targetMoveZ = -0.25f;
        }

        // Range(0, 2) on integers returns 0 or 1, mapped to -1 or +1, so the sideways goal is
        // -0.75 or 0.75 with equal odds.
        int sign = (UnityEngine.Random.Range(0, 2) * 2) - 1;
        targetMoveX = (sign *  0.75f);

        if (playerBoost.CurrentPercent > 0.25f && activeAIType.boostsDuringMovement)
        {
            ActivateBoost();
        }
        else
        {
            playerMovement.DeactivateBoost();
        }
        playerMovement.ForceMove(currentMoveX, currentMoveZ);
    }
    #endregion

    #region Determine Attack Mode:
    /// <summary>
    /// AI: Switch to Ranged Strategy
    /// </summary>
    void SetAttackMode_Ranged()
    {
        // Falls back to melee mode when no ranged weapon is free; SetAttackMode_Melee calls back
        // here only when it finds ranged weapons free, and otherwise flees.
        if (playerWeapon.AI_RangedWeaponsAvailable().Count < 1)
        {
            SetAttackMode_Melee();
            return;
        }
        watchingMissileDistance = true;
        watchingRangedDistance = true;
        watchingMeleeDistance = true;
        SetDefensiveMovement();

        // Five times delayBeforeActions before the next decision, so 0.25 gives 1.25 seconds for
        // the mode to play out.
        internalTimer = delayBeforeActions * 5;
    }

    /// <summary>
    /// AI: Switch to Melee Strategy
    /// </summary>
    void SetAttackMode_Melee()
    {
        // Without melee or bash weapons it switches to ranged when one is free, or flees.
        if (!playerWeapon.AI_HasMeleeWeapon() && !playerWeapon.AI_HasBashWeapon())
        {
            if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Ranged();
            }
            else
            {
                Debug.Log("Attempting to Melee, but out of available weapons? FLEE!");
                SetAttackMode_Flee();
                return;
            }
        }
        watchingMissileDistance = true;
        watchingRangedDistance = true;
        watchingMeleeDistance = true;
        SetOffensiveMovement();

        internalTimer = delayBeforeActions * 5;
    }

    /// <summary>
    /// AI: Switch to Ranged Strategy
    /// </summary>
    void SetAttackMode_Overloaded()
    {
        // Watches all ranges like an attack mode but keeps its distance with defensive movement.
        watchingMissileDistance = true;
        watchingRangedDistance = true;
        watchingMeleeDistance = true;
        SetDefensiveMovement();

        internalTimer = delayBeforeActions * 5;
    }

    /// <summary>
    /// AI: Switch to Flee Strategy
    /// </summary>
    void SetAttackMode_Flee()
    {
        // Clears the watching flags so no attack fires while strafing away.
        ResetState();

        SetDefensiveMovement();

        internalTimer = delayBeforeActions * 5;
    }
    #endregion

    #region Attack:
    /// <summary>
    /// Called every frame while there is a target. It fires at most one attack per call, in
    /// priority order: melee (or a parry stance), bash, then ranged, each only inside its watched
    /// range and while animations can blend. A flub roll lets it attack a target that can't take
    /// damage; otherwise it waits.
    /// </summary>
    void AttackDistanceCheck()
    {
        if (playerMovement.GetLockTarget() == null) { return; }
        if (playerMovement.isParried) { return; }
        if (!canAttack) { return; }
        bool flub;
        if (UnityEngine.Random.value < flubChance)
        {
            flub = true;
        }
        else
        {
            flub = false;
        }
        if (!flub && !playerMovement.GetLockTarget().GetComponent<PlayerHealth>().CanTakeDamage) { return; }
        distanceToTarget = Vector3.Distance(playerMovement.GetLockTarget().position, transform.position);
        if (watchingMeleeDistance && distanceToTarget <= preferredMeleeDistance && playerWeapon.AI_HasMeleeWeapon() && playerAnimation.canBlendAnimations)
        {
            // With 25% odds it readies a parry instead of swinging, but only when the target holds
            // a melee weapon, this player has a parry weapon, the target isn't parried, and no
            // parry is active or cooling down.
            if(playerMovement.GetLockTarget().GetComponent<PlayerWeapon>().AI_HasMeleeWeapon() && playerWeapon.AI_HasParryWeapon() && !playerMovement.GetLockTarget().GetComponent<PlayerMovement>().isParried && !isParrying && canParry && UnityEngine.Random.value < 0.25f)
            {
                StartCoroutine(ReadyParry());
            }
            else
            {
                UseMeleeWeapon();
                canAttack = false;
            }
            return;
        }
        else if (watchingMeleeDistance && distanceToTarget <= preferredMeleeDistance && playerWeapon.AI_HasBashWeapon() && playerAnimation.canBlendAnimations)
        {
            UseBashWeapon();
            canAttack = false;
            return;
        }
        else if (watchingMissileDistance && distanceToTarget <= preferredMissileDistance && playerAnimation.canBlendAnimations && playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
        {
            UseRangedWeapon();
            canAttack = false;
            return;
        }
    }

    /// <summary>
    /// AI: Use Melee Weapon
    /// </summary>
    public void UseMeleeWeapon()
    {
        // Picks a random free melee or bash weapon and decides how to use it: a flub presses a
        // random entry of the full melee pool, an empty reloadable weapon gets a trick press to
        // reload, an empty non-reloadable one switches to ranged or flees, and weapons whose mode
        // is Bash or TrickToMelee get a trick press instead of a normal one.
        Debug.Log("USE MELEE WEAPON");
        if (!playerWeapon.AI_HasMeleeWeapon()) { Debug.Log("NO WEAPON AVAILABLE!"); return; }
        if (isBusy) { Debug.Log("IS BUSY"); return; }

        bool flub;
        if (UnityEngine.Random.value < flubChance)
        {
            flub = true;
        }
        else
        {
            flub = false;
        }
        if (flub)
        {
            Debug.Log("FLUBBED");
            UseWeapon(playerWeapon.meleeWeaponPool[UnityEngine.Random.Range(0, playerWeapon.meleeWeaponPool.Count)]);
            return;
        }


        int randomWeapon;
        // validWeapons lists the free melee weapons first and then the free bash weapons, so an
        // index past the melee part means a bash weapon was drawn.
        List<WeaponBase> validWeapons = new List<WeaponBase>();
        List<WeaponBase> meleeWeapons = playerWeapon.AI_MeleeWeaponsAvailable();
        validWeapons.AddRange(meleeWeapons);
        if (playerWeapon.AI_HasBashWeapon())
        {
            List<WeaponBase> bashWeapons = playerWeapon.AI_BashWeaponsAvailable();
            validWeapons.AddRange(bashWeapons);
        }

        if (validWeapons.Count < 1)
        {
            if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Ranged();
                Debug.Log("SWITCHING TO RANGED");
                return;
            }
            else
            {
                Debug.Log("NO MORE WEAPONS. FLEEING.");
                SetAttackMode_Flee();
                return;
            }
        }

        randomWeapon = UnityEngine.Random.Range(0, validWeapons.Count);
        WeaponLogicTransformable activeLogicParent = validWeapons[randomWeapon].GetComponent<WeaponLogicTransformable>();
        WeaponAmmunition ammo;
        
        // A transformable weapon keeps its ammunition on its active mode, so the ammo component is
        // read there; otherwise it is read from the weapon itself.
        if(activeLogicParent != null)
        {
            ammo = activeLogicParent.activeMode.GetComponent<WeaponAmmunition>();
        }
        else
        {
            ammo = validWeapons[randomWeapon].GetComponent<WeaponAmmunition>();
        }

        //Is it an ammo type weapon and out of ammo?
        if(ammo != null && ammo.Empty)
        {
            if (ammo.IsReloadable)
            {
                UseWeaponTrick(validWeapons[randomWeapon]);
                Debug.Log("NO AMMO. RELOADING");
                return;
            }
            else
            {
                if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
                {
                    SetAttackMode_Ranged();
                    Debug.Log("NO AMMO. SWITCHING TO RANGED");
                    return;
                }
                else
                {
                    Debug.Log("NO AMMO. FLEEING.");
                    SetAttackMode_Flee();
                    return;
                }
            }
        }

        // Transformable weapons get a trick press whenever the active mode is Bash or
        // TrickToMelee, whichever part of the list they came from.
        if (activeLogicParent)
        {
            if (activeLogicParent.activeMode.mainWeaponType == WeaponBase.WeaponType.Bash || activeLogicParent.activeMode.secondaryWeaponType == WeaponBase.WeaponType.Bash || activeLogicParent.activeMode.mainWeaponType == WeaponBase.WeaponType.TrickToMelee || activeLogicParent.activeMode.secondaryWeaponType == WeaponBase.WeaponType.TrickToMelee)
            {
                UseWeaponTrick(validWeapons[randomWeapon]);
                Debug.Log("TRANSFORM!");
                return;
            }
        }
        else
        {
            if (validWeapons[randomWeapon].mainWeaponType == WeaponBase.WeaponType.Bash || validWeapons[randomWeapon].secondaryWeaponType == WeaponBase.WeaponType.Bash || validWeapons[randomWeapon].mainWeaponType == WeaponBase.WeaponType.TrickToMelee || validWeapons[randomWeapon].secondaryWeaponType == WeaponBase.WeaponType.TrickToMelee)
            {
                // Plain weapons get the trick press only when drawn from the bash part: with 2
                // free melee weapons and 1 bash weapon, index 2 is past meleeWeapons.Count - 1 = 1
                // and takes this path.
                if (randomWeapon > meleeWeapons.Count-1)
                {
                    UseWeaponTrick(validWeapons[randomWeapon]);
                    Debug.Log("BASH!");
                    return;
                }
            }
        }

        UseWeapon(validWeapons[randomWeapon]);
        Debug.Log("SLASH!");
    }

    /// <summary>
    /// AI: Use Ranged Weapon
    /// </summary>
    public void UseRangedWeapon()
    {
        // Mirrors UseMeleeWeapon for the ranged pool: a flub presses any ranged weapon, empty
        // weapons reload or fall back to melee or flee, and a TrickToRanged main or secondary type
        // is used through a trick press.
        Debug.Log("USE RANGED WEAPON");
        if (!playerWeapon.AI_HasRangedWeapon()) { Debug.Log("NO RANGED WEAPONS"); return; }
        if (isBusy) { Debug.Log("NO RANGED WEAPONS"); return; }

        bool flub;
        if (UnityEngine.Random.value < flubChance)
        {
            flub = true;
        }
        else
        {
            flub = false;
        }
        if (flub)
        {
            Debug.Log("FLUBBED");
            UseWeapon(playerWeapon.rangedWeaponPool[UnityEngine.Random.Range(0, playerWeapon.rangedWeaponPool.Count)]);
            return;
        }


        List<WeaponBase> rangedWeapons = playerWeapon.AI_RangedWeaponsAvailable();

        if (rangedWeapons.Count < 1)
        {
            if (playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
            {
                Debug.Log("NO RANGED WEAPONS! SWITCHING TO MELEE!");
                SetAttackMode_Melee();
                return;
            }
            else
            {
                Debug.Log("NO MORE WEAPONS! FLEEING!");
                SetAttackMode_Flee();
                return;
            }
        }

        int randomWeapon = UnityEngine.Random.Range(0, rangedWeapons.Count);
        WeaponLogicTransformable activeLogicParent = rangedWeapons[randomWeapon].GetComponent<WeaponLogicTransformable>();
        WeaponAmmunition ammo;
        if (activeLogicParent != null)
        {
            ammo = activeLogicParent.activeMode.GetComponent<WeaponAmmunition>();
        }
        else
        {
            ammo = rangedWeapons[randomWeapon].GetComponent<WeaponAmmunition>();
        }

        //Is it an ammo type weapon and out of ammo?
        if (ammo != null && ammo.Empty)
        {
            if (ammo.IsReloadable)
            {
                UseWeaponTrick(rangedWeapons[randomWeapon]);
                return;
            }
            else
            {
                if (playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
                {
                    Debug.Log("NO LOADED RANGED WEAPONS! SWITCHING TO MELEE!");
                    SetAttackMode_Melee();
                    return;
                }
                else
                {
                    Debug.Log("NO LOADED RANGED WEAPONS AND NO MELEE WEAPONS EITHER! FLEEING!");
                    SetAttackMode_Flee();
                    return;
                }
            }
        }

        if (activeLogicParent)
        {
            if (activeLogicParent.activeMode.mainWeaponType == WeaponBase.WeaponType.TrickToRanged || activeLogicParent.activeMode.secondaryWeaponType == WeaponBase.WeaponType.TrickToRanged)
            {
                UseWeaponTrick(rangedWeapons[randomWeapon]);
                Debug.Log("IT'S A TRICK!");
                return;
            }
        }
        else
        {
            if (rangedWeapons[randomWeapon].mainWeaponType == WeaponBase.WeaponType.TrickToRanged || rangedWeapons[randomWeapon].secondaryWeaponType == WeaponBase.WeaponType.TrickToRanged)
            {
                UseWeaponTrick(rangedWeapons[randomWeapon]);
                Debug.Log("IT'S A TRICK!");
                return;
            }
        }
        UseWeapon(rangedWeapons[randomWeapon]);

        Debug.Log("PEW PEW");
    }
    #endregion

    #region React Actions:
    /// <summary>
    /// AI: Use a Block OneShotAction.
    /// </summary>
    public void UseBlockWeapon()
    {
        // Picks a random index below the count of usable block weapons and presses that entry of
        // the block pool.
        if (!playerWeapon.AI_HasBlockWeapon()) { return; }
        if (isBusy) { return; }
        int randomWeapon = UnityEngine.Random.Range(0, playerWeapon.UsableBlockWeapons().Count);
        UseWeapon(playerWeapon.blockWeaponPool[randomWeapon]);
    }


    /// <summary>
    /// AI: Use a Trick OneShotAction.
    /// </summary>
    public void UseTrickWeapon()
    {
        // Same flub-and-fallback pattern as the attack methods; a normal use goes through a trick
        // press, while a flub presses a random trick-pool weapon through UseWeapon.
        if (!playerWeapon.AI_HasTrickWeapon()) { return; }
        if (isBusy) { return; }
        bool flub;
        if (UnityEngine.Random.value < flubChance)
        {
            flub = true;
        }
        else
        {
            flub = false;
        }
        if (flub)
        {
            UseWeapon(playerWeapon.trickWeaponPool[UnityEngine.Random.Range(0, playerWeapon.trickWeaponPool.Count)]);
            return;
        }

        List<WeaponBase> trickWeapons = playerWeapon.AI_TrickWeaponsAvailable();

        if (trickWeapons.Count < 1)
        {
            if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Ranged();
                return;
            }
            else if (playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Melee();
                return;
            }
            else
            {
                SetAttackMode_Flee();
                return;
            }
        }

        int randomWeapon = UnityEngine.Random.Range(0, trickWeapons.Count);
        UseWeaponTrick(trickWeapons[randomWeapon]);
    }

    /// <summary>
    /// AI: Use a Bash OneShotAction.
    /// </summary>
    public void UseBashWeapon()
    {
        // Once chosen, bash weapons are always triggered with a trick press, including after the
        // ammo checks; only a flub uses the normal press path.
        if (!playerWeapon.AI_HasBashWeapon()) { return; }
        if (isBusy) { return; }

        bool flub;
        if (UnityEngine.Random.value < flubChance)
        {
            flub = true;
        }
        else
        {
            flub = false;
        }
        if (flub)
        {
            UseWeapon(playerWeapon.bashWeaponPool[UnityEngine.Random.Range(0, playerWeapon.bashWeaponPool.Count)]);
            return;
        }

        List<WeaponBase> bashWeapons = playerWeapon.AI_BashWeaponsAvailable();

        if (bashWeapons.Count < 1)
        {
            if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Ranged();
                return;
            }
            else if (playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
            {
                SetAttackMode_Melee();
                return;
            }
            else
            {
                SetAttackMode_Flee();
                return;
            }
        }

        int randomWeapon = UnityEngine.Random.Range(0, bashWeapons.Count);
        WeaponLogicTransformable activeLogicParent = bashWeapons[randomWeapon].GetComponent<WeaponLogicTransformable>();
        WeaponAmmunition ammo;
        if (activeLogicParent != null)
        {
            ammo = activeLogicParent.activeMode.GetComponent<WeaponAmmunition>();
        }
        else
        {
            ammo = bashWeapons[randomWeapon].GetComponent<WeaponAmmunition>();
        }

        //Is it an ammo type weapon and out of ammo?
        if (ammo != null && ammo.Empty)
        {
            if (ammo.IsReloadable)
            {
                UseWeaponTrick(bashWeapons[randomWeapon]);
                return;
            }
            else
            {
                if (playerWeapon.AI_RangedWeaponsAvailable().Count > 0)
                {
                    SetAttackMode_Ranged();
                    return;
                }
                else if (playerWeapon.AI_MeleeWeaponsAvailable().Count > 0)
                {
                    SetAttackMode_Melee();
                    return;
                }
                else
                {
                    SetAttackMode_Flee();
                    return;
                }
            }
        }

        UseWeaponTrick(bashWeapons[randomWeapon]);
    }

    /// <summary>
    /// Holds a parry stance for a random 1 to 3 seconds: isBusy pauses the decision countdown and
    /// blocks the attack methods, and any active boost is cut. The parry itself is thrown by
    /// UseParryWeapon, which ReactionParry calls.
    /// </summary>
    public IEnumerator ReadyParry()
    {
        isBusy = true;
        isParrying = true;
        if (playerMovement.isBoosting)
        {
            playerMovement.DeactivateBoost();
        }
        //Use a timer...
        yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 3.0f));

        isParrying = false;
        isBusy = false;
    }

    /// <summary>
    /// Clears the stance flags and canParry, which starts the parry cooldown in CountParryTimer.
    /// </summary>
    public void AbortParry()
    {
        StopCoroutine(ReadyParry());
        canParry = false;
        isParrying = false;
        isBusy = false;
    }

    /// <summary>
    /// AI: Use a Parry. Only used by the Reaction Module
    /// </summary>
    public void UseParryWeapon()
    {
        // Uses a random parry-pool weapon through a trick press and then ends the stance, so each
        // parry costs a full parry cooldown.
        if (!playerWeapon.AI_HasParryWeapon()) { return; }
        int randomWeapon = UnityEngine.Random.Range(0, playerWeapon.parryWeaponPool.Count);
        UseWeaponTrick(playerWeapon.parryWeaponPool[randomWeapon]);
        AbortParry();
    }
    #endregion

    #region Use Weapon Action:
    /// <summary>
    /// Uses Weapon. Acquires WeaponControl Type and does different behaviour based on that.
    /// </summary>
    /// <param name="weapon"></param>
    public void UseWeapon(WeaponBase weapon)
    {
        // Dispatches on the weapon's WeaponControl type; any other type does nothing, and the
        // component is looked up again for each comparison.
        if (weapon.gameObject.GetComponent<WeaponControl>().controlType == WeaponControl.Type.OneShot)
        {
            UseOneShotWeapon(weapon);
        }
        else if (weapon.gameObject.GetComponent<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
        {
            StartCoroutine(UseHeldWeapon(weapon));
        }
        else if (weapon.gameObject.GetComponent<WeaponControl>().controlType == WeaponControl.Type.Directional)
        {
            UseDirectionalWeapon(weapon);
        }
    }

    /// <summary>
    /// The weapon is made active before OnPressWeapon, which receives both it and the active
    /// weapon.
    /// </summary>
    public void UseOneShotWeapon(WeaponBase weapon)
    {
        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeapon(weapon, playerWeapon.activeWeapon);
    }

    /// <summary>
    /// Coroutine that presses and holds the trigger, then releases it after a random 1.5 to 3
    /// seconds. Each frame it drops the weapon early when the target can't take damage, the
    /// weapon's ammo is empty, or its durability is guard-broken or under 25%. A flub skips these
    /// checks and just waits 1 to 3 seconds. isBusy stays set for the whole hold.
    /// </summary>
    public IEnumerator UseHeldWeapon(WeaponBase weapon)
    {
        isBusy = true;
        weapon.GetComponent<WeaponLogic>().isTriggerActive = true;
        bool flubbed;
        if (UnityEngine.Random.value < flubChance)
        {
            flubbed = true;
        }
        else
        {
            flubbed = false;
        }

        ///Let's ready our weapon...

        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeapon(weapon, playerWeapon.activeWeapon);

        if (flubbed)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 3.0f));
        }
        else
        {
            //Let's determine when we actually want to release our weapon...
            PlayerHealth targetHealth = playerMovement.GetLockTarget().gameObject.GetComponent<PlayerHealth>();
            float time = UnityEngine.Random.Range(1.5f, 3.0f);
            float elapsedTime = 0.0f;
            // elapsedTime adds each frame's duration and the loop resumes once per frame, so a
            // 2-second hold at 60 frames per second makes about 120 checks.
            while (elapsedTime < time)
            {
                //If the target is in guard framing,  or has tanked their health, let's equip a ranged instead? Or just release this one at their feet...
                WeaponAmmunition ammo = weapon.GetComponent<WeaponAmmunition>();
                WeaponDurability durability = weapon.GetComponent<WeaponDurability>();
                if (!targetHealth.CanTakeDamage)
                {
                    DropHeldWeapon(weapon);
                    yield break;
                }
                //If our weapon is empty...
                if (ammo != null && ammo.Empty)
                {
                    DropHeldWeapon(weapon);
                    yield break;
                }
                if(durability != null)
                {
                    if(durability.guardBreak || durability.CurrentPercent < 0.25f)
                    {
                        DropHeldWeapon(weapon);
                        yield break;
                    }
                }

                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        weapon.GetComponent<WeaponLogic>().isTriggerActive = false;
        playerWeapon.OnReleaseWeapon(weapon, playerWeapon.activeWeapon);
        isBusy = false;
    }

    /// <summary>
    /// Releases the weapon and clears isBusy; each caller in UseHeldWeapon follows with yield
    /// break, so the hold loop ends right after.
    /// </summary>
    public void DropHeldWeapon(WeaponBase weapon)
    {
        StopCoroutine(UseHeldWeapon(weapon));
        playerWeapon.OnReleaseWeapon(weapon, playerWeapon.activeWeapon);

        isBusy = false;
    }

    /// <summary>
    /// Integer Range(0, 5) returns 0 to 4, so the attack input becomes one of five equally likely
    /// values, centre or a unit step along x or z, before the press reads it.
    /// </summary>
    public void UseDirectionalWeapon(WeaponBase weapon)
    {
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                playerInput.attack.x = 0;
                playerInput.attack.z = 0;
                break;
            case 1:
                playerInput.attack.x = 1;
                playerInput.attack.z = 0;
                break;
            case 2:
                playerInput.attack.x = -1;
                playerInput.attack.z = 0;
                break;
            case 3:
                playerInput.attack.x = 0;
                playerInput.attack.z = 1;
                break;
            case 4:
                playerInput.attack.x = 0;
                playerInput.attack.z = -1;
                break;
        }

        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeapon(weapon, playerWeapon.activeWeapon);

    }

    /// <summary>
    /// Same as a one-shot press but through OnPressWeaponTrick; reloads, transformations, bash uses
    /// and parries all go this way.
    /// </summary>
    public void UseWeaponTrick(WeaponBase weapon)
    {
        playerWeapon.SetActiveWeapon(weapon);
        playerWeapon.OnPressWeaponTrick(weapon, playerWeapon.activeWeapon);
    }
    #endregion

    #region Boost Action
    /// <summary>
    /// Avoids re-activating a boost that is already running.
    /// </summary>
    public void ActivateBoost()
    {
        if (playerMovement.isBoosting) { return; }
        playerMovement.ActivateBoost();
    }
    #endregion

    #region Reaction Actions
    /// <summary>
    /// Boosts when the meter is above 25% and the AI type allows it, then strafes;
    /// SetStrafingMovement repeats the same boost check itself.
    /// </summary>
    public void ReactionAccelerate()
    {
        if (playerBoost.CurrentPercent > 0.25f && activeAIType.boostsDuringMovement)
        {
            ActivateBoost();
        }
        SetStrafingMovement();
    }

    /// <summary>
    /// Passes with roughly reactionChance odds, then boosts straight away from point: a point 10
    /// units in front gives a unit vector pointing straight back. internalTimer is then set to a
    /// single delay.
    /// </summary>
    public void ReactionEscape(Vector3 point)
    {
        if (activeAIType.forceDormant) { return; }

        if (!playerHealth.Alive || playerMovement.isParried) { return; }
        if (UnityEngine.Random.value > reactionChance) { return; }
        ForceEscapeDodge(Vector3.Normalize(transform.position - point));
        internalTimer = delayBeforeActions;
    }

    /// <summary>
    /// While animations can blend, an AI not in danger just accelerates and strafes, and one with a
    /// free dodge weapon uses it. Otherwise, while guard framing or with hyper armor, a first roll
    /// scales reactionChance by missing health out of 10000: Current 2500 gives 0.25 × 0.75 =
    /// 0.1875, and Current 10000 gives 0, which almost never passes. A final roll against
    /// reactionChance then decides the forced random dodge.
    /// </summary>
    public void ReactionDodge()
    {
        if (activeAIType.forceDormant) { return; }

        if (!playerHealth.Alive || playerMovement.isParried) { return; }
        if (playerAnimation.canBlendAnimations)
        {
            if (!isInDanger)
            {
                ReactionAccelerate();
                return;
            }
            if (playerWeapon.AI_HasDodgeWeapon() && playerWeapon.AI_DodgeWeaponsAvailable().Count > 0)
            {
                playerWeapon.AI_UseDodge();
                return;
            }
        }
        //If player is guard framing just use guardframe-friendly dodge...
        if (playerHealth.isGuardFraming || playerPoise.isHyperArmorActive)
        {
            //If the player is on low health, use Guard Framing Dodge more.
            if (UnityEngine.Random.value > reactionChance * (1.0f - (playerHealth.Current / 10000.0f)))
            {
                return;
            }
        }

        if (playerMovement.GetLockTarget() == null) { return; }

        if (UnityEngine.Random.value > reactionChance) { return; }
        ForceRandomDodge();
        internalTimer = delayBeforeActions;
    }

    /// <summary>
    /// Falls back to ReactionBlock without a parry weapon and to ReactionDodge when animations
    /// can't blend; ReactionBlock falls back to ReactionDodge in turn, so every path ends in a
    /// parry, block, dodge or nothing.
    /// </summary>
    public void ReactionParry()
    {
        if (activeAIType.forceDormant) { return; }
        if (!playerHealth.Alive || playerMovement.isParried) { return; }
        if (!playerWeapon.AI_HasParryWeapon()) { ReactionBlock(); return; }
        if (!playerAnimation.canBlendAnimations) { ReactionDodge(); return; }
        if (UnityEngine.Random.value > reactionChance) { return; }
        UseParryWeapon();
        internalTimer = delayBeforeActions;
    }

    public void ReactionBlock()
    {
        if (activeAIType.forceDormant) { return; }
        if (!playerHealth.Alive || playerMovement.isParried) { return; }
        if (!playerWeapon.AI_HasBlockWeapon() || !playerAnimation.canBlendAnimations || playerWeapon.UsableBlockWeapons().Count < 1) { ReactionDodge(); return; }
        if (UnityEngine.Random.value > reactionChance) { return; }
        UseBlockWeapon();
        internalTimer = delayBeforeActions;
    }

    #endregion

    #region Timers
    /// <summary>
    /// The countdown pauses while busy, and once it has run out it waits for blendable animations
    /// before refilling and deciding; the refill comes before ChooseAction so an attack mode can
    /// replace it with its longer delay.
    /// </summary>
    void CountInternalTimer()	//Counts a small amount before choosing new action.
    {
        if (isBusy) { return; }
        if (internalTimer > 0.0f)
        {
            internalTimer -= Time.deltaTime;
        }
        else
        {
            if (playerAnimation.canBlendAnimations)
            {
                internalTimer = delayBeforeActions;
                ChooseAction();
            }
        }
    }


    /// <summary>
    /// Runs only while canAttack is false. The timer is reloaded at the moment canAttack turns
    /// true, so the next wait starts from a full attackTime; with attackTime 1 at 60 frames per
    /// second that is about 60 frames. The initial 0 makes the first attack available right away.
    /// </summary>
    void CountAttackTimer()		//Counts down until AI can attack again.
    {
        if (canAttack) { return; }
        if (attackTimer > 0.0f)
        {
            attackTimer -= Time.deltaTime;
        }
        else
        {
            attackTimer = attackTime;
            canAttack = true;
        }
    }

    /// <summary>
    /// Same pattern as CountAttackTimer, for reactions.
    /// </summary>
    void CountReactTimer()		//Counts down until AI can react again.
    {
        if (canReact) { return; }
        if (reactTimer > 0.0f)
        {
            reactTimer -= Time.deltaTime;
        }
        else
        {
            reactTimer = reactTime;
            canReact = true;
        }
    }

    /// <summary>
    /// Same pattern again, for parries; AbortParry is what clears canParry in this class.
    /// </summary>
    void CountParryTimer()      //Counts down until AI can parry again.
    {
        if (canParry) { return; }
        if (parryTimer > 0.0f)
        {
            parryTimer -= Time.deltaTime;
        }
        else
        {
            parryTimer = parryTime;
            canParry = true;
        }
    }

    /// <summary>
    /// Every few seconds, check for threats and adjust dwith highest value accordingly
    /// </summary>
    private void CountThreatTimer()
    {
        // Runs even without a lock target so Update can acquire one; the interval is threatTime
        // without a target and twice that with one.
        if (threatTimer > 0.0f)
        {
            threatTimer -= Time.deltaTime;
        }
        else
        {
            if(playerMovement.GetLockTarget() != null)
            {
                threatTimer = threatTime * 2;
            }
            else
            {
                threatTimer = threatTime;
            }
            ThreatCheck();
        }
    }
    #endregion

    #region Threat Handling
    /// <summary>
    /// Scan through nearby Threats, and assign the most threatening one as the target.
    /// </summary>
    void ThreatCheck()
    {
        // Scores each live threat by distance band (under 30: +10, under 60: +5, under 90: -5,
        // otherwise -10) plus facing, and locks onto the highest score. Dead threats are removed
        // and i is stepped back so the next entry isn't skipped.
        if (activeAIType.forceDormant) { return; }
        Threat testThreat = new Threat(null);
        //Go through the Threats, rank their threats, and pick one with the greater total.
        for (int i = 0; i < threats.Count; i++)
        {
            if (threats[i].go.GetComponent<PlayerHealth>().Alive == false)
            {
                threats.RemoveAt(i);
                i--;
                continue;
            }
            Vector3 myPos = threats[i].go.transform.position - transform.position;
            threats[i].value = 0.0f;
            threats[i].distance = myPos.magnitude;
            if (threats[i].distance < 30.0f)
            {
                threats[i].value += 10.0f;
            }
            else if (threats[i].distance < 60.0f)
            {
                threats[i].value += 5.0f;
            }
            else if (threats[i].distance < 90.0f)
            {
                threats[i].value -= 5.0f;
            }
            else
            {
                threats[i].value -= 10.0f;
            }

            // direction is the dot product of this player's forward with the unit vector to the
            // threat, 1 straight ahead and -1 behind. Mathf.Lerp clamps its factor to 0..1, so
            // anything level with or behind the player adds -10: a threat 20 units straight ahead
            // scores 10 + 10 = 20, the same threat behind scores 10 - 10 = 0, and one 45 units
            // away at dot 0.5 scores 5 + 0 = 5.
            threats[i].direction = Vector3.Dot(transform.transform.forward, myPos.normalized);
            threats[i].value += Mathf.Lerp(-10, 10, threats[i].direction);

            //let's use a simple greater than here because fuck ties.
            if (threats[i].value > testThreat.value)
            {
                testThreat = threats[i];
            }
        }

        // If every threat was removed, the placeholder is still the best, so the lock target is
        // left unchanged.
        if (testThreat.go != null)
        {
            playerMovement.SetLockTarget(testThreat.go.transform);
        }
    }

    /// <summary>
    /// Replaces the debug list with the names of the current threat objects.
    /// </summary>
    void RebuildThreatDebug()
    {
        threatsDebug.Clear();
        for (int i = 0; i < threats.Count; i++)
        {
            threatsDebug.Add(threats[i].go.name);
        }
    }
    #endregion

    /// <summary>
    /// Used while there is no lock target: turns through Turn(2) and moves mostly forward with
    /// eased input, using the same forward-and-sideways split as SetOffensiveMovement at range.
    /// </summary>
    void Seek()
    {
        if (activeAIType.forceDormant) { return; }

        if (smoothMouseLook != null)
        {
            smoothMouseLook.Turn(2);
        }

        targetMoveZ = UnityEngine.Random.Range(0.5f, 1.0f);
        targetMoveX = 1.0f - targetMoveZ;
        playerMovement.ForceMove(currentMoveX, currentMoveZ);
    }
    #endregion

    #region In Game Methods
    // Update is called once per frame
    void Update()
    {
        // Nothing runs before Initialize has finished or after the player is dead.
        if (!isInitialized || playerAnimation.isDead) { return; }

        if (activeAIType.forceDormant) { return; }

        // Easing runs every frame, even without a target, so Seek's input also ramps smoothly.
        currentMoveX = Mathf.Lerp(currentMoveX, targetMoveX, 10.0f * Time.deltaTime);
        currentMoveZ = Mathf.Lerp(currentMoveZ, targetMoveZ, 10.0f * Time.deltaTime);

        // The threat scan runs before the target check so a lock can be found this frame; without
        // one the AI seeks and skips the timers and attacks.
        CountThreatTimer();
        if (playerMovement.GetLockTarget() == null)
        {
            Seek();
            return;
        }

        CountInternalTimer();
        CountAttackTimer();
        CountReactTimer();
        CountParryTimer();

        AttackDistanceCheck();
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Marks a dodge for 0.25 seconds. It also clears isBusy and isParrying at once, so a dodge
    /// ends a parry stance's flags and lets the decision countdown resume during the dodge.
    /// </summary>
    IEnumerator IsDodging()
    {
        isDodging = true;
        isBusy = false;
        isParrying = false;
        yield return new WaitForSeconds(0.25f);
        isDodging = false;
    }
    #endregion
}
