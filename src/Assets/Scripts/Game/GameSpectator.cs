/*
 * Sets up the free spectator camera and routes input to it. Initialize instantiates the camera
 * prefab, shows the spectator panel, hooks the countdown-finished event and binds spectator input
 * on Rewired player 1 to the command handlers. Camera and target commands are ignored until the
 * countdown has finished and while Time.timeScale is 0; hiding the UI and pausing are not. Pausing
 * registers the Rewired player with the session if needed and opens the menu, and a later restart
 * removes it again.
 */
using UnityEngine;

using Rewired;

public class GameSpectator : MonoBehaviour {

    // Variables

    public GameObject cameraPrefab;
    public GameObject spectatorPanel;
    /// <summary>
    /// Stays false until GameMain raises onCountdownFinished; every switch command checks it.
    /// </summary>
    public bool allowedInput;

    [HideInInspector]
    public SpectatorCamera spectatorCamera;

    /// <summary>
    /// Taken from the spawned camera object, so InitializeInput has to run after the camera is
    /// created.
    /// </summary>
    protected PlayerInputSpectator playerInput;

    // GameSpectator

    public void Initialize() {
        GameObject spectatorObj = Instantiate(cameraPrefab) as GameObject;
        spectatorCamera = spectatorObj.GetComponent<SpectatorCamera>();

        spectatorPanel.SetActive(true);
        GameMain.Instance.onCountdownFinished += AllowInput;

        InitializeInput();

        // OnHideUI toggles the panel, and the panel was just activated above, so this call hides
        // it.
        if (Settings.AutoHideSpectatorUI) {
            OnHideUI();
        }
    }

    private void AllowInput() {
        allowedInput = true;
    }

    public void RemoveListeners() {
        if (playerInput != null) {
            playerInput.RemoveListeners();
        }
    }

    public void SetEnabled(bool val) {
        if (playerInput != null) {
            playerInput.SetEnabled(val);
        }
    }

    private void InitializeInput() {
        Debug.Log("GameSpectator Initialize Input");

        playerInput = spectatorCamera.gameObject.GetComponent<PlayerInputSpectator>();
        // The spectator always reads from Rewired player 1.
        playerInput.Initialize (ReInput.players.GetPlayer(1));

        playerInput.onSwitchTargetUp    += OnSwitchTargetUp;
        playerInput.onSwitchTargetDown  += OnSwitchTargetDown;
        playerInput.onSwitchTarget1     += OnSwitchTarget1;
        playerInput.onSwitchTarget2     += OnSwitchTarget2;
        playerInput.onSwitchTarget3     += OnSwitchTarget3;
        playerInput.onSwitchTarget4     += OnSwitchTarget4;
        playerInput.onSwitchCameraUp    += OnSwitchCameraUp;
        playerInput.onSwitchCameraDown  += OnSwitchCameraDown;
        playerInput.onSwitchCamera1     += OnSwitchCamera1;
        playerInput.onSwitchCamera2     += OnSwitchCamera2;
        playerInput.onSwitchCamera3     += OnSwitchCamera3;
        playerInput.onHideUI            += OnHideUI;
        playerInput.onPauseGame         += OnPauseGame;
    }

    // Commands

    private void OnSwitchTargetUp() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchTargetUp();
    }

    private void OnSwitchTargetDown() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchTargetDown();
    }

    private void OnSwitchTarget1() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        // Target keys 1 to 4 map to indices 0 to 3; camera keys 1 to 3 below map to 0 to 2.
        spectatorCamera.SwitchTarget (0);
    }

    private void OnSwitchTarget2() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchTarget (1);
    }

    private void OnSwitchTarget3() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchTarget (2);
    }

    private void OnSwitchTarget4() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchTarget (3);
    }

    private void OnSwitchCameraUp() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchCameraUp();
    }

    private void OnSwitchCameraDown() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchCameraDown();
    }

    private void OnSwitchCamera1() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchCamera (0);
    }

    private void OnSwitchCamera2() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchCamera (1);
    }

    private void OnSwitchCamera3() {
        if (!allowedInput) return;
        if (Time.timeScale == 0) return;

        spectatorCamera.SwitchCamera (2);
    }

    private void OnHideUI() {
        spectatorPanel.SetActive (!spectatorPanel.activeSelf);
    }

    private void OnPauseGame() {
        // The session gets this Rewired player only if it has none for that id, so an entry
        // already there is kept.
        Rewired.Player existingRewiredPlayer = GameSession.Instance.GetRewiredPlayer(playerInput.rewiredPlayer.id);
        if (existingRewiredPlayer == null) {
            GameSession.Instance.SetRewiredPlayer(playerInput.rewiredPlayer.id, playerInput.rewiredPlayer);
        }

        GameMain.Interface.OpenMenu(playerInput.rewiredPlayer.id);
        // Subscribed here so that a restart from the menu removes the session entry for this id.
        GameMain.Interface.onRestart += OnRestart;

        Debug.Log("Added OnRestart to Callback");
    }

    private void OnRestart() {
        Debug.Log("GameSpectator OnRestart");

        GameSession.Instance.RemoveRewiredPlayer(playerInput.rewiredPlayer.id);
    }
}
