/*
 * Builds and updates the on-screen checklist for a movement tutorial with four stages: base
 * movement, boosted movement, dodges and lock-on. It reads the last active Rewired controller of
 * player 1 to choose between gamepad sprites and keyboard key labels. It then rebuilds every
 * ChecklistObjective row as a localized label followed by a MixedMedia sequence of text, sprites
 * and key strings. Outside callers feed progress values through the Update methods. They switch
 * stages through the Show methods, each of which hides the other lists, staggers the entry
 * animations and scrolls the matching stage message. The display fields are shared state written
 * by the Init methods and read by the MixedMedia builders, so an Init method must run before any
 * builder.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial00MovementUI : MonoBehaviour
{
    [Header("KBM Input Maps")]
    [SerializeField] OptionsTriggerKeyboard kbmPosZKeybind;
    [SerializeField] OptionsTriggerKeyboard kbmNegZKeybind;
    [SerializeField] OptionsTriggerKeyboard kbmPosXKeybind;
    [SerializeField] OptionsTriggerKeyboard kbmNegXKeybind;
    [SerializeField] OptionsTriggerKeyboard kbmBoostKeybind;
    [SerializeField] OptionsTriggerKeyboard kbmLockKeybind;

    [Header("Gamepad Input Maps")]
    [SerializeField] OptionsTriggerGamepad gpdBoostKeybind;
    [SerializeField] OptionsTriggerGamepad gpdLockKeybind;

    [Header("Gamepad Sprite Dictionary")]
    [SerializeField] MixedMediaGamepadDictionary spriteDictionary;

    /// <summary>
    /// Set together by InitAsMKB from the localized hold or tap word plus the boost key label; the
    /// MixedMedia builders take the localized word directly instead.
    /// </summary>
    private string holdDisplay;
    private string tapDisplay;
    private string anyMoveDisplay;

    [Header("BaseMovement")]
    [SerializeField] ChecklistObjective baseForward;
    [SerializeField] ChecklistObjective baseBack;
    [SerializeField] ChecklistObjective baseRight;
    [SerializeField] ChecklistObjective baseLeft;

    [Header("BoostedMovement")]
    [SerializeField] ChecklistObjective boostedForward;
    [SerializeField] ChecklistObjective boostedBack;
    [SerializeField] ChecklistObjective boostedRight;
    [SerializeField] ChecklistObjective boostedLeft;
    [SerializeField] ChecklistObjective boostedUp;

    [Header("Dodges")]
    [SerializeField] ChecklistObjective dodgeDirectinoal;
    [SerializeField] ChecklistObjective dodgeUp;

    [Header("Lockon")]
    [SerializeField] ChecklistObjective lockedOn;
    [SerializeField] ChecklistObjective lockedOff;

    [Header("Checklist Holders")]
    [SerializeField] GameObject baseMovementList;
    [SerializeField] GameObject boostedMovementList;
    [SerializeField] GameObject dodgeMovementList;
    [SerializeField] GameObject lockonMovementList;

    [Header("Text Helper")]
    [SerializeField] TutorialScript script;
    [SerializeField] TextScroller textScroller;

    [Header("Animated Objectives")]
    [SerializeField] AnimatedObjective[] baseMoveObjectives;
    [SerializeField] AnimatedObjective[] boostMoveObjectives;
    [SerializeField] AnimatedObjective[] dodgeObjectives;
    [SerializeField] AnimatedObjective[] lockonObjectives;

    [Header("GamePad Sprites")]
    [SerializeField] Sprite sprite_LS_Forward;
    [SerializeField] Sprite sprite_LS_Left;
    [SerializeField] Sprite sprite_LS_Back;
    [SerializeField] Sprite sprite_LS_Right;
    [SerializeField] Sprite sprite_LS_AnyMove;
    [SerializeField] Sprite sprite_Boost;
    [SerializeField] Sprite sprite_Lockon;

    /// <summary>
    /// Initialize sets onSwitchControlType on this listener to null each time it runs.
    /// </summary>
    public ControlListener controlListener;
    public ControllerType controlType;
    public Action<ControllerType> onSwitchControlType;

    [Header("Localization")]
    public string tutorial_WhileMoving = "tutorial_WhileMoving";
    public string tutorial_Hold = "tutorial_Hold";
    public string tutorial_Tap = "tutorial_Tap";
    public string tutorial_LockedOn = "tutorial_LockedOn";
    public string tutorial_LockedOff = "tutorial_LockedOff";

    public string tutorial_BoostForward = "tutorial_BoostForward";
    public string tutorial_BoostLeft = "tutorial_BoostLeft";
    public string tutorial_BoostRight = "tutorial_BoostRight";
    public string tutorial_BoostBack = "tutorial_BoostBack";
    public string tutorial_BoostUp = "tutorial_BoostUp";

    public string tutorial_MoveForward = "tutorial_MoveForward";
    public string tutorial_MoveLeft = "tutorial_MoveLeft";
    public string tutorial_MoveRight = "tutorial_MoveRight";
    public string tutorial_MoveBack = "tutorial_MoveBack";

    public string tutrial_Dodge = "tutorial_Dodge";

    public string tutrial_Jump = "tutorial_Jump";

    public string tutrial_Lock = "tutorial_Lock";
    public string tutrial_Unlock = "tutorial_Unlock";


    /// <summary>
    /// Keyboard labels built by InitAsMKB. They stay empty until it runs, so a keyboard row built
    /// before then shows no key.
    /// </summary>
    string forwardBindDisplay = string.Empty;
    string backBindDisplay = string.Empty;
    string rightBindDisplay = string.Empty;
    string leftBindDisplay = string.Empty;
    string boostDisplay = string.Empty;
    string lockOnDisplay = string.Empty;
    string lockOffDisplay = string.Empty;
    /// <summary>
    /// Each property runs a fresh lookup on every read, so a language change shows up on the next
    /// display rebuild without any caching here.
    /// </summary>
    string GetString_WhileMoving => L.LString(tutorial_WhileMoving).value;
    string GetString_Hold => L.LString(tutorial_Hold).value;
    string GetString_Tap => L.LString(tutorial_Tap).value;

    string GetString_LockedOn => L.LString(tutorial_LockedOn).value;
    string GetString_LockedOff => L.LString(tutorial_LockedOff).value;

    string GetString_BoostForward => L.LString(tutorial_BoostForward).value;
    string GetString_BoostBack => L.LString(tutorial_BoostBack).value;
    string GetString_BoostLeft => L.LString(tutorial_BoostLeft).value;
    string GetString_BoostRight => L.LString(tutorial_BoostRight).value;
    string GetString_BoostUp => L.LString(tutorial_BoostUp).value;

    string GetString_MoveForward => L.LString(tutorial_MoveForward).value;
    string GetString_MoveBack => L.LString(tutorial_MoveBack).value;
    string GetString_MoveLeft => L.LString(tutorial_MoveLeft).value;
    string GetString_MoveRight => L.LString(tutorial_MoveRight).value;

    string GetString_Dodge => L.LString(tutrial_Dodge).value;
    string GetString_Jump => L.LString(tutrial_Jump).value;

    string GetString_Lock => L.LString(tutrial_Lock).value;
    string GetString_Unlock => L.LString(tutrial_Unlock).value;

    /// <summary>
    /// Fills the sprite fields that the builders use when controlType is Joystick; the keyboard
    /// label strings keep whatever values they already had.
    /// </summary>
    void InitAsGamepad()
    {
        sprite_LS_Forward = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Forward);
        sprite_LS_Left = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Left);
        sprite_LS_Back = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Back);
        sprite_LS_Right = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Right);
        sprite_LS_AnyMove = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.leftStick_Any);

        // The boost and lock sprites follow the player's current gamepad bindings, parsed through
        // the sprite dictionary, while the stick sprites are fixed directions.
        sprite_Boost = spriteDictionary.GetParsedSprite(gpdBoostKeybind.GetKeybindValue());
        sprite_Lockon = spriteDictionary.GetParsedSprite(gpdLockKeybind.GetKeybindValue());
        // When no sprite matches the current lock binding, the right stick click sprite is shown
        // instead; the boost sprite has no such fallback and may stay null.
        if (sprite_Lockon == null)
            sprite_Lockon = spriteDictionary.GetStickSprite(MixedMediaGamepadDictionary.StickSprite.rightStick_Click);
    }

    /// <summary>
    /// Wraps each current keyboard binding in cyan rich-text brackets, so a bind value of X becomes
    /// &lt;color=cyan&gt;[X]&lt;/color&gt;.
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
        backBindDisplay += "[" + kbmNegZKeybind.GetKeybindValue() + "]";
        backBindDisplay += "</color>";

        rightBindDisplay = "<color=cyan>";
        rightBindDisplay += "[" + kbmPosXKeybind.GetKeybindValue() + "]";
        rightBindDisplay += "</color>";

        boostDisplay = "<color=cyan>";
        boostDisplay += "[" + kbmBoostKeybind.GetKeybindValue() + "]";
        boostDisplay += "</color>";

        lockOnDisplay = "<color=cyan>";
        lockOnDisplay += "[" + kbmLockKeybind.GetKeybindValue() + "]";
        lockOnDisplay += "</color>";

        // Lock on and lock off read the same lock key, so both strings end up identical.
        lockOffDisplay = "<color=cyan>";
        lockOffDisplay += "[" + kbmLockKeybind.GetKeybindValue() + "]";
        lockOffDisplay += "</color>";

        // Both strings start empty, so calling InitAsMKB again rebuilds them rather than appending
        // a second copy.
        holdDisplay = string.Empty;
        holdDisplay += GetString_Hold + " " + boostDisplay;

        tapDisplay = string.Empty;
        tapDisplay += GetString_Tap + " " + boostDisplay;

        anyMoveDisplay = "(" + forwardBindDisplay + "/" + leftBindDisplay + "/" + backBindDisplay + "/" + rightBindDisplay + "/)";

        // The string assigned last wins, so anyMoveDisplay holds the localized while-moving text.
        // The keyboard dodge row therefore shows that text instead of a key.
        anyMoveDisplay = GetString_WhileMoving;

    }

    /// <summary>
    /// The four base movement builders produce two items, the localized hold word and then the
    /// direction's stick sprite on a joystick or its key label otherwise; any controller type other
    /// than Joystick takes the key label.
    /// </summary>
    List<MixedMedia> MixedMedia_Forward()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Forward));
        else
            l.Add(new MixedMedia(forwardBindDisplay));
        return l;
    }

    List<MixedMedia> MixedMedia_Back()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Back));
        else
            l.Add(new MixedMedia(backBindDisplay));
        return l;
    }
    List<MixedMedia> MixedMedia_Right()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Right));
        else
            l.Add(new MixedMedia(rightBindDisplay));
        return l;
    }
    List<MixedMedia> MixedMedia_Left()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Left));
        else
            l.Add(new MixedMedia(leftBindDisplay));
        return l;
    }
    /// <summary>
    /// The boosted builders put the direction first, then a literal plus sign, the hold word and
    /// the boost input. On a keyboard this reads as the forward key, then "+", then hold, then the
    /// boost key.
    /// </summary>
    List<MixedMedia> MixedMedia_BoostForward()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Forward));
        else
            l.Add(new MixedMedia(forwardBindDisplay));
        l.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }
    List<MixedMedia> MixedMedia_BoostBack()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Back));
        else
            l.Add(new MixedMedia(backBindDisplay));
        l.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }
    List<MixedMedia> MixedMedia_BoostRight()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Right));
        else
            l.Add(new MixedMedia(rightBindDisplay));
        l.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }
    List<MixedMedia> MixedMedia_BoostLeft()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_Left));
        else
            l.Add(new MixedMedia(leftBindDisplay));
        l.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }
    /// <summary>
    /// Boosting upward needs no direction, so this row holds only the hold word and the boost
    /// input.
    /// </summary>
    List<MixedMedia> MixedMedia_BoostUp()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Hold, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }

    /// <summary>
    /// Same shape as a boosted direction, but it uses the any-direction stick sprite or the
    /// while-moving text and the tap word instead of hold.
    /// </summary>
    List<MixedMedia> MixedMedia_Dodge()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_LS_AnyMove));
        else
            l.Add(new MixedMedia(anyMoveDisplay));
        l.Add(new MixedMedia(null, "+", MixedMedia.MediaType.Text));
        l.Add(new MixedMedia(null, GetString_Tap, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }
    List<MixedMedia> MixedMedia_Jump()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Tap, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Boost));
        else
            l.Add(new MixedMedia(boostDisplay));
        return l;
    }

    /// <summary>
    /// Feeds the lockedOn objective: tap, the lock input, then the localized locked-on text.
    /// MixedMedia_LockOn below feeds lockedOff with the locked-off text.
    /// </summary>
    List<MixedMedia> MixedMedia_LockOff()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Tap, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Lockon));
        else
            l.Add(new MixedMedia(lockOnDisplay));
        l.Add(new MixedMedia(null, GetString_LockedOn, MixedMedia.MediaType.Text));
        return l;
    }
    List<MixedMedia> MixedMedia_LockOn()
    {
        List<MixedMedia> l = new List<MixedMedia>();
        l.Add(new MixedMedia(null, GetString_Tap, MixedMedia.MediaType.Text));
        if (controlType == ControllerType.Joystick)
            l.Add(new MixedMedia(sprite_Lockon));
        else
            l.Add(new MixedMedia(lockOffDisplay));
        l.Add(new MixedMedia(null, GetString_LockedOff, MixedMedia.MediaType.Text));
        return l;
    }


    /// <summary>
    /// Picks the controller type for player 1: the type of the last active controller, or, when
    /// none has been used yet, Joystick if any joystick is attached and Keyboard otherwise.
    /// </summary>
    void GetControlType()
    {
        // The player index 1 is passed as written; which Rewired player it maps to is decided
        // inside GameSession.
        var player = GameSession.Instance.GetRewiredPlayer(1);
        Controller cont = player.controllers.GetLastActiveController();

        int joycount = player.controllers.joystickCount;
        if(cont == null)
        {
            if (joycount > 0)
                controlType = ControllerType.Joystick;
            else
                controlType = ControllerType.Keyboard;
        }
        else
        {
            // This can also be Mouse or another Rewired type, which DetectInputMode handles
            // separately.
            controlType = cont.type;
        }
    }

    /// <summary>
    /// Re-reads the controller type and refreshes the matching display fields.
    /// </summary>
    public void DetectInputMode()
    {
        GetControlType();

        // A type other than Joystick, Keyboard or Mouse refreshes nothing, so earlier sprites and
        // labels stay as they were.
        if (controlType == ControllerType.Joystick)
        {
            InitAsGamepad();
        }
        else if(controlType == ControllerType.Keyboard || controlType == ControllerType.Mouse)
        {
            InitAsMKB();
        }
    }
    /// <summary>
    /// The assigned type lasts only until Initialize calls GetControlType, which sets it again from
    /// the last active controller.
    /// </summary>
    void OnSwitchControlType(ControllerType controlType)
    {
        CursorControl.Activate();
        this.controlType = controlType;
        Initialize();
    }


    /// <summary>
    /// Refreshes the input fields first, because every builder below reads them. It then writes all
    /// thirteen rows, including those in hidden lists, so switching stages never shows stale
    /// bindings.
    /// </summary>
    public void ReinitializeDisplays()
    {
        DetectInputMode();

        baseForward.ReinitializeDisplay(GetString_MoveForward + " ", MixedMedia_Forward());
        baseBack.ReinitializeDisplay(GetString_MoveBack + " ", MixedMedia_Back());
        baseRight.ReinitializeDisplay(GetString_MoveRight + " ", MixedMedia_Right());
        baseLeft.ReinitializeDisplay(GetString_MoveLeft + " ", MixedMedia_Left());

        boostedForward.ReinitializeDisplay(GetString_BoostForward + " ", MixedMedia_BoostForward());
        boostedBack.ReinitializeDisplay(GetString_BoostBack + " ", MixedMedia_BoostBack());
        boostedRight.ReinitializeDisplay(GetString_BoostRight + " ", MixedMedia_BoostRight());
        boostedLeft.ReinitializeDisplay(GetString_BoostLeft + " ", MixedMedia_BoostLeft());
        boostedUp.ReinitializeDisplay(GetString_BoostUp + " ", MixedMedia_BoostUp());

        dodgeDirectinoal.ReinitializeDisplay(GetString_Dodge + " ", MixedMedia_Dodge());
        dodgeUp.ReinitializeDisplay(GetString_Jump + " ", MixedMedia_Jump());

        // The crossed names are deliberate pairings: the lockedOn row takes the LockOff builder,
        // which ends with the locked-on text, and lockedOff takes the LockOn builder.
        lockedOn.ReinitializeDisplay(GetString_Lock + " ", MixedMedia_LockOff());
        lockedOff.ReinitializeDisplay(GetString_Unlock + " ", MixedMedia_LockOn());

    }

    /// <summary>
    /// Does the same rebuild as ReinitializeDisplays. It also clears the listener's callback, and
    /// the controller type is read twice, once here and again inside DetectInputMode.
    /// </summary>
    public void Initialize()
    {
        GetControlType();
        controlListener.onSwitchControlType = null;
        DetectInputMode();

        baseForward.ReinitializeDisplay(GetString_MoveForward + " ", MixedMedia_Forward());
        baseBack.ReinitializeDisplay(GetString_MoveBack + " ", MixedMedia_Back());
        baseRight.ReinitializeDisplay(GetString_MoveRight + " ", MixedMedia_Right());
        baseLeft.ReinitializeDisplay(GetString_MoveLeft + " ", MixedMedia_Left());

        boostedForward.ReinitializeDisplay(GetString_BoostForward + " ", MixedMedia_BoostForward());
        boostedBack.ReinitializeDisplay(GetString_BoostBack + " ", MixedMedia_BoostBack());
        boostedRight.ReinitializeDisplay(GetString_BoostRight + " ", MixedMedia_BoostRight());
        boostedLeft.ReinitializeDisplay(GetString_BoostLeft + " ", MixedMedia_BoostLeft());
        boostedUp.ReinitializeDisplay(GetString_BoostUp + " ", MixedMedia_BoostUp());

        dodgeDirectinoal.ReinitializeDisplay(GetString_Dodge + " ", MixedMedia_Dodge());
        dodgeUp.ReinitializeDisplay(GetString_Jump + " ", MixedMedia_Jump());

        lockedOn.ReinitializeDisplay(GetString_Lock + " ", MixedMedia_LockOff());
        lockedOff.ReinitializeDisplay(GetString_Unlock + " ", MixedMedia_LockOn());

    }

    /// <summary>
    /// Turns raw amounts into fractions of the required duration. For example mf of 1.5 with a
    /// duration of 3 gives 0.5 for the forward row. The parameters arrive left, right, forward,
    /// back, which differs from the order the rows are updated.
    /// </summary>
    public void UpdateMovement(float ml, float mr, float mf, float mb, float duration)
    {
        // Float division by a zero duration gives infinity, or NaN when the amount is also zero,
        // and that value is passed on to the objective unchanged.
        baseForward.UpdateChecklistObjective((float)mf / duration);
        baseBack.UpdateChecklistObjective((float)mb / duration);
        baseRight.UpdateChecklistObjective((float)mr / duration);
        baseLeft.UpdateChecklistObjective((float)ml / duration);
    }
    /// <summary>
    /// Same scaling as UpdateMovement with an added upward amount; a duration of 4 and mu of 2
    /// gives 0.5 for the up row.
    /// </summary>
    public void UpdateBoostMovement(float ml, float mr, float mf, float mb, float mu, float duration)
    {
        boostedForward.UpdateChecklistObjective((float)mf / duration);
        boostedBack.UpdateChecklistObjective((float)mb / duration);
        boostedRight.UpdateChecklistObjective((float)mr / duration);
        boostedLeft.UpdateChecklistObjective((float)ml / duration);
        boostedUp.UpdateChecklistObjective((float)mu / duration);
    }
    /// <summary>
    /// Dodge and jump values go to their rows unscaled, so the caller must supply them already in
    /// the range the objective expects.
    /// </summary>
    public void UpdateDodge(float dd, float du)
    {
        dodgeDirectinoal.UpdateChecklistObjective((float)dd);
        dodgeUp.UpdateChecklistObjective((float)du);
    }

    /// <summary>
    /// Passed through unscaled, like the dodge values.
    /// </summary>
    public void UpdateLock(float lockOn, float lockOff)
    {
        lockedOn.UpdateChecklistObjective((float)lockOn);
        lockedOff.UpdateChecklistObjective((float)lockOff);
    }


    /// <summary>
    /// Deactivates all four list holders; each Show method calls this first so only one stage list
    /// is ever active after it returns.
    /// </summary>
    public void HideAllLists()
    {
        baseMovementList.SetActive(false);
        boostedMovementList.SetActive(false);
        dodgeMovementList.SetActive(false);
        lockonMovementList.SetActive(false);
    }

    /// <summary>
    /// The stage methods differ only in the list, the objective array and the stage index they use.
    /// </summary>
    public void ShowBaseMovementList()
    {
        HideAllLists();
        baseMovementList.SetActive(true);
        // Unity runs a coroutine right away up to its first yield, so every objective in the list
        // is initialized before ReinitializeDisplays runs on the next line. The GameObject must be
        // active for StartCoroutine to work.
        StartCoroutine(AnimateBaseMovementList());
        ReinitializeDisplays();

        // Stage index 0 matches this list. The later Show methods use indexes 1 to 3, so
        // tutorialStages needs at least four entries before ShowLockonMovementList is called.
        string message = L.LString(script.tutorialStages[0].messageScript).value;
        textScroller.ScrollWithString(message, 0.0f);
    }

    public void ShowBoostedMovementList()
    {
        HideAllLists();
        boostedMovementList.SetActive(true);
        StartCoroutine(AnimateBoostedMovementList());
        ReinitializeDisplays();

        string message = L.LString(script.tutorialStages[1].messageScript).value;
        textScroller.ScrollWithString(message, 0.0f);
    }

    public void ShowDodgeMovementList()
    {
        HideAllLists();
        dodgeMovementList.SetActive(true);
        StartCoroutine(AnimateDodgeList());
        ReinitializeDisplays();

        string message = L.LString(script.tutorialStages[2].messageScript).value;
        textScroller.ScrollWithString(message, 0.0f);
    }

    public void ShowLockonMovementList()
    {
        HideAllLists();
        lockonMovementList.SetActive(true);
        StartCoroutine(AnimateLockonList());
        ReinitializeDisplays();

        // A start delay of zero begins scrolling the message at once.
        string message = L.LString(script.tutorialStages[3].messageScript).value;
        textScroller.ScrollWithString(message, 0.0f);
    }

    /// <summary>
    /// The four animate coroutines share one pattern: reset every objective first, then play each
    /// entry animation in turn, each 0.1 seconds after the previous one.
    /// </summary>
    IEnumerator AnimateBaseMovementList()
    {
        // The reset loop runs in full before the first wait, so objectives that have not entered
        // yet are already in their starting state rather than showing what a previous visit left
        // behind.
        for (int i = 0; i < baseMoveObjectives.Length; i++)
            baseMoveObjectives[i].Initalize();

        for(int i = 0; i < baseMoveObjectives.Length; i++)
        {
            // The wait comes before each animation, so with four objectives the entries play at
            // 0.1, 0.2, 0.3 and 0.4 seconds. WaitForSeconds runs on scaled time, so a time scale
            // of zero holds the animations back.
            yield return new WaitForSeconds(0.1f);
            baseMoveObjectives[i].PlayEnterAnimation();
        }
    }
    IEnumerator AnimateBoostedMovementList()
    {
        for (int i = 0; i < boostMoveObjectives.Length; i++)
            boostMoveObjectives[i].Initalize();

        for (int i = 0; i < boostMoveObjectives.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            boostMoveObjectives[i].PlayEnterAnimation();
        }
    }
    IEnumerator AnimateDodgeList()
    {
        for (int i = 0; i < dodgeObjectives.Length; i++)
            dodgeObjectives[i].Initalize();

        for (int i = 0; i < dodgeObjectives.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            dodgeObjectives[i].PlayEnterAnimation();
        }
    }
    IEnumerator AnimateLockonList()
    {
        for (int i = 0; i < lockonObjectives.Length; i++)
            lockonObjectives[i].Initalize();

        for (int i = 0; i < lockonObjectives.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            lockonObjectives[i].PlayEnterAnimation();
        }
    }
}
