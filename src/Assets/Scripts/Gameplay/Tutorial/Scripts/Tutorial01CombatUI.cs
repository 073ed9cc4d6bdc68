/*
 * Builds and refreshes the combat tutorial's on-screen checklists for whichever input device the
 * player is using. It reads the active device from Rewired player 1. It then turns gamepad
 * bindings into sprites, or keyboard bindings into cyan bracketed text, and assembles
 * per-objective prompt sequences of text, sprites and "+" joiners for each ChecklistObjective. The
 * tutorial driver calls Initialize once, then one Show...List method per stage. Each of these
 * hides the other lists, redraws titles and prompts for the current device, staggers the entry
 * animations and scrolls that stage's message. The On... methods forward progress fractions to
 * single objectives.
 */
using Rewired;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial01CombatUI : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Keyboard binding sources read by InitAsMKB: PosZ and NegZ feed the forward and back prompts,
    /// PosX and NegX feed right and left.
    /// </summary>
    [Header("KBM Input Maps")]
    [SerializeField]
    OptionsTriggerKeyboard kbmPosZKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmNegZKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmPosXKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmNegXKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmShoulderKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmRearKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmRightHandKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmLeftHandKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmRightSpecialKeybind;
    [SerializeField]
    OptionsTriggerKeyboard kbmLeftSpecialKeybind;

    /// <summary>
    /// Gamepad binding sources; InitAsGamepad parses the hand, shoulder and rear ones into sprites.
    /// </summary>
    [Header("Gamepad Input Maps")]
    [SerializeField]
    OptionsTriggerGamepad gpdShoulderKeybind;
    [SerializeField]
    OptionsTriggerGamepad gpdRearKeybind;
    [SerializeField]
    OptionsTriggerGamepad gpdRightHandKeybind;
    [SerializeField]
    OptionsTriggerGamepad gpdLeftHandKeybind;
    [SerializeField]
    OptionsTriggerGamepad gpdRightSpecialKeybind;
    [SerializeField]
    OptionsTriggerGamepad gpdLeftSpecialKeybind;

    [Header("Gamepad Sprite Dictionary")]
    [SerializeField]
    MixedMediaGamepadDictionary spriteDictionary;

    /// <summary>
    /// One checklist entry per move tracked by Tutorial01Combat; each On... method below updates
    /// exactly one of them.
    /// </summary>
    [Header("Melee Wep")]
    [SerializeField]
    ChecklistObjective hasAtkForward;
    [SerializeField]
    ChecklistObjective hasAtkBack;
    [SerializeField]
    ChecklistObjective hasAtkLeft;
    [SerializeField]
    ChecklistObjective hasAtkRight;
    [SerializeField]
    ChecklistObjective hasAtkNeutral;
    [SerializeField]
    ChecklistObjective hasMeleeSpecial;

    [Header("Ranged Wep")]
    [SerializeField]
    ChecklistObjective hasShoot;
    [SerializeField]
    ChecklistObjective hasReloaded;

    [Header("Aux Weapons")]
    [SerializeField]
    ChecklistObjective hasAtkShoulder;
    [SerializeField]
    ChecklistObjective hasAtkRear;

    /// <summary>
    /// Parents of the three stage checklists; after any Show...List call only one of them is
    /// active.
    /// </summary>
    [Header("Checklist Holders")]
    [SerializeField]
    GameObject meleeList;
    [SerializeField]
    GameObject handRangedList;
    [SerializeField]
    GameObject auxRangedList;

    [Header("Text Helper")]
    [SerializeField]
    TutorialScript script;
    [SerializeField]
    TextScroller textScroller;

    /// <summary>
    /// Objectives animated in array order when their list opens, each one 0.1 s after the previous.
    /// </summary>
    [Header("Animated Objectives")]
    [SerializeField]
    AnimatedObjective[] meleeObjectives;
    [SerializeField]
    AnimatedObjective[] handRangedObjectives;
    [SerializeField]
    AnimatedObjective[] auxRangedObjectives;

    /// <summary>
    /// Gamepad prompt sprites; InitAsGamepad overwrites all ten when a joystick is detected, so
    /// inspector values show only if it never runs.
    /// </summary>
    [Header("GamePad Sprites")]
    [SerializeField]
    Sprite sprite_LS_Forward;
    [SerializeField]
    Sprite sprite_LS_Left;
    [SerializeField]
    Sprite sprite_LS_Back;
    [SerializeField]
    Sprite sprite_LS_Right;
    [SerializeField]
    Sprite sprite_RightHand;
    [SerializeField]
    Sprite sprite_LeftHand;
    [SerializeField]
    Sprite sprite_RightSpcl;
    [SerializeField]
    Sprite sprite_LeftSpcl;
    [SerializeField]
    Sprite sprite_Shoulder;
    [SerializeField]
    Sprite sprite_Back;

    /// <summary>
    /// Decides sprite versus text in every MixedMedia_ method: Joystick takes the sprite branch,
    /// and any other type takes the text branch.
    /// </summary>
    public ControlListener controlListener; 
    public ControllerType controlType;
    public Action<ControllerType> onSwitchControlType;

    /// <summary>
    /// Keys passed to L.LString; they are public fields, so each instance can point at different
    /// entries.
    /// </summary>
    [Header("Localization")]
    public string tutorial_WhileMoving = "tutorial_WhileMoving";
    public string tutorial_Hold = "tutorial_Hold";
    public string tutorial_Tap = "tutorial_Tap";
    public string tutorial_LockedOn = "tutorial_LockedOn";
    public string tutorial_LockedOff = "tutorial_LockedOff";

    public string tutorial_FMelee = "tutorial_FMelee";
    public string tutorial_NMelee = "tutorial_NMelee";
    public string tutorial_BMelee = "tutorial_BMelee";
    public string tutorial_LMelee = "tutorial_LMelee";
    public string tutorial_RMelee = "tutorial_RMelee";

    public string tutorial_RSpecial = "tutorial_RSpecial";
    public string tutorial_LReload = "tutorial_LReload";
    public string tutorial_LShoot = "tutorial_LShootRMelee";

    public string tutorial_Shoulder = "tutorial_Shoulder";
    public string tutorial_Rear = "tutorial_Rear";

    /// <summary>
    /// Each getter calls L.LString on every read, so the texts are fetched again whenever displays
    /// are rebuilt.
    /// </summary>
    string GetString_WhileMoving { get { return L.LString(tutorial_WhileMoving).value; } }
    string GetString_Hold { get { return L.LString(tutorial_Hold).value; } }
    string GetString_Tap { get { return L.LString(tutorial_Tap).value; } }
    string GetString_LockedOn { get { return L.LString(tutorial_LockedOn).value; } }
    string GetString_LockedOff { get { return L.LString(tutorial_LockedOff).value; } }

    string GetString_FMelee { get { return L.LString(tutorial_FMelee).value; } }
    string GetString_BMelee { get { return L.LString(tutorial_BMelee).value; } }
    string GetString_LMelee { get { return L.LString(tutorial_LMelee).value; } }
    string GetString_RMelee { get { return L.LString(tutorial_RMelee).value; } }
    string GetString_NMelee { get { return L.LString(tutorial_NMelee).value; } }

    string GetString_RSpecial { get { return L.LString(tutorial_RSpecial).value; } }
    string GetString_LReload { get { return L.LString(tutorial_LReload).value; } }
    string GetString_LShoot { get { return L.LString(tutorial_LShoot).value; } }

    string GetString_Shoulder { get { return L.LString(tutorial_Shoulder).value; } }
    string GetString_Rear { get { return L.LString(tutorial_Rear).value; } }

    #endregion

    #region Input Maps

    /// <summary>
    /// Keyboard prompt strings filled by InitAsMKB. They stay empty until it runs, and they keep
    /// their last values if the device later switches to gamepad.
    /// </summary>
    string forwardBindDisplay = string.Empty;
    string backBindDisplay = string.Empty;
    string rightBindDisplay = string.Empty;
    string leftBindDisplay = string.Empty;

    string backDisplay = string.Empty;
    string shoulderDisplay = string.Empty;
    string leftHandDisplay = string.Empty;
    string rightSpecialDisplay = string.Empty;
    string leftSpecialDisplay = string.Empty;

    string attackDisplay = string.Empty;

    /// <summary>
    /// Stick directions come from fixed dictionary entries. Hand, shoulder and rear sprites are
    /// parsed from the player's current gamepad bindings, so a rebind shows up the next time this
    /// runs.
    /// </summary>
    void InitAsGamepad()
    {
        sprite_LS_Forward = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Forward);
        sprite_LS_Left = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Left);
        sprite_LS_Back = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Back);
        sprite_LS_Right = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Right);

        sprite_RightHand = spriteDictionary.GetParsedSprite(gpdRightHandKeybind.GetKeybindValue());
        // The special prompts always use the dictionary's RT and LT sprites, whatever the gamepad
        // bindings are.
        sprite_RightSpcl = spriteDictionary.button_RT;

        sprite_LeftSpcl = spriteDictionary.button_LT;
        sprite_LeftHand = spriteDictionary.GetParsedSprite(gpdLeftHandKeybind.GetKeybindValue());

        sprite_Shoulder = spriteDictionary.GetParsedSprite(gpdShoulderKeybind.GetKeybindValue());
        sprite_Back = spriteDictionary.GetParsedSprite(gpdRearKeybind.GetKeybindValue());
    }
    /// <summary>
    /// Wraps each keyboard binding as rich text; for example, a forward key reading W becomes
    /// "&lt;color=cyan&gt;[W]&lt;/color&gt;". The attack prompt uses the right-hand binding.
    /// </summary>
    void InitAsMKB()
    {
        forwardBindDisplay = "<color=cyan>";
        forwardBindDisplay += "[" + kbmPosZKeybind.GetKeybindValue() + "]";
        forwardBindDisplay += "</color>";

        leftBindDisplay = "<color=cyan>";
        leftBindDisplay += "[" + kbmNegXKeybind.GetKeybindValue() + "]";
        leftBindDisplay += "</color>";

        backBindDisplay = "<color=cyan>";
        backBindDisplay += "[" + kbmNegZKeybind.GetKeybindValue()  + "]";
        backBindDisplay += "</color>";

        rightBindDisplay = "<color=cyan>";
        rightBindDisplay += "[" + kbmPosXKeybind.GetKeybindValue() + "]";
        rightBindDisplay += "</color>";

        attackDisplay = "<color=cyan>";
        attackDisplay += "[" + kbmRightHandKeybind.GetKeybindValue() + "]";
        attackDisplay += "</color>";

        rightSpecialDisplay = "<color=cyan>";
        rightSpecialDisplay += "[" + kbmRightSpecialKeybind.GetKeybindValue() + "]";
        rightSpecialDisplay += "</color>";

        leftSpecialDisplay = "<color=cyan>";
        leftSpecialDisplay += "[" + kbmLeftSpecialKeybind.GetKeybindValue() + "]";
        leftSpecialDisplay += "</color>";

        leftHandDisplay = "<color=cyan>";
        leftHandDisplay += "[" + kbmLeftHandKeybind.GetKeybindValue() + "]";
        leftHandDisplay += "</color>";

        shoulderDisplay = "<color=cyan>";
        shoulderDisplay += "[" + kbmShoulderKeybind.GetKeybindValue() + "]";
        shoulderDisplay += "</color>";

        backDisplay = "<color=cyan>";
        backDisplay += "[" + kbmRearKeybind.GetKeybindValue() + "]";
        backDisplay += "</color>";
    }

    /// <summary>
    /// Directional melee prompt of four entries: the hold text, the direction input, "+", then the
    /// right-hand attack. On keyboard with forward bound to W, the second entry is
    /// "&lt;color=cyan&gt;[W]&lt;/color&gt;". The back, right and left variants differ only in the
    /// direction input.
    /// </summary>
    List<MixedMedia> MixedMedia_ForwardAttack()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        mixed.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_LS_Forward));
        }
        else
        {
            mixed.Add(new MixedMedia(forwardBindDisplay));
        }
        mixed.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_RightHand));
        }
        else
        {
            mixed.Add(new MixedMedia(attackDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_BackAttack()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        mixed.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_LS_Back));
        }
        else
        {
            mixed.Add(new MixedMedia(backBindDisplay));
        }
        mixed.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_RightHand));
        }
        else
        {
            mixed.Add(new MixedMedia(attackDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_RightAttack()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        mixed.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_LS_Right));
        }
        else
        {
            mixed.Add(new MixedMedia(rightBindDisplay));
        }
        mixed.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_RightHand));
        }
        else
        {
            mixed.Add(new MixedMedia(attackDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_LeftAttack()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        mixed.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_LS_Left));
        }
        else
        {
            mixed.Add(new MixedMedia(leftBindDisplay));
        }
        mixed.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_RightHand));
        }
        else
        {
            mixed.Add(new MixedMedia(attackDisplay));
        }
        return mixed;
    }

    /// <summary>
    /// The neutral attack is the right-hand attack alone, so its list has a single entry.
    /// </summary>
    List<MixedMedia> MixedMedia_NeutralAttack()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_RightHand));
        }
        else
        {
            mixed.Add(new MixedMedia(attackDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_RightSpecial()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_RightSpcl));
        }
        else
        {
            mixed.Add(new MixedMedia(rightSpecialDisplay));
        }
        return mixed;
    }

    /// <summary>
    /// Also used for the reload objective, so reloading is prompted with the left special input (LT
    /// on gamepad).
    /// </summary>
    List<MixedMedia> MixedMedia_LeftSpecial()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_LeftSpcl));
        }
        else
        {
            mixed.Add(new MixedMedia(leftSpecialDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_ShootLeftHand()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_LeftHand));
        }
        else
        {
            mixed.Add(new MixedMedia(leftHandDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_ShootShoulder()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_Shoulder));
        }
        else
        {
            mixed.Add(new MixedMedia(shoulderDisplay));
        }
        return mixed;
    }

    List<MixedMedia> MixedMedia_ShootBack()
    {
        List<MixedMedia> mixed = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
        {
            mixed.Add(new MixedMedia(sprite_Back));
        }
        else
        {
            mixed.Add(new MixedMedia(backDisplay));
        }
        return mixed;
    }

    #endregion

    /// <summary>
    /// Detects the current control type from the last active controller or the connected gamepads
    /// </summary>
    void GetControlType()
    {
        // Device detection looks only at Rewired player 1.
        Controller lastActiveController = GameSession.Instance.GetRewiredPlayer(1).controllers.GetLastActiveController();
        int numGamepads = GameSession.Instance.GetRewiredPlayer(1).controllers.joystickCount;

        // If no controller has been used yet, any connected joystick selects gamepad prompts;
        // otherwise keyboard is assumed.
        if (lastActiveController == null)
        {
            if (numGamepads > 0)
            {
                controlType = ControllerType.Joystick;
            }
            else
            {
                controlType = ControllerType.Keyboard;
            }
        }
        else
        {
            // Mouse is folded into Keyboard so mouse users get keyboard prompts; any other type is
            // kept as reported.
            controlType = lastActiveController.type == ControllerType.Mouse ? ControllerType.Keyboard : lastActiveController.type;
        }
    }

    /// <summary>
    /// Refreshes controlType and rebuilds only the matching prompt data: sprites for Joystick,
    /// strings for Keyboard. Any other type leaves both sets as they were, and the MixedMedia_
    /// methods then use the keyboard strings.
    /// </summary>
    public void DetectInputMode()
    {
        GetControlType();
        if (controlType == ControllerType.Joystick)
        {
            InitAsGamepad();
        }
        else if (controlType == ControllerType.Keyboard)
        {
            InitAsMKB();
        }
    }

    /// <summary>
    /// Activates the cursor, stores the given type and reruns Initialize. Initialize calls
    /// GetControlType, so controlType ends up as whatever Rewired reports.
    /// </summary>
    private void OnSwitchControlType(ControllerType controlType)
    {
        CursorControl.Activate();
        this.controlType = controlType;
        Initialize();
    }

    /// <summary>
    /// Re-detects the device and pushes localized titles and fresh prompt lists to all ten
    /// objectives, including those in hidden lists, so a stage shown later already matches the
    /// current device.
    /// </summary>
    public void ReinitializeDisplays()
    {
        DetectInputMode();

        hasAtkForward.ReinitializeDisplay(GetString_FMelee, MixedMedia_ForwardAttack());
        hasAtkRight.ReinitializeDisplay(GetString_RMelee, MixedMedia_RightAttack());
        hasAtkLeft.ReinitializeDisplay(GetString_LMelee, MixedMedia_LeftAttack());
        hasAtkBack.ReinitializeDisplay(GetString_BMelee, MixedMedia_BackAttack());
        hasAtkNeutral.ReinitializeDisplay(GetString_NMelee, MixedMedia_NeutralAttack());
        hasMeleeSpecial.ReinitializeDisplay(GetString_RSpecial, MixedMedia_RightSpecial());

        hasShoot.ReinitializeDisplay(GetString_LShoot, MixedMedia_ShootLeftHand());
        hasReloaded.ReinitializeDisplay(GetString_LReload, MixedMedia_LeftSpecial());

        hasAtkShoulder.ReinitializeDisplay(GetString_Shoulder, MixedMedia_ShootShoulder());
        hasAtkRear.ReinitializeDisplay(GetString_Rear, MixedMedia_ShootBack());
    }

    #region Initialize

    /// <summary>
    /// Setting the listener's onSwitchControlType to null removes every subscriber, not only this
    /// one. The objectives then get English literal titles, which the Show...List methods replace
    /// with localized ones through ReinitializeDisplays.
    /// </summary>
    public void Initialize()
    {
        GetControlType();
        controlListener.onSwitchControlType = null;

        DetectInputMode();

        hasAtkForward.Initialize("Lunging strike ", MixedMedia_ForwardAttack());
        hasAtkRight.Initialize("Right strike", MixedMedia_RightAttack());
        hasAtkLeft.Initialize("Left strike", MixedMedia_LeftAttack());
        hasAtkBack.Initialize("Backstep strike ", MixedMedia_BackAttack());
        hasAtkNeutral.Initialize("Neutral Strike ", MixedMedia_NeutralAttack());
        hasMeleeSpecial.Initialize("Right hand Special ", MixedMedia_RightSpecial());

        hasShoot.Initialize("Shoot Left hand weapon ", MixedMedia_ShootLeftHand());
        hasReloaded.Initialize("Reload Left hand weapon ", MixedMedia_LeftSpecial());

        hasAtkShoulder.Initialize("Shoot shoulder weapon ", MixedMedia_ShootShoulder());
        hasAtkRear.Initialize("Shoot back weapon ", MixedMedia_ShootBack());

    }

    #endregion

    #region On Actions

    /// <summary>
    /// percent is count/attacksToComplete from Tutorial01Combat and can exceed 1 when a move is
    /// repeated past its target.
    /// </summary>
    public void OnMeleeSpecial(float percent)
    {
        hasMeleeSpecial.UpdateChecklistObjective(percent);
    }

    public void OnMeleeForward(float percent)
    {
        hasAtkForward.UpdateChecklistObjective(percent);
    }

    public void OnMeleeBack(float percent)
    {
        hasAtkBack.UpdateChecklistObjective(percent);
    }

    public void OnMeleeLeft(float percent)
    {
        hasAtkLeft.UpdateChecklistObjective(percent);
    }

    public void OnMeleeRight(float percent)
    {
        hasAtkRight.UpdateChecklistObjective(percent);
    }

    public void OnMeleeNeutral(float percent)
    {
        hasAtkNeutral.UpdateChecklistObjective(percent);
    }

    public void OnHandShoot(float percent)
    {
        hasShoot.UpdateChecklistObjective(percent);
    }

    public void OnHandReload(float percent)
    {
        hasReloaded.UpdateChecklistObjective(percent);
    }

    public void OnShoulderShoot(float percent)
    {
        hasAtkShoulder.UpdateChecklistObjective(percent);
    }

    public void OnRearShoot(float percent)
    {
        hasAtkRear.UpdateChecklistObjective(percent);
    }

    #endregion

    #region Lists

    public void HideAllLists()
    {
        meleeList.SetActive(false);
        handRangedList.SetActive(false);
        auxRangedList.SetActive(false);
    }

    /// <summary>
    /// Hides everything first so only the melee list is active, starts its staggered animation,
    /// refreshes prompts, then scrolls stage 0's message. script.tutorialStages needs at least one
    /// entry here and at least three for ShowAuxList.
    /// </summary>
    public void ShowMeleeList()
    {
        HideAllLists();
        meleeList.SetActive(true);
        StartCoroutine(AnimateMeleeList());
        ReinitializeDisplays();

        string scrString = L.LString(script.tutorialStages[0].messageScript).value;
        textScroller.ScrollWithString(scrString, 0);
    }

    /// <summary>
    /// Same steps as ShowMeleeList, using stage 1's message.
    /// </summary>
    public void ShowRangedList()
    {
        HideAllLists();
        handRangedList.SetActive(true);
        StartCoroutine(AnimateHandRangedList());
        ReinitializeDisplays();

        string scrString = L.LString(script.tutorialStages[1].messageScript).value;
        textScroller.ScrollWithString(scrString, 0);
    }

    /// <summary>
    /// Uses stage 2's message, and refreshes displays before activating the list rather than after.
    /// </summary>
    public void ShowAuxList()
    {
        HideAllLists();
        ReinitializeDisplays();
        auxRangedList.SetActive(true);
        StartCoroutine(AnimateAuxRangedList());

        string scrString = L.LString(script.tutorialStages[2].messageScript).value;
        textScroller.ScrollWithString(scrString, 0);
    }

    /// <summary>
    /// All objectives are reset before any enters; then one enters per 0.1 s, so with six
    /// objectives the last starts 0.6 s after the list opens. The coroutine runs on this component,
    /// so hiding meleeList does not stop it.
    /// </summary>
    IEnumerator AnimateMeleeList()
    {
        for (int i = 0; i < meleeObjectives.Length; i++)
        {
            meleeObjectives[i].Initalize();
        }
        for (int i = 0; i < meleeObjectives.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            meleeObjectives[i].PlayEnterAnimation();
        }
    }

    /// <summary>
    /// Same staggered entry as AnimateMeleeList for the hand-ranged objectives.
    /// </summary>
    IEnumerator AnimateHandRangedList()
    {
        for (int i = 0; i < handRangedObjectives.Length; i++)
        {
            handRangedObjectives[i].Initalize();
        }
        for (int i = 0; i < handRangedObjectives.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            handRangedObjectives[i].PlayEnterAnimation();
        }
    }

    /// <summary>
    /// Same staggered entry for the aux objectives.
    /// </summary>
    IEnumerator AnimateAuxRangedList()
    {
        for (int i = 0; i < auxRangedObjectives.Length; i++)
        {
            auxRangedObjectives[i].Initalize();
        }
        for (int i = 0; i < auxRangedObjectives.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            auxRangedObjectives[i].PlayEnterAnimation();
        }
    }

    #endregion
}
