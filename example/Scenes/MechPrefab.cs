/*
 * Builds the mech prefabs in code: eight body-part prefabs, an afterimage, a spectator camera and
 * the player prefab, whose components are created and cross-wired in Player. The state, event and
 * weapon-kind tables feed two runtime paths. Controller turns them into the animator's clips, and
 * AnimationEvents polls the animator each LateUpdate to send the cued messages. The player starts
 * with only the base clips. MechAnimator.Start later scans the root's WeaponComponents for
 * animation names, rebuilds the controller and adds the weapon cues. Rig holds the child, particle
 * and reflection helpers that the builders share.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The mech: body parts, afterimage, spectator camera and the player spawn prefab that GamePlayers instantiates.
public static class MechPrefab
{
    /// <summary>
    /// Player passes this name to Build.Prefab when it creates the spawn prefab, so anything that
    /// looks the prefab up by name must use this constant.
    /// </summary>
    public const string PlayerPrefabName = "PlayerMech";

    // The mech animator's own states with their clip lengths, and the animation events those clips send (EventLinkage methods).
    static readonly List<(string state, float length)> States = new List<(string, float)>
    {
        ("qb", 0.4f), ("qbCancel", 0.3f), ("qbUp", 0.4f), ("qbCancelUp", 0.3f), ("qbCancelDown", 0.3f), ("qbForward", 0.3f), ("quickboost", 0.3f),
        ("knockback", 1f), ("stagger", 0.6f), ("StandUp", 0.5f), ("shieldHit", 0.3f), ("shieldBreak", 0.8f), ("loseLand", 0.3f),
        ("gestureWave", 1.5f), ("gesturePoint", 1.5f), ("gestureThumbsUp", 1.5f), ("thrusterChargeAttack", 0.6f),
    };

    /// <summary>
    /// Times are normalized state times, because AnimationEvents compares them with normalizedTime
    /// rather than seconds. ("qb", 0.9f) fires once layer 0's qb state is nine tenths of the way
    /// through. A cue at 0 fires on the first LateUpdate after the state starts, because the window
    /// resets to begin at -1. Player copies every entry into the mech's AnimationEvents.
    /// </summary>
    static readonly (string state, float time, string message)[] Events =
    {
        ("qb", 0f, "QuickboostSFXStart"), ("qb", 0.9f, "QuickboostSFXStop"), ("qbCancel", 0f, "QuickboostSFXStart"), ("qbCancel", 0.9f, "QuickboostSFXStop"),
        ("qbUp", 0f, "QuickboostSFXStart"), ("qbUp", 0.9f, "QuickboostSFXStop"),
        ("thrusterChargeAttack", 0.2f, "QuickboostSpecial_Forward"), ("thrusterChargeAttack", 0.25f, "FlareBackParticles"),
    };

    // Weapon states follow their clip names' first word: melee swings open and close the weapon's colliders, guns fire, reloads refill.
    static readonly (string prefix, float length, (float time, string message)[] events)[] WeaponStates =
    {
        ("attack", 0.6f, new[] { (0.2f, "ActiveWeapon_EnableCollider"), (0.35f, "CheckHit"), (0.6f, "ActiveWeapon_DisableCollider") }),
        ("bash", 0.6f, new[] { (0.2f, "ActiveWeapon_EnableCollider"), (0.35f, "CheckHit"), (0.6f, "ActiveWeapon_DisableCollider") }),
        ("fire", 0.4f, new[] { (0.25f, "SpawnProjectile") }),
        ("empty", 0.3f, new[] { (0.2f, "PlayEmptySFX") }),
        ("reload", 1f, new[] { (0.1f, "ActiveWeapon_EmptyAmmo"), (0.8f, "ActiveWeapon_ReloadAmmo") }),
        ("transform", 0.5f, new[] { (0.5f, "TransformWeapon") }),
        ("guard", 0.3f, new (float, string)[0]),
    };

    /// <summary>
    /// The afterimage prefab has to exist before Player runs, because Player stores it in the
    /// BoosterParticle. The body-part prefabs are independent of the player and carry their own
    /// armature stubs.
    /// </summary>
    public static void Register()
    {
        // The bone names decide what each part gets. Back_bone gets a Thruster particle and the
        // hand bones get fist meshes, while the other bones only receive skin weights.
        BodyPart("Body_Head_Standard", "Head", "Neck_bone");
        BodyPart("Body_Head_Heavy", "Head", "Neck_bone");
        BodyPart("Body_Torso_Standard", "Torso", "Spine_bone", "Back_bone");
        BodyPart("Body_Torso_Heavy", "Torso", "Spine_bone", "Back_bone");
        BodyPart("Body_Arms_Standard", "Arms", "Spine_bone", "HandL_bone", "HandR_bone");
        BodyPart("Body_Arms_Light", "Arms", "Spine_bone", "HandL_bone", "HandR_bone");
        BodyPart("Body_Legs_Standard", "Legs", "PelvisL_bone", "PelvisR_bone");
        BodyPart("Body_Legs_Light", "Legs", "PelvisL_bone", "PelvisR_bone");

        // Kept as a scene object and handed to Player below, which stores it as
        // booster.afterimageObject.
        GameObject afterimage = Build.Prefab("Afterimage", typeof(MeshFilter), typeof(MeshRenderer), typeof(Afterimage));

        GameObject spectator = Build.Prefab("SpectatorCamera", typeof(Camera), typeof(SpectatorCamera), typeof(PlayerInputSpectator));
        // Starts 30 units up and 60 back from the origin.
        spectator.transform.position = new Vector3(0, 30, -60);

        Player(afterimage);
    }

    // The clips of every mech state, weapon ones included, for the Animator's controller.
    public static RuntimeAnimatorController Controller(IEnumerable<string> weaponStates)
    {
        // The base states always come first, each with its fixed length from States.
        List<AnimationClip> clips = new List<AnimationClip>();
        foreach (var s in States) clips.Add(new AnimationClip { name = s.state, length = s.length });
        foreach (string name in weaponStates)
        {
            // Base state names are skipped so their clips are not added twice. Weapon names take
            // their kind's length, and names with no matching prefix get 0.5 s. For example,
            // "fireRifle" matches "fire" and gets 0.4, "AttackHeavy" matches "attack"
            // case-insensitively and gets 0.6, and "idle" gets 0.5.
            if (!IsBaseState(name)) clips.Add(new AnimationClip { name = name, length = WeaponKind(name).prefix != null ? WeaponKind(name).length : 0.5f });
        }
        // The result is a fresh controller each call, so a later call such as MechAnimator's
        // replaces the earlier clip set rather than extending it.
        return new RuntimeAnimatorController { name = "MechController", animationClips = clips.ToArray() };
    }

    public static bool IsBaseState(string name)
    {
        // This is an exact, case-sensitive name match, unlike WeaponKind's case-insensitive prefix
        // match.
        return States.Exists(s => s.state == name);
    }

    public static (string prefix, float length, (float time, string message)[] events) WeaponKind(string state)
    {
        foreach (var kind in WeaponStates)
        {
            // The first kind in table order whose prefix starts the name wins. "reloadFast" is a
            // reload, and "guard" matches but carries no events, so it gets a clip and no cues.
            if (state.StartsWith(kind.prefix, StringComparison.OrdinalIgnoreCase)) return kind;
        }
        // A null prefix means no kind matched. Callers test prefix before reading length or
        // events, because events is null here.
        return (null, 0f, null);
    }

    /// <summary>
    /// Builds one part prefab: a root with BodyPart, an Armature holding one flat child per bone
    /// name, and a part object whose SkinnedMeshRenderer is bound to those bones in the order
    /// given.
    /// </summary>
    static void BodyPart(string prefabName, string partName, params string[] boneNames)
    {
        GameObject root = Build.Prefab(prefabName, typeof(BodyPart));
        GameObject armature = Rig.Child(root, "Armature");
        List<Transform> bones = new List<Transform>();
        // The bones sit side by side at the Armature's origin rather than nested, and their order
        // becomes skin.bones.
        foreach (string bone in boneNames) bones.Add(Rig.Child(armature, bone).transform);

        GameObject part = Rig.Child(root, partName);
        SkinnedMeshRenderer skin = part.AddComponent<SkinnedMeshRenderer>();
        // The mesh is empty and only carries the prefab's name.
        skin.sharedMesh = new Mesh { name = prefabName };
        skin.bones = bones.ToArray();
        WeaponColor color = part.AddComponent<WeaponColor>();
        // The skin becomes the WeaponColor's only renderer, and the other colour lists start empty
        // rather than null.
        Rig.Colors(color, skin);

        BodyPart bodyPart = root.GetComponent<BodyPart>();
        bodyPart.bodyPartObject = part;
        foreach (Transform bone in bones)
        {
            if (bone.name == "Back_bone")
            {
                Rig.Particle(bone.gameObject, "Thruster");
            }
            else if (bone.name == "HandL_bone" || bone.name == "HandR_bone")
            {
                // Each hand bone gets a HandL or HandR child holding a "Hand_fist" mesh. That
                // child is stored on BodyPart as handL or handR, picked by the bone's name.
                GameObject hand = Rig.Child(bone.gameObject, bone.name == "HandL_bone" ? "HandL" : "HandR");
                GameObject mesh = Rig.Child(hand, hand.name + "_mesh");
                mesh.AddComponent<MeshFilter>().mesh = new Mesh { name = "Hand_fist" };
                mesh.AddComponent<MeshRenderer>();
                if (hand.name == "HandL") bodyPart.handL = hand.transform;
                else bodyPart.handR = hand.transform;
            }
        }
    }

    /// <summary>
    /// Adds every player component to the root first, then builds the child objects (mech rig,
    /// ground sensor, camera, HUD) and wires fields across them. Several components reference
    /// objects created later in this method.
    /// </summary>
    static void Player(GameObject afterimage)
    {
        GameObject root = Build.Prefab(PlayerPrefabName);
        root.tag = "Player";
        PlayerNetwork network = root.AddComponent<PlayerNetwork>();
        PlayerNetworkEngine engine = root.AddComponent<PlayerNetworkEngine>();
        Rigidbody body = root.AddComponent<Rigidbody>();
        body.mass = 1;
        body.drag = 4;
        CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
        // A centre at y 6 with height 12 makes the capsule span y 0 to 12 above the root, with
        // radius 3.
        capsule.center = new Vector3(0, 6, 0);
        capsule.radius = 3;
        capsule.height = 12;
        ConstantForce constant = root.AddComponent<ConstantForce>();
        AudioSource audio = root.AddComponent<AudioSource>();

        PlayerInput input = root.AddComponent<PlayerInput>();
        root.AddComponent<PlayerInputBuffer>();
        PlayerHealth health = root.AddComponent<PlayerHealth>();
        health.maxValue = 1000;
        PlayerPoise poise = root.AddComponent<PlayerPoise>();
        poise.maxValue = 100;
        poise.regenRate = 30;
        poise.threshold = 50;
        PlayerBoost boost = root.AddComponent<PlayerBoost>();
        boost.maxValue = 100;
        boost.drain = 25;
        boost.regenRate = 40;
        boost.quickBoostDrain = 20;
        boost.quickBoostDamagedCancelMultiplier = 1.5f;
        boost.quickBoostAttackCancelMultiplier = 1.25f;
        boost.overloadDuration = 2;
        boost.cooldownDuration = 0.5f;
        boost.regenDelayMax = 0.5f;
        PlayerPhysics physics = root.AddComponent<PlayerPhysics>();
        physics.boostMultiplier = 1.8f;
        physics.quickBoostStrength = 9000;
        physics.jumpBoostStrength = 9000;
        physics.moveForwardCoef = 120;
        physics.moveSidewardCoef = 110;
        physics.moveBackwardCoef = 90;
        physics.moveUpwardCoef = 150;
        PlayerAnimation animation = root.AddComponent<PlayerAnimation>();
        PlayerBodyParts bodyParts = root.AddComponent<PlayerBodyParts>();
        PlayerLoadout loadout = root.AddComponent<PlayerLoadout>();
        loadout.weaponColors = new List<WeaponColor>();
        PlayerWeapon weapon = root.AddComponent<PlayerWeapon>();
        PlayerMovement movement = root.AddComponent<PlayerMovement>();
        movement.inputDecayRate = 10;
        movement.boostHoldTimer = 0.2f;
        movement.hitStunDuration = 0.3f;
        movement.staggerDelay = 0.1f;
        movement.knockbackDelay = 0.2f;
        PlayerCamera playerCamera = root.AddComponent<PlayerCamera>();
        BoosterParticle booster = root.AddComponent<BoosterParticle>();

        // the mech model: animator, bones, attachment points
        GameObject mech = Rig.Child(root, "Mech");
        Animator animator = mech.AddComponent<Animator>();
        // Starts with only the base States clips. MechAnimator.Start swaps in a controller that
        // also has the weapon clips.
        animator.runtimeAnimatorController = Controller(new string[0]);
        Animation shake = mech.AddComponent<Animation>();
        shake.AddClip(new AnimationClip { name = "PlayerShake", length = 0.2f }, "PlayerShake");
        // The offsets are local, so they add up down the chain. Root_bone is at y 5 and Spine_bone
        // at y 8. ClavicleL is at (-2, 10, 0), ElbowL at (-3, 8, 0) and HandL_bone at (-3, 6, 1)
        // in the mech's space.
        Transform rootBone = Rig.Child(mech, "Root_bone", 0, 5, 0).transform;
        Transform spine = Rig.Child(rootBone.gameObject, "Spine_bone", 0, 3, 0).transform;
        Transform neck = Rig.Child(spine.gameObject, "Neck_bone", 0, 3, 0).transform;
        Transform back = Rig.Child(spine.gameObject, "Back_bone", 0, 1, -1.5f).transform;
        Transform clavicleL = Rig.Child(spine.gameObject, "ClavicleL_bone", -2, 2, 0).transform;
        Transform clavicleR = Rig.Child(spine.gameObject, "ClavicleR_bone", 2, 2, 0).transform;
        Transform elbowL = Rig.Child(clavicleL.gameObject, "ElbowL_bone", -1, -2, 0).transform;
        Transform elbowR = Rig.Child(clavicleR.gameObject, "ElbowR_bone", 1, -2, 0).transform;
        Transform handL = Rig.Child(elbowL.gameObject, "HandL_bone", 0, -2, 1).transform;
        Transform handR = Rig.Child(elbowR.gameObject, "HandR_bone", 0, -2, 1).transform;
        // The _ref objects sit at the same spot as the hand bones, as siblings under the elbows,
        // so they are not moved by anything parented to the hand bones.
        Transform handLRef = Rig.Child(elbowL.gameObject, "HandL_ref", 0, -2, 1).transform;
        Transform handRRef = Rig.Child(elbowR.gameObject, "HandR_ref", 0, -2, 1).transform;
        Transform pelvisL = Rig.Child(rootBone.gameObject, "PelvisL_bone", -1.5f, -1, 0).transform;
        Transform pelvisR = Rig.Child(rootBone.gameObject, "PelvisR_bone", 1.5f, -1, 0).transform;

        // "_bone" is the suffix every bone here and in the body-part armatures uses. "Thruster" is
        // the name BodyPart gives the particle under Back_bone.
        bodyParts.boneSuffix = "_bone";
        bodyParts.thrusterName = "Thruster";
        bodyParts.boneRoot = rootBone;
        bodyParts.boneSpine = spine;
        bodyParts.bodyPartsRoot = Rig.Child(mech, "BodyParts").transform;
        bodyParts.leftHandMeshes = new List<Mesh>();
        bodyParts.rightHandMeshes = new List<Mesh>();

        // The left and right weapon roots ride on the hand bones, the back root on Back_bone, and
        // the shoulder and internal roots on the spine and clavicles.
        loadout.weaponLeftRoot = Rig.Child(handL.gameObject, "WeaponLeft").transform;
        loadout.weaponRightRoot = Rig.Child(handR.gameObject, "WeaponRight").transform;
        loadout.weaponBackRoot = Rig.Child(back.gameObject, "WeaponBack").transform;
        loadout.weaponShoulderRoot = Rig.Child(spine.gameObject, "WeaponShoulder", 0, 3, -1).transform;
        loadout.weaponShoulderRootLeft = Rig.Child(clavicleL.gameObject, "WeaponShoulderLeft", 0, 1, 0).transform;
        loadout.weaponShoulderRootRight = Rig.Child(clavicleR.gameObject, "WeaponShoulderRight", 0, 1, 0).transform;
        loadout.weaponInternalRoot = Rig.Child(spine.gameObject, "WeaponInternal").transform;
        loadout.neck = neck;
        loadout.clavicleL = clavicleL;
        loadout.clavicleR = clavicleR;
        loadout.elbowL = elbowL;
        loadout.elbowR = elbowR;
        loadout.pelvisL = pelvisL;
        loadout.pelvisR = pelvisR;

        movement.handLeft = handL;
        movement.handLeftRef = handLRef;
        movement.handRight = handR;
        movement.handRightRef = handRRef;
        movement.audioSource = audio;
        movement.sfxBoostQuick = Build.Clip("SFX_BoostQuick");
        movement.sfxBoostStart = Build.Clip("SFX_BoostStart");
        movement.sfxBoostLoop = Build.Clip("SFX_BoostLoop");
        movement.sfxBoostEnd = Build.Clip("SFX_BoostEnd");
        movement.sfxBoostFull = Build.Clip("SFX_BoostFull");
        movement.sfxBoostEmpty = Build.Clip("SFX_BoostEmpty");
        movement.sfxLockOn = Build.Clip("SFX_LockOn");
        movement.sfxLockOff = Build.Clip("SFX_LockOff");
        // The death effect hangs off the root, not the mech model.
        movement.deathFX = Rig.Particle(root, "DeathFX");

        // animation events reach EventLinkage on the animator's object
        EventLinkage linkage = mech.AddComponent<EventLinkage>();
        // AnimationEvents sends its messages with SendMessage to its own GameObject, so
        // EventLinkage has to live on the mech object with it rather than on the root.
        linkage.playerAnimation = animation;
        linkage.playerMovement = movement;
        linkage.playerWeapon = weapon;
        linkage.playerHealth = health;
        linkage.playerPoise = poise;
        linkage.playerPhysics = physics;
        linkage.boostParticle = booster;
        AnimationEvents events = mech.AddComponent<AnimationEvents>();
        events.animator = animator;
        // defaultState stays unset here, so OnEnable plays no state.
        foreach (var e in Events) events.Add(e.state, e.time, e.message);
        MechAnimator mechAnimator = mech.AddComponent<MechAnimator>();
        mechAnimator.animator = animator;
        // MechAnimator adds weapon cues to this same AnimationEvents once it has scanned the
        // weapons.
        mechAnimator.events = events;

        animation.animator = animator;
        animation.animation = shake;

        // ground sensor
        GameObject ground = Rig.Child(root, "GroundCollider");
        // The box is a trigger 4 wide, 1 tall and 4 deep, centred at the root's origin. It spans y
        // -0.5 to 0.5, around the foot of the capsule.
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.isTrigger = true;
        groundBox.size = new Vector3(4, 1, 4);
        GroundCollider groundCollider = ground.AddComponent<GroundCollider>();
        groundCollider.playerPhysics = physics;
        groundCollider.playerAnimation = animation;
        groundCollider.dust = Rig.Child(ground, "Dust").transform;
        // All three dust and spark systems share the Dust child, so moving that transform moves
        // them together.
        groundCollider.dustJump = Rig.Particle(groundCollider.dust.gameObject, "DustJump");
        groundCollider.dustMove = Rig.Particle(groundCollider.dust.gameObject, "DustMove");
        groundCollider.sparkMove = Rig.Particle(groundCollider.dust.gameObject, "SparkMove");

        // PlayerPhysics and PlayerMovement both read the same GroundCollider instance.
        physics.rigidbody = body;
        physics.animator = animator;
        physics.groundCollider = groundCollider;
        physics.constantForce = constant;
        movement.groundCollider = groundCollider;

        // boosters and hit effects
        booster.boosterName = "Booster";
        booster.boostMultiplier = 2;
        booster.boosterParticles = new List<ParticleSystem>();
        // The slow-boost, quick-boost and minimum quick-boost particles all sit on Back_bone. The
        // other particle lists start empty.
        booster.slowBoostParticles = new List<ParticleSystem> { Rig.Particle(back.gameObject, "SlowBoost") };
        booster.quickBoostParticles = new List<ParticleSystem> { Rig.Particle(back.gameObject, "QuickBoost") };
        booster.quickboostParticle_minimum = Rig.Particle(back.gameObject, "QuickBoostMinimum");
        booster.backParticles = new List<ParticleSystem>();
        booster.shoulderParticles = new List<ParticleSystem>();
        // The hit, block and parry effects are children of the root, like deathFX.
        booster.fxHit = Rig.Particle(root, "FXHit");
        booster.fxHitHeavy = Rig.Particle(root, "FXHitHeavy");
        booster.fxHitBreak = Rig.Particle(root, "FXHitBreak");
        booster.fxBlock = Rig.Particle(root, "FXBlock");
        booster.fxBlockBreak = Rig.Particle(root, "FXBlockBreak");
        booster.fxBlockPerfect = Rig.Particle(root, "FXBlockPerfect");
        booster.fxParry = Rig.Particle(root, "FXParry");
        booster.afterimageObject = afterimage;
        booster.renderers = new List<Renderer>();
        booster.skinnedRenderers = new List<SkinnedMeshRenderer>();
        // The overload effect belongs to PlayerBoost, not to the BoosterParticle.
        boost.overloadFX = Rig.Particle(root, "OverloadFX");

        // camera rig: the pivot turns with the mouse, the camera follows behind it
        GameObject cameraBase = Rig.Child(root, "CameraBase");
        SmoothMouseLook smoothMouse = cameraBase.AddComponent<SmoothMouseLook>();
        // The camera's starting local position equals offsetFree, so the free offset holds from
        // the first frame.
        GameObject cameraObject = Rig.Child(cameraBase, "Camera", 0, 8, -25);
        Camera camera = cameraObject.AddComponent<Camera>();
        UIGameCamera gameCamera = cameraObject.AddComponent<UIGameCamera>();
        gameCamera.followRate = 10;
        gameCamera.lookRate = 10;
        gameCamera.lockLookRate = 10;
        gameCamera.offsetFree = new Vector3(0, 8, -25);
        // The two near lock offsets mirror each other on x (4 and -4). The far offset sits higher
        // and further back.
        gameCamera.offsetLockedNear = new Vector3(4, 6, -18);
        gameCamera.offsetLockedNear2 = new Vector3(-4, 6, -18);
        gameCamera.offsetLockedFar = new Vector3(3, 10, -30);
        gameCamera.lockDistanceMin = 10;
        gameCamera.lockDistanceMax = 150;
        gameCamera.mainCamera = camera;
        gameCamera.smoothMouse = smoothMouse;
        gameCamera.mainCameraBase = cameraBase.transform;
        GameObject speed = Rig.Child(cameraObject, "SpeedLines");
        UIGameSpeedLines speedLines = speed.AddComponent<UIGameSpeedLines>();
        speedLines.gameCamera = gameCamera;
        speedLines.particleSystem = Rig.Particle(speed, "SpeedLinesFX");
        gameCamera.speedLines = speedLines;

        // the HUD, and the marker over the mech ("PlayerInterface") that computer players hide
        UIGameCanvas canvas = HudPrefabs.PlayerCanvas(root.transform, health, camera, root.transform);
        // The marker is placed at y 16, four units above the capsule's top at y 12. It gets its
        // own Canvas and a "P" tag text used as UINetworkDetails.displayPing.
        RectTransform playerInterface = HudPrefabs.Ui(root.transform, "PlayerInterface");
        playerInterface.localPosition = new Vector3(0, 16, 0);
        playerInterface.gameObject.AddComponent<Canvas>();
        playerInterface.gameObject.AddComponent<UINetworkDetails>().displayPing = Build.Text("PlayerTag", playerInterface, "P");
        gameCamera.playerCanvas = canvas;
        // This reads the reticule built by HudPrefabs.PlayerCanvas, so it has to come after the
        // canvas exists.
        gameCamera.lockSprite = canvas.reticuleDisplay.reticuleLock.GetComponent<Image>();

        network.mechObject = mech;
        network.playerGameCanvas = canvas;
        // The field is set by name through reflection. If the name does not match a field,
        // GetField returns null and SetValue throws.
        Rig.Set(network, "engine", engine);
        playerCamera.localCamera = camera;
        playerCamera.playerGameCamera = gameCamera;
        playerCamera.playerGameCanvas = canvas;
        movement.playerGameCamera = gameCamera;
        movement.playerGameCanvas = canvas;
    }
}

// Sends the animation events that Unity's clips hold: when the animator's current state passes a cue's normalized time, the cue's message goes to this object.
// A state whose clip has run out goes back to the default state, as the controller's exit transitions do; a clip whose cues run on past its end loops.
public class AnimationEvents : MonoBehaviour
{
    [Serializable]
    public class Cue
    {
        /// <summary>
        /// This is the clip name the cue belongs to. It is compared with the name of layer 0's
        /// current clip.
        /// </summary>
        public string state;
        /// <summary>
        /// The time is normalized: 0 is the start and 1 is one full pass of the state.
        /// </summary>
        public float time;
        /// <summary>
        /// The method name passed to SendMessage. No receiver is required, so an unmatched name is
        /// ignored.
        /// </summary>
        public string message;
    }

    public Animator animator;
    public string defaultState;
    public List<Cue> cues = new List<Cue>();

    /// <summary>
    /// The clip name seen at the last LateUpdate. Null forces the next frame to treat the clip as
    /// newly started.
    /// </summary>
    private string state;
    /// <summary>
    /// The normalized time at the last LateUpdate. A cue fires when it lies in the interval (last,
    /// current].
    /// </summary>
    private float last;

    public void Add(string state, float time, string message)
    {
        cues.Add(new Cue { state = state, time = time, message = message });
    }

    /// <summary>
    /// Clears the remembered clip so a re-enabled object restarts its cue window. It replays
    /// defaultState from 0 when one is set.
    /// </summary>
    void OnEnable()
    {
        state = null;
        if (!string.IsNullOrEmpty(defaultState)) animator.Play(defaultState, -1, 0f);
    }

    void LateUpdate()
    {
        // Reads layer 0's first clip. Controller names every clip after its state, so this name
        // also serves as the state name for IsName below.
        string current = animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        float time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // A time lower than last means the same state restarted, so its cues may fire again.
        // Resetting last to -1 lets cues at 0 fire on the first frame.
        if (current != state || time < last)
        {
            state = current;
            last = -1f;
        }
        // Enumerates a copy, so a message handler that adds cues cannot break the loop.
        foreach (Cue cue in cues.ToArray())
        {
            // With last 0.3 and time 0.38, a cue at 0.35 fires once. On the next frame last
            // becomes 0.38, so that cue does not fire again.
            if (cue.state == state && cue.time > last && cue.time <= time) gameObject.SendMessage(cue.message, SendMessageOptions.DontRequireReceiver);
        }
        last = time;
        string idle = defaultState ?? "";
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        // A state at normalizedTime 1 or more goes back to the idle state, unless it has a cue
        // past 1. For example, qb at 1.02, whose cues sit at 0 and 0.9, is sent to idle. The state
        // != idle test keeps idle itself from being restarted every frame.
        if (state != idle && info.IsName(state) && info.normalizedTime >= 1f && !cues.Exists(c => c.state == state && c.time > 1f)) animator.Play(idle, -1, 0f);
    }
}

// The mech's animator holds a clip for each animation its loaded weapons play, as the game's animator controller does.
public class MechAnimator : MonoBehaviour
{
    public Animator animator;
    public AnimationEvents events;

    /// <summary>
    /// Collects animation names from every WeaponComponent under the root, inactive ones included,
    /// and rebuilds the controller with them.
    /// </summary>
    void Start()
    {
        HashSet<string> names = new HashSet<string>();
        foreach (WeaponComponent c in transform.root.GetComponentsInChildren<WeaponComponent>(true)) Rig.Strings(c, names);
        // String fields that were left unset contribute null or empty names, and those would
        // otherwise become clips.
        names.RemoveWhere(string.IsNullOrEmpty);
        animator.runtimeAnimatorController = MechPrefab.Controller(names);
        foreach (string name in names)
        {
            var kind = MechPrefab.WeaponKind(name);
            // This is the same filter Controller applies, so cues are added only for weapon clips
            // that got a known kind's length.
            if (kind.prefix != null && !MechPrefab.IsBaseState(name))
            {
                // The cues take the clip's own name, so a clip such as "fireRifle" gets the "fire"
                // kind's SpawnProjectile at 0.25.
                foreach (var e in kind.events) events.Add(name, e.time, e.message);
            }
        }
    }
}

// Small helpers shared by the map, mech and HUD builders.
internal static class Rig
{
    /// <summary>
    /// The position is local to the parent, so callers give offsets from the parent bone.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Build.Object(name, parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static ParticleSystem Particle(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        // The renderer is added before the ParticleSystem, and only the ParticleSystem is
        // returned.
        go.AddComponent<ParticleSystemRenderer>();
        return go.AddComponent<ParticleSystem>();
    }

    public static void Colors(WeaponColor color, params Renderer[] renderers)
    {
        // Copies the passed renderers into a new list. Every other colour list starts empty, not
        // null.
        color.renderers = new List<Renderer>(renderers);
        color.particles = new List<ParticleSystem>();
        color.addAccent = new List<Renderer>();
        color.addGlow = new List<Renderer>();
        color.trails = new List<MeleeWeaponTrail>();
    }

    public static void Set(object target, string field, object value)
    {
        // Matches public and non-public instance fields by exact name. A wrong name makes GetField
        // return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // Collects the animation names in a component's string fields (and string arrays, and the attack sets' animations).
    public static void Strings(object target, HashSet<string> names, int depth = 0)
    {
        // The depth cap stops recursion two levels below the component, which also ends any loop
        // through objects that reference each other.
        if (target == null || depth > 2) return;
        // Walks the type and its bases while they belong to the game's own assembly. This stops
        // before the engine's MonoBehaviour and Component fields.
        for (Type t = target.GetType(); t != null && t.Assembly.GetName().Name == "Assembly-CSharp"; t = t.BaseType)
        {
            // DeclaredOnly means each base level yields only its own fields, so none is read
            // twice.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object value = f.GetValue(target);
                // Only strings in fields whose name contains "anim" in any case count, such as
                // attackAnimation or animName. AnimationClip fields count whatever their name.
                // Nested [Serializable] non-enum types from the same assembly are searched
                // recursively.
                if (value is string s && f.Name.IndexOf("anim", StringComparison.OrdinalIgnoreCase) >= 0) names.Add(s);
                else if (value is string[] a && f.Name.IndexOf("anim", StringComparison.OrdinalIgnoreCase) >= 0) names.UnionWith(a);
                else if (value is AnimationClip clip) names.Add(clip.name);
                else if (value != null && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly == t.Assembly && !f.FieldType.IsEnum) Strings(value, names, depth + 1);
            }
        }
    }
}
