/*
 * Turns one Rewired player's actions into gameplay events and axis values for the other player
 * components. Initialize looks up the Rewired.Player for a player number, disables its control
 * maps and registers a handler for each action. Button handlers forward to the public
 * System.Action fields through DoAction, and most gameplay buttons are ignored while PlayerHealth
 * reports the player as dead. Axis handlers write into the movement, attack and camera vectors,
 * which other components read through the X/Y/Z properties. SetEnabled enables only the control
 * map matching the session's layout, and OnDestroy unregisters every handler that Initialize
 * added.
 */
using System;
using UnityEngine;
using Rewired;

public class PlayerInput : MonoBehaviour
{
    // constants
    public const int RewiredKeyboardId = 9999999;

    public float cameraThreshold = .8f;

    // events
    public System.Action onPressWeaponLeft;
    public System.Action onHoldWeaponLeft;
    public System.Action onReleaseWeaponLeft;
    public System.Action onPressWeaponLeftSpecial;
    public System.Action onReleaseWeaponLeftSpecial;

    public System.Action onPressWeaponRight;
    public System.Action onHoldWeaponRight;
    public System.Action onReleaseWeaponRight;
    public System.Action onPressWeaponRightSpecial;
    public System.Action onReleaseWeaponRightSpecial;

    public System.Action onPressWeaponShoulder;
    public System.Action onReleaseWeaponShoulder;
    public System.Action onPressWeaponBack;
    public System.Action onReleaseWeaponBack;

    public System.Action onGestureStart;

    public System.Action onQuickboost;
    public System.Action onBoostStart;
    public System.Action onBoostEnd;

    public System.Action onLockOn;
    public System.Action onPrevTarget;
    public System.Action onNextTarget;

    public System.Action onOpenMenu;

    // inputs
    public Vector3 movement = Vector3.zero;
    /// <summary>
    /// Mirrors the movement axes; with the keyboard layout it holds whole-number directions instead
    /// of the raw axis values.
    /// </summary>
    public Vector3 attack = Vector3.zero;

    public float MovementX { get { return movement.x; } }
    public float MovementZ { get { return movement.z; } }

    public float AttackX { get { return attack.x; } }
    public float AttackZ { get { return attack.z; } }

    /// <summary>
    /// Written by OnCheckCamera for both pan axes; no Alive check applies, so the camera keeps
    /// panning while the player is dead.
    /// </summary>
    protected Vector2 camera = Vector2.zero;
    protected Vector2 cameraLast = Vector2.zero;

    public float CameraX { get { return camera.x; } }
    public float CameraY { get { return camera.y; } }

    [HideInInspector]
    public Rewired.Player rewiredPlayer;

    // cache components
    private PlayerMovement playerMovement;
    private PlayerHealth playerHealth;

    // settings
    private int playerNumber = 1;

    /// <summary>
    /// Must run before any input arrives: the handlers use the cached PlayerHealth and the stored
    /// player number.
    /// </summary>
    public virtual void Initialize(int playerNumber)
    {
        // settings
        this.playerNumber = playerNumber;

        // cache components
        playerMovement = GetComponent<PlayerMovement>();
        playerHealth = GetComponent<PlayerHealth>();

        // retrieve the player input reference
        rewiredPlayer = GameSession.Instance.GetRewiredPlayer(this.playerNumber);
        // Returning here leaves every event unregistered, and SetEnabled and OnDestroy both do
        // nothing for this player.
        if (rewiredPlayer == null)
            return;

        // start with input twiddled off
        SetEnabled(false);

        // gestures
        rewiredPlayer.AddInputEventDelegate(OnGestureStart, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Gesture");

        // attacks
        rewiredPlayer.AddInputEventDelegate(OnPressWeaponLeft, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponLeft");
        // ButtonPressed fires on every update while the button is held, not just once per press.
        rewiredPlayer.AddInputEventDelegate(OnHoldWeaponLeft, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "UseWeaponLeft");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponLeft, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponLeft");
        rewiredPlayer.AddInputEventDelegate(OnPressWeaponLeftSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponLeftSpecial");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponLeftSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponLeftSpecial");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponRight, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponRight");
        rewiredPlayer.AddInputEventDelegate(OnHoldWeaponRight, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "UseWeaponRight");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponRight, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponRight");
        rewiredPlayer.AddInputEventDelegate(OnPressWeaponRightSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponRightSpecial");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponRightSpecial, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponRightSpecial");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponShoulder, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponShoulder");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponShoulder, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponShoulder");

        rewiredPlayer.AddInputEventDelegate(OnPressWeaponBack, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UseWeaponBack");
        rewiredPlayer.AddInputEventDelegate(OnReleaseWeaponBack, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "UseWeaponBack");

        // lock on
        rewiredPlayer.AddInputEventDelegate(OnLockOn, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "LockOn");
        rewiredPlayer.AddInputEventDelegate(OnPrevTarget, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "PrevTarget");
        rewiredPlayer.AddInputEventDelegate(OnNextTarget, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "NextTarget");

        // open menu
        rewiredPlayer.AddInputEventDelegate(OnOpenMenu, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "OpenMenu");

        // boosts
        rewiredPlayer.AddInputEventDelegate(OnBoostStart, UpdateLoopType.Update, InputActionEventType.ButtonPressed, "Boost");
        rewiredPlayer.AddInputEventDelegate(OnBoostEnd, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Boost");

        // directional inputs
        rewiredPlayer.AddInputEventDelegate(OnCheckMovement, UpdateLoopType.Update, "MoveX");
        rewiredPlayer.AddInputEventDelegate(OnCheckMovement, UpdateLoopType.Update, "MoveZ");

        rewiredPlayer.AddInputEventDelegate(OnCheckCamera, UpdateLoopType.Update, "PanCameraX");
        rewiredPlayer.AddInputEventDelegate(OnCheckCamera, UpdateLoopType.Update, "PanCameraY");
    }

    /// <summary>
    /// With val false every map is disabled. With val true only the map named after the session's
    /// control layout is enabled; for example layout "GamepadB" turns on GamepadB and turns off
    /// GamepadA, GamepadC, keyboard and mouse.
    /// </summary>
    public void SetEnabled(bool val)
    {
        if (rewiredPlayer != null)
        {
            var controlLayout = GameSession.Instance.GetControlLayout(playerNumber);

            // for joystick players
            if (rewiredPlayer.controllers.joystickCount > 0)
            {
                // Only the first assigned joystick has its maps switched.
                var joystick = rewiredPlayer.controllers.Joysticks[0];
                rewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, joystick.id, "Default", "GamepadA").enabled = (val && controlLayout == "GamepadA");
                rewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, joystick.id, "Default", "GamepadB").enabled = (val && controlLayout == "GamepadB");
                rewiredPlayer.controllers.maps.GetMap(ControllerType.Joystick, joystick.id, "Default", "GamepadC").enabled = (val && controlLayout == "GamepadC");
            }

            // for keyboard player
            rewiredPlayer.controllers.maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default").enabled = (val && controlLayout == "Keyboard");
            // Keyboard and mouse maps are toggled together, both keyed to the "Keyboard" layout.
            rewiredPlayer.controllers.maps.GetMap(ControllerType.Mouse, 0, "Default", "Default").enabled = (val && controlLayout == "Keyboard");
        }
    }

    // data event
    protected void OnCheckMovement(InputActionEventData data)
    {
        // check health
        if (!playerHealth.Alive)
            return;

        // update movement
        if (data.actionName == "MoveX")
        {
            movement.x = data.GetAxis();
        }
        else if (data.actionName == "MoveZ")
        {
            movement.z = data.GetAxis();
        }

        // The attack axes are derived after movement is updated, since the keyboard branch reads
        // movement.
        OnCheckAttack(data);
    }

    protected void OnCheckAttack(InputActionEventData data)
    {
        // Gamepad layouts copy the raw axis into attack unchanged.
        if (GameSession.Instance.GetControlLayout(playerNumber) != "Keyboard")
        {
            if (data.actionName == "MoveX")
            {
                attack.x = data.GetAxis();
            }
            else if (data.actionName == "MoveZ")
            {
                attack.z = data.GetAxis();
            }
        }
        else
        {
            if (data.actionName == "MoveX")
            {
                // On the keyboard the attack axis snaps to a whole direction: movement.x 0.3 with
                // a positive axis becomes 1, -0.3 with a negative axis becomes -1, and a zero axis
                // gives 0.
                if (data.GetAxis() > 0)
                    attack.x = Mathf.Ceil(movement.x);
                else if (data.GetAxis() < 0)
                    attack.x = Mathf.Floor(movement.x);
                else
                    attack.x = 0;
            }
            else if (data.actionName == "MoveZ")
            {
                // Same snapping for the Z axis as for X above.
                if (data.GetAxis() > 0)
                    attack.z = Mathf.Ceil(movement.z);
                else if (data.GetAxis() < 0)
                    attack.z = Mathf.Floor(movement.z);
                else
                    attack.z = 0;
            }
        }
    }

    protected void OnCheckCamera(InputActionEventData data)
    {
        // update camera
        if (data.actionName == "PanCameraX")
        {
            camera.x = data.GetAxis();
        }
        else if (data.actionName == "PanCameraY")
        {
            camera.y = data.GetAxis();
        }
    }

    /// <summary>
    /// Most button handlers follow this form: forward to the matching event only while the player
    /// is alive.
    /// </summary>
    protected void OnGestureStart(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onGestureStart);
    }

    protected void OnBoostStart(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onBoostStart);
    }

    protected void OnBoostEnd(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onBoostEnd);
    }

    protected void OnPressWeaponLeft(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onPressWeaponLeft);
    }

    protected void OnHoldWeaponLeft(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onHoldWeaponLeft);
    }

    protected void OnReleaseWeaponLeft(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onReleaseWeaponLeft);
    }

    protected void OnPressWeaponLeftSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
        {
            if (playerHealth.Alive)
                DoAction(onPressWeaponLeftSpecial);
        }
    }

    protected void OnReleaseWeaponLeftSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onReleaseWeaponLeftSpecial);
    }

    protected void OnPressWeaponRight(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onPressWeaponRight);
    }

    protected void OnHoldWeaponRight(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onHoldWeaponRight);
    }

    protected void OnReleaseWeaponRight(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onReleaseWeaponRight);
    }

    protected void OnPressWeaponRightSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onPressWeaponRightSpecial);
    }

    protected void OnReleaseWeaponRightSpecial(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onReleaseWeaponRightSpecial);
    }

    protected void OnPressWeaponShoulder(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onPressWeaponShoulder);
    }

    protected void OnReleaseWeaponShoulder(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onReleaseWeaponShoulder);
    }

    protected void OnPressWeaponBack(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onPressWeaponBack);
    }

    protected void OnReleaseWeaponBack(InputActionEventData data)
    {
        if (playerHealth.Alive)
            DoAction(onReleaseWeaponBack);
    }

    /// <summary>
    /// Lock-on, target cycling and the menu have no Alive check, so they still work while the
    /// player is dead.
    /// </summary>
    protected void OnLockOn(InputActionEventData data)
    {
        DoAction(onLockOn);
    }

    protected void OnPrevTarget(InputActionEventData data)
    {
        DoAction(onPrevTarget);
    }

    protected void OnNextTarget(InputActionEventData data)
    {
        DoAction(onNextTarget);
    }

    /// <summary>
    /// Doing nothing when no listener is attached keeps unsubscribed actions harmless.
    /// </summary>
    private void DoAction(Action action)
    {
        if (action != null)
            action();
    }

    protected void OnOpenMenu(InputActionEventData data)
    {
        DoAction(onOpenMenu);
    }

    /// <summary>
    /// A null rewiredPlayer means Initialize registered nothing, so there is nothing to remove.
    /// </summary>
    private void OnDestroy()
    {
        if (rewiredPlayer == null)
            return;

        // remove all events
        rewiredPlayer.RemoveInputEventDelegate(OnCheckMovement);
        rewiredPlayer.RemoveInputEventDelegate(OnCheckCamera);

        rewiredPlayer.RemoveInputEventDelegate(OnGestureStart);

        rewiredPlayer.RemoveInputEventDelegate(OnBoostStart);
        rewiredPlayer.RemoveInputEventDelegate(OnBoostEnd);

        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponLeft);
        rewiredPlayer.RemoveInputEventDelegate(OnHoldWeaponLeft);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponLeft);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponLeftSpecial);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponLeftSpecial);

        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponRight);
        rewiredPlayer.RemoveInputEventDelegate(OnHoldWeaponRight);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponRight);
        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponRightSpecial);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponRightSpecial);

        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponShoulder);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponShoulder);

        rewiredPlayer.RemoveInputEventDelegate(OnPressWeaponBack);
        rewiredPlayer.RemoveInputEventDelegate(OnReleaseWeaponBack);

        rewiredPlayer.RemoveInputEventDelegate(OnLockOn);
        rewiredPlayer.RemoveInputEventDelegate(OnPrevTarget);
        rewiredPlayer.RemoveInputEventDelegate(OnNextTarget);

        rewiredPlayer.RemoveInputEventDelegate(OnOpenMenu);
    }
}
