/*
 * Runs an options screen whose four category panels (gameplay, graphics, sounds, controls) are
 * opened from matching buttons, one panel at a time. Show binds the shared PlayerInputUI to the
 * chosen player and hooks its start and cancel events; OnDisable unhooks them. The inMainMenu flag
 * records whether a panel is open, so cancel either closes the open panel and refocuses its
 * button, or presses the back button. Start applies pending graphics changes after a short delay,
 * but only while the graphics panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Rewired;

public class OptionsPopup : MonoBehaviour
{
    [HideInInspector]
    public int playerNumber;
    public PlayerInputUI playerInput;

    [Header("Panels")]
    public GameObject panelGameplay;
    public GameObject panelGraphics;
    public GameObject panelSounds;
    public GameObject panelControls;

    [Header("Buttons")]
    public GameObject buttonGameplay;
    public GameObject buttonGraphics;
    public GameObject buttonSounds;
    public GameObject buttonControls;
    public Button buttonBack;

    /// <summary>
    /// Category button that opened the current panel; OnCancel gives it focus again when the panel
    /// closes.
    /// </summary>
    GameObject lastSelectedButton;
    bool inMainMenu = true;

    public Action<OptionsPopup> onShow;
    public Action<OptionsPopup> onHide;

	void Start ()
    {
        Utility.SelectButton(buttonGameplay);
	}
	
    public void Show(int playerNumber)
    {
        this.playerNumber = playerNumber;
        // Once a session exists, input follows that player's Rewired id; before that,
        // PlayerInputUI sets itself up with its own defaults.
        if (GameSession.Started)
            playerInput.ChangePlayer(GameSession.Instance.GetRewiredPlayer(playerNumber).id);
        else
            playerInput.Initialize();
        // Goes before SetActive, so handlers are in place before the popup becomes visible.
        Subscribe();
        inMainMenu = true;
        gameObject.SetActive(true);
        Utility.SelectButton(buttonGameplay);
        if (onShow != null)
            onShow(this);
    }

    public void Hide ()
    {
        gameObject.SetActive(false);

        if (onHide != null)
            onHide(this);
    }
    
    public void HideAllPanels()
    {
        // Clearing selection first keeps the focused button from a hidden panel from receiving
        // input.
        Utility.SelectButton(null);
        panelGameplay.SetActive(false);
        panelGraphics.SetActive(false);
        panelSounds.SetActive(false);
        panelControls.SetActive(false);
    }

    public void ShowGameplayPanel() 
    {
        HideAllPanels();
        panelGameplay.SetActive(true);
        lastSelectedButton = buttonGameplay;
        inMainMenu = false;
    }

    public void ShowGraphicsPanel()
    {
        HideAllPanels();
        panelGraphics.SetActive(true);
        lastSelectedButton = buttonGraphics;  
        inMainMenu = false;
    }

    public void ShowSoundsPanel()
    {
        HideAllPanels();
        panelSounds.SetActive(true); 
        lastSelectedButton = buttonSounds;
        inMainMenu = false;
    }

    public void ShowControlsPanel()
    {
        HideAllPanels();
        panelControls.SetActive(true); 
        lastSelectedButton = buttonControls;
        inMainMenu = false;
    }

    /// <summary>
    /// Reloads stored graphics and sound values; only graphics are applied here, and sound values
    /// are just loaded.
    /// </summary>
    public void ApplySettings()
    {
        GraphicsSettings graphics = panelGraphics.GetComponent<GraphicsSettings>();
        graphics.LoadSettings();
        graphics.ApplySettings();

        SoundSettings sounds = panelSounds.GetComponent<SoundSettings>();
        sounds.LoadSettings();
    }

    void Subscribe ()
    {
        Debug.Log("Subscribe to player Input under player " + playerInput.rewiredPlayer.name);
        // Removing the handlers first keeps repeated Show calls from registering OnApplyChanges
        // and OnCancel twice.
        Unsubscribe();
        playerInput.onStart += OnApplyChanges;
        playerInput.onCancel += OnCancel;
    }
    
    void Unsubscribe()
    {
        playerInput.onStart -= OnApplyChanges;
        playerInput.onCancel -= OnCancel;
    }

    void OnDisable()
    {
        Unsubscribe();
    }

    void OnApplyChanges()
    {
        if (panelGraphics.activeSelf)
        {
            GraphicsSettings graphics = panelGraphics.GetComponent<GraphicsSettings>();
            // The 0.5 second delay is handled inside GraphicsSettings; nothing happens when
            // another panel is active.
            graphics.ApplySettingsDelayed(0.5f);
        }
    }

    void OnCancel ()
    {
        // At the category list, cancel acts like the back button; inside a panel, it returns to
        // the category list.
        if (inMainMenu)
            buttonBack.onClick.Invoke();
        else
        {
            HideAllPanels();
            Utility.SelectButton(lastSelectedButton);
            inMainMenu = true;
        }
    }
}
