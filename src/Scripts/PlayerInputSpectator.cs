/*
 * Forwards spectator-mode buttons from a Rewired player to public Action fields that other scripts
 * assign. Initialize enables the "Spectator" map category and registers one handler per action,
 * each firing on ButtonJustPressed. Every handler passes its Action to DoAction, which calls it
 * only while input is allowed and something is assigned. OnDestroy removes the same handlers and
 * disables the category, so the subscriptions last as long as this component.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.UI;

public class PlayerInputSpectator : MonoBehaviour {

    // Delegates
    public Action onPauseGame;
    /// <summary>
    /// These are listener slots. Each is invoked with no arguments when its matching button is
    /// first pressed, and stays null until another script assigns it.
    /// </summary>
    public Action onSwitchTargetUp;
    public Action onSwitchTargetDown;
    public Action onSwitchTarget1;
    public Action onSwitchTarget2;
    public Action onSwitchTarget3;
    public Action onSwitchTarget4;
    public Action onSwitchCameraUp;
    public Action onSwitchCameraDown;
    public Action onSwitchCamera1;
    public Action onSwitchCamera2;
    public Action onSwitchCamera3;
    public Action onHideUI;

    /// <summary>
    /// Set by Initialize. It stays null if Initialize receives null, and then OnDestroy skips
    /// unsubscribing.
    /// </summary>
    [HideInInspector]
    public Rewired.Player rewiredPlayer;

    /// <summary>
    /// DoAction reads this gate, and SetEnabled toggles it without touching the Rewired
    /// subscriptions. Presses made while it is false are discarded, not queued.
    /// </summary>
    bool allowInput = true;

    #region Virtual functions

    /// <summary>
    /// A null player returns before anything is enabled or subscribed. Enabling the Spectator
    /// category activates its bindings. Each delegate then listens to one named action with
    /// ButtonJustPressed, so holding a button fires it once.
    /// </summary>
    public virtual void Initialize(Rewired.Player player) {
        if (player == null) return;

        #region Rewired player

        rewiredPlayer = player;

        // Subscribe events
        // .NET C# delegate syntax - wrap the function you want to call in a new delegate object with signature: void (InputActionEventData)
        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Spectator");
        rewiredPlayer.AddInputEventDelegate(OnPauseGame, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "OpenMenu0");
        rewiredPlayer.AddInputEventDelegate(OnSwitchTargetUp, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchTargetUp");
        rewiredPlayer.AddInputEventDelegate(OnSwitchTargetDown, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchTargetDown");
        rewiredPlayer.AddInputEventDelegate(OnSwitchTarget1, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchTarget1");
        rewiredPlayer.AddInputEventDelegate(OnSwitchTarget2, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchTarget2");
        rewiredPlayer.AddInputEventDelegate(OnSwitchTarget3, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchTarget3");
        rewiredPlayer.AddInputEventDelegate(OnSwitchTarget4, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchTarget4");
        rewiredPlayer.AddInputEventDelegate(OnSwitchCameraUp, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchCameraUp");
        rewiredPlayer.AddInputEventDelegate(OnSwitchCameraDown, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchCameraDown");
        rewiredPlayer.AddInputEventDelegate(OnSwitchCamera1, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchCamera1");
        rewiredPlayer.AddInputEventDelegate(OnSwitchCamera2, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchCamera2");
        rewiredPlayer.AddInputEventDelegate(OnSwitchCamera3, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "SwitchCamera3");
        rewiredPlayer.AddInputEventDelegate(OnHideUI, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "HideUI");

        #endregion
    }

    // Subscribe methods to this delegate
    // Any function with signature: void (InputActionEventData)
    void OnPauseGame(InputActionEventData data) {
        // The "OpenMenu0" action drives onPauseGame. This handler and every one below ignore the
        // event data and only need the press itself.
        DoAction(onPauseGame);
    }

    void OnSwitchTargetUp(InputActionEventData data) {
        DoAction(onSwitchTargetUp);
    }

    void OnSwitchTargetDown(InputActionEventData data) {
        DoAction(onSwitchTargetDown);
    }

    void OnSwitchTarget1(InputActionEventData data) {
        DoAction(onSwitchTarget1);
    }

    void OnSwitchTarget2(InputActionEventData data) {
        DoAction(onSwitchTarget2);
    }

    void OnSwitchTarget3(InputActionEventData data) {
        DoAction(onSwitchTarget3);
    }

    void OnSwitchTarget4(InputActionEventData data) {
        DoAction(onSwitchTarget4);
    }

    void OnSwitchCameraUp(InputActionEventData data) {
        DoAction(onSwitchCameraUp);
    }

    void OnSwitchCameraDown(InputActionEventData data) {
        DoAction(onSwitchCameraDown);
    }

    void OnSwitchCamera1(InputActionEventData data) {
        DoAction(onSwitchCamera1);
    }

    void OnSwitchCamera2(InputActionEventData data) {
        DoAction(onSwitchCamera2);
    }

    void OnSwitchCamera3(InputActionEventData data) {
        DoAction(onSwitchCamera3);
    }

    void OnHideUI(InputActionEventData data) {
        DoAction(onHideUI);
    }

    /// <summary>
    /// The null check lets a button with no listener be pressed without error.
    /// </summary>
    private void DoAction(Action action) {
        if (allowInput && action != null) {
            action();
        }
    }

    /// <summary>
    /// Clears only the public listeners. The Rewired delegates stay registered, so later presses
    /// still reach DoAction and find nothing to call.
    /// </summary>
    public void RemoveListeners() {
        onPauseGame = null;
        onSwitchTargetUp = null;
        onSwitchTargetDown = null;
        onSwitchTarget1 = null;
        onSwitchTarget2 = null;
        onSwitchTarget3 = null;
        onSwitchTarget4 = null;
        onSwitchCameraUp = null;
        onSwitchCameraDown = null;
        onSwitchCamera1 = null;
        onSwitchCamera2 = null;
        onSwitchCamera3 = null;
        onHideUI = null;
    }

    public void SetEnabled(bool val) {
        allowInput = val;
    }

    // Unsubscribe events
    void OnDestroy() {
        // With no player bound by Initialize there is nothing to remove. Unsubscribing uses the
        // same method groups that Initialize registered, and the Spectator category is disabled
        // last.
        if (rewiredPlayer == null) return;

        rewiredPlayer.RemoveInputEventDelegate(OnPauseGame);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchTargetUp);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchTargetDown);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchTarget1);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchTarget2);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchTarget3);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchTarget4);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchCameraUp);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchCameraDown);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchCamera1);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchCamera2);
        rewiredPlayer.RemoveInputEventDelegate(OnSwitchCamera3);
        rewiredPlayer.RemoveInputEventDelegate(OnHideUI);
        rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Spectator");
    }

    #endregion

}
