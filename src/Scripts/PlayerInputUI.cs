/*
 * Routes one Rewired player's menu buttons and camera-pan axes to public Action fields, and keeps
 * a Unity EventSystem's selection from staying empty. Initialize subscribes handlers under the
 * "Menu" category, can point a RewiredStandaloneInputModule at that player, and sets
 * isInitialized, so a repeat call only swaps the stored player. OnDisable clears that flag, so the
 * next Initialize removes the stale handlers and subscribes again. ChangePlayer reuses OnDestroy
 * to unsubscribe, Detach triggers it by destroying the component, and DoAction gates every button
 * callback on the enabled flag.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerInputUI : MonoBehaviour {

    /// <summary>
    /// When true, Start calls the parameterless Initialize, which binds Rewired player id 1.
    /// </summary>
    public bool initializeOnStart = false;

    /// <summary>
    /// Guards against subscribing the same handlers twice. SerializeField makes this private flag
    /// visible in the Inspector.
    /// </summary>
    [SerializeField]
    private bool isInitialized;

    // Optional- For multiple local players, these should be unique to each player
    [Header("Optional")]
    public EventSystem eventSystem;
    public Rewired.Integration.UnityUI.RewiredStandaloneInputModule inputModule;

    // Delegates
    public Action onMoveUp;
    public Action onMoveDown;
    public Action onMoveLeft;
    public Action onMoveRight;
    public Action onSubmit;
    public Action onCancel;
    public Action onPostCancel;
    public Action onPageUp;
    public Action onPageDown;
    public Action onStart;
    public Action onMoreInfo;
    public Action onSelect;

    [HideInInspector]
    public Rewired.Player rewiredPlayer;

    /// <summary>
    /// Holds the latest PanCameraX and PanCameraY axis values. OnCheckCamera writes them and
    /// CameraX and CameraY read them, and each keeps its last value until a new axis event arrives.
    /// </summary>
    Vector2 camera;

    public float CameraX { get { return camera.x; } }
    public float CameraY { get { return camera.y; } }

    /// <summary>
    /// Overwritten with the bound player's id on every Initialize call.
    /// </summary>
    public int controlNumber = 1;
    [HideInInspector]
    public string controlLayout = "Keyboard";

    //For debugging
    bool enabled = true;

    #region Virtual functions

    void Start() {
        if (initializeOnStart) {
            Initialize();
        }
    }

    public virtual void Initialize() {
        Initialize(ReInput.players.GetPlayer(1));
    }

    private void OnDisable() {
        // Clearing the flag makes the next Initialize remove the old handlers and subscribe again,
        // because disabling the component does not unsubscribe from Rewired on its own.
        isInitialized = false;
    }

    public virtual void Initialize(Rewired.Player player) {
        // The removal block runs only when not yet initialized and a previous player exists, so
        // initializing again after OnDisable does not add a second copy of each handler.
        if (!isInitialized && rewiredPlayer != null && ReInput.isReady) {
            rewiredPlayer.RemoveInputEventDelegate(OnMoveUp);
            rewiredPlayer.RemoveInputEventDelegate(OnMoveDown);
            rewiredPlayer.RemoveInputEventDelegate(OnMoveLeft);
            rewiredPlayer.RemoveInputEventDelegate(OnMoveRight);
            rewiredPlayer.RemoveInputEventDelegate(OnSubmit);
            rewiredPlayer.RemoveInputEventDelegate(OnPageUp);
            rewiredPlayer.RemoveInputEventDelegate(OnPageDown);
            rewiredPlayer.RemoveInputEventDelegate(OnStart);
            rewiredPlayer.RemoveInputEventDelegate(OnMoreInfo);
            rewiredPlayer.RemoveInputEventDelegate(OnSelect);
            rewiredPlayer.RemoveInputEventDelegate(OnCancel);
            rewiredPlayer.RemoveInputEventDelegate(OnCheckCamera);
        }
        // These are set before the isInitialized check, so a repeat call still records the new
        // player and its id.
        rewiredPlayer = player;
        controlNumber = player.id;

        if (isInitialized) {
            //UI is already initialized, still need to assign the controller
            return;
        }

        if (rewiredPlayer == null) return;

        #region Rewired player

        // Subscribe events
        // .NET C# delegate syntax - wrap the function you want to call in a new delegate object with signature: void (InputActionEventData)
        rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Menu");
        rewiredPlayer.AddInputEventDelegate(OnMoveUp, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIMoveUp");
        rewiredPlayer.AddInputEventDelegate(OnMoveDown, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIMoveDown");
        rewiredPlayer.AddInputEventDelegate(OnMoveLeft, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIMoveLeft");
        rewiredPlayer.AddInputEventDelegate(OnMoveRight, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIMoveRight");
        rewiredPlayer.AddInputEventDelegate(OnSubmit, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UISubmit");
        rewiredPlayer.AddInputEventDelegate(OnCancel, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UICancel");
        rewiredPlayer.AddInputEventDelegate(OnPageUp, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIPreviousItem");
        rewiredPlayer.AddInputEventDelegate(OnPageDown, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UINextItem");
        rewiredPlayer.AddInputEventDelegate(OnStart, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIStart");
        rewiredPlayer.AddInputEventDelegate(OnMoreInfo, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UIMoreInfo");
        rewiredPlayer.AddInputEventDelegate(OnSelect, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "UISelect");
        // Both pan axes share OnCheckCamera, which tells them apart by action name. Unlike the
        // button subscriptions above, no event type is given.
        rewiredPlayer.AddInputEventDelegate(OnCheckCamera, UpdateLoopType.Update, "PanCameraX");
        rewiredPlayer.AddInputEventDelegate(OnCheckCamera, UpdateLoopType.Update, "PanCameraY");

        // With RewiredPlayerIds limited to this one id, only this player's controllers drive the
        // module's UI navigation.
        if (inputModule != null) {
            // Assign this UI to the player's id
            inputModule.RewiredPlayerIds = new int[] { player.id };
        }

        #endregion

        isInitialized = true;
    }

    void Update() {
        // currentSelectedGameObject should never be null as long as one of our menu objects was selected
        // and not deleted. In that case, restore the currentSelectedGameObject.
        if(eventSystem != null) {
            if (eventSystem.currentSelectedGameObject == null) {
                // When the EventSystem has lost its selection, focus goes back to
                // ButtonOnSelect.LastSelectedGameObject if that is set. If both are null, nothing
                // changes.
                if (ButtonOnSelect.LastSelectedGameObject != null) {

                    eventSystem.SetSelectedGameObject(ButtonOnSelect.LastSelectedGameObject);

                }
            }
        }
    }

    public void ChangePlayer(int playerNumber) {
        // Calls OnDestroy directly to unsubscribe from the current player and disable its Menu
        // maps. That also clears the listeners reset by RemoveListeners, so they must be assigned
        // again after switching. Resetting isInitialized lets Initialize subscribe to the new
        // player.
        OnDestroy();
        isInitialized = false;
        Initialize(ReInput.players.GetPlayer(playerNumber));
    }

    public void SetEnabled(bool val) {
        enabled = val;
    }

    public void Detach() {
        // Destroying the component makes Unity run OnDestroy below, which removes the Rewired
        // handlers.
        Destroy(this);
    }

    /// <summary>
    /// Only detaches listeners. The Rewired handlers stay registered, so presses still reach
    /// DoAction.
    /// </summary>
    public void RemoveListeners() {
        onMoveUp = null;
        onMoveDown = null;
        onMoveLeft = null;
        onMoveRight = null;
        onSubmit = null;
        onCancel = null;
        onPageUp = null;
        onPageDown = null;
        onStart = null;
        onMoreInfo = null;
    }

    // Subscribe methods to this delegate
    // Any function with signature: void (InputActionEventData)
    void OnMoveUp(InputActionEventData data) {
        DoAction(onMoveUp);
    }

    void OnMoveDown(InputActionEventData data) {
        DoAction(onMoveDown);
    }

    void OnMoveLeft(InputActionEventData data) {
        DoAction(onMoveLeft);
    }

    void OnMoveRight(InputActionEventData data) {
        DoAction(onMoveRight);
    }

    void OnSubmit(InputActionEventData data) {
        DoAction(onSubmit);
    }

    void OnCancel(InputActionEventData data) {
        // onCancel runs before onPostCancel, and each is checked on its own, so either may be
        // unassigned.
        DoAction(onCancel);
        DoAction(onPostCancel);
    }

    void OnPageUp(InputActionEventData data) {
        DoAction(onPageUp);
    }

    void OnPageDown(InputActionEventData data) {
        DoAction(onPageDown);
    }

    void OnStart(InputActionEventData data) {
        DoAction(onStart);
    }

    void OnMoreInfo(InputActionEventData data) {
        DoAction(onMoreInfo);
    }

    void OnSelect(InputActionEventData data) {
        DoAction(onSelect);
    }

    void OnCheckCamera(InputActionEventData data) {
        // Axis events with any other action name leave both values unchanged.
        if (data.actionName == "PanCameraX") {
            camera.x = data.GetAxis();
        }
        else if (data.actionName == "PanCameraY") {
            camera.y = data.GetAxis();
        }
    }

    private void DoAction(Action action) {
        // Both the enabled flag and the null check must pass. Presses made while disabled are
        // dropped, not queued.
        if (enabled && action != null) {
            action();
        }
    }

    // Unsubscribe events
    void OnDestroy() {
        // Skips every Rewired call when Rewired is not ready or no player was ever bound.
        if (!ReInput.isReady) return;
        if (rewiredPlayer == null) return;

        //Remove methods from the delegates
        RemoveListeners();

        rewiredPlayer.RemoveInputEventDelegate(OnMoveUp);
        rewiredPlayer.RemoveInputEventDelegate(OnMoveDown);
        rewiredPlayer.RemoveInputEventDelegate(OnMoveLeft);
        rewiredPlayer.RemoveInputEventDelegate(OnMoveRight);
        rewiredPlayer.RemoveInputEventDelegate(OnSubmit);
        rewiredPlayer.RemoveInputEventDelegate(OnPageUp);
        rewiredPlayer.RemoveInputEventDelegate(OnPageDown);
        rewiredPlayer.RemoveInputEventDelegate(OnStart);
        rewiredPlayer.RemoveInputEventDelegate(OnMoreInfo);
        rewiredPlayer.RemoveInputEventDelegate(OnSelect);
        rewiredPlayer.RemoveInputEventDelegate(OnCancel);
        rewiredPlayer.RemoveInputEventDelegate(OnCheckCamera);

        // The Menu category is disabled only when the player's controller and map collections
        // exist.
        if (rewiredPlayer.controllers != null && rewiredPlayer.controllers.maps != null) {
            rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Menu");
        }
    }

    #endregion

}
