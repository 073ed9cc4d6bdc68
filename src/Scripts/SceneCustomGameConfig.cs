/*
 * Runs the custom-game setup screen, where each choice opens a submenu of generated buttons and
 * the pick is written back into the current settings. Opening a submenu records a menu phase and
 * fills a container with one button per option, named by its index. Picking a button parses that
 * index back, or for maps reads the button text, stores the value and closes the submenu. After
 * each change the settings are adjusted for the game mode, shown in labels and pushed into a
 * shared CustomGameData object. On enable, the previous session's settings are restored if one
 * exists, and a Rewired player's cancel and start buttons back out or continue.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneCustomGameConfig : MonoBehaviour {
    private int mapIndex = 0;
    
    [HideInInspector]
    public MapData currentMap;
    [HideInInspector]
    public AudioClip currentBgm;
    
    [HideInInspector]
    public GameMode currentGameMode = GameMode.Elimination;
    [HideInInspector] 
    public float currentTimeLimit = 90f;

    /// <summary>
    /// Records which submenu is open; SelectOption and ResetFocus branch on it, and None means the
    /// main panel is showing.
    /// </summary>
    private MenuPhase menuPhase = MenuPhase.None;

    [Header("Options Display")] 
    public string[] modeOptions;
    public string[] timeOptions;
    public string[] bgmOptions;
    public string[] winRequirementOptions;
    public string[] splitScreenOptions;
    public Transform optionsRoot;
    public GameObject menuPanel;
    public GameObject optionsPanel;

    [Header("Options Value")] 
    public GameMode[] gameModes;
    public float[] timeLimits;
    public MusicData[] bgms;
    public int[] winRequirements;
    public SplitScreenType[] splitScreenTypes;

    [Header("Buttons")] 
    public Button buttonMode;
    public Button buttonMap;
    public Button buttonTime;
    public Button buttonMusic;
    public Button buttonWinRequirement;
    public Button buttonSplitScreen;
    public Button buttonContinue;
    public Button buttonBackMain;
    public Button buttonBackSub;
    public GameObject menuOptionPrefab;

    [Header("Game Info")] 
    public Image mapPreview;

    public LocalizedText textGameMode;
    public Text textMapName;
    public LocalizedText textTimeLimit;
    
    [Header("Misc")]
    public SceneCustomGame root;
    public GameObject controlsDisplay;
    public EventSystem eventSystem;
    public CustomGameData customGameData;
    /// <summary>
    /// Defaults to 2, and AutoConfig_OnGameMode raises anything lower to 2 in Duel.
    /// </summary>
    public int currentWinRequirements = 2;
    public SplitScreenType currentSplitScreenType;
    /// <summary>
    /// These indices choose the label text in UpdateGameInfo, separately from the stored values.
    /// </summary>
    private int currentGameModeIndex;
    private int currentTimeLimitIndex;

    // Methods 

    void Awake() {
        // Defaults need at least one map and at least two bgms entries, since index 1 is used.
        currentMap = Data.Instance.Maps.data[0];
        currentBgm = bgms[1].GetAudioClip();
    }

    void OnEnable() {
        buttonBackMain.gameObject.SetActive(true);
        buttonBackSub.gameObject.SetActive(false);
        
        controlsDisplay.SetActive(true);
        
        // Pushes the defaults first; if a previous session exists, the next call overwrites them
        // and pushes again.
        UpdateGameInfo();
        LoadPreviousCustomGameSession();
        // Reads the mode stored in customGameData, not currentGameMode.
        FilterGameModeSpecificButtons();
    }

    void OnDisable() {
        // Unity's overloaded null check also treats an already destroyed object as null, which can
        // happen while the scene is being torn down.
        if (controlsDisplay != null) {
            controlsDisplay.SetActive(false);
        }
    }

    private void LoadPreviousCustomGameSession() {
        if (CustomGameSession.LastSession != null) {
            currentTimeLimit = CustomGameSession.LastSession.timeLimit;
            // If the stored limit is not in timeLimits the index falls back to 0, so the label can
            // show the first option while the stored limit differs.
            currentTimeLimitIndex = GetTimeLimitIndex(CustomGameSession.LastSession.timeLimit);

            currentGameMode = CustomGameSession.LastSession.gameMode;
            // Only Elimination and Duel have their own index; any other mode labels itself with
            // index 0.
            currentGameModeIndex = GetGameModeIndex(currentGameMode);
            
            currentBgm = CustomGameSession.LastSession.bgm;

            currentMap = CustomGameSession.LastSession.mapData;
            currentWinRequirements = CustomGameSession.LastSession.currentWinRequirements;
            currentSplitScreenType = CustomGameSession.LastSession.currentSplitScreenType;
            
            UpdateMapPreview(currentMap);
            UpdateGameInfo();
        }
    }

    public void OpenMenuGameMode() {
        menuPhase = MenuPhase.GameMode;
        OpenMenu(modeOptions);
    }

    public void OpenMenuMap() {
        menuPhase = MenuPhase.Map;
        OpenMapMenu(Data.Instance.Maps.data);
    }

    public void OpenMenuTime() {
        menuPhase = MenuPhase.Time;
        OpenMenu(timeOptions);
    }

    public void OpenMenuMusic() {
        menuPhase = MenuPhase.Music;
        OpenMenu(bgmOptions);
    }

    public void OpenMenuWinRequirements() {
        menuPhase = MenuPhase.WinRequirements;
        OpenMenu(winRequirementOptions);
    }

    public void OpenMenuSplitScreen() {
        menuPhase = MenuPhase.SplitScreen;
        OpenMenu(splitScreenOptions);
    }

    private void OpenMapMenu(MapData[] options) {
        // Clears buttons left from any earlier submenu; the panel and button states it sets are
        // then overridden below.
        CloseCurrentMenu();

        menuPanel.SetActive(false);
        optionsPanel.SetActive(true);

        buttonContinue.gameObject.SetActive(false);
        buttonBackMain.gameObject.SetActive(false);
        buttonBackSub.gameObject.SetActive(true);

        GameObject optionSelected = null;

        for (int i = 0; i < options.Length; i++) {
            string option = options[i].displayName;
            GameObject button = Instantiate(menuOptionPrefab);
            button.transform.SetParent(optionsRoot, false);
            button.SetActive(true);
            // The index as the name is what SelectOption parses for every menu except maps.
            button.name = i.ToString();

            LocalizedText localizedText = button.GetComponentInChildren<LocalizedText>();
            if (localizedText != null) {
                // Map names are shown literally, because SelectOption looks the map up by the
                // button's visible text.
                localizedText.ignoreLocalization = true;
                localizedText.text = option;
            }

            // The first generated button takes focus so controller navigation starts at the top;
            // with no options nothing is selected.
            if (optionSelected == null) {
                optionSelected = button;
            }
        }

        if (optionSelected != null) {
            Utility.SelectButton(optionSelected, eventSystem);
        }
    }

    private void OpenMenu(string[] options) {
        CloseCurrentMenu();

        menuPanel.SetActive(false);
        optionsPanel.SetActive(true);

        buttonContinue.gameObject.SetActive(false);
        buttonBackMain.gameObject.SetActive(false);
        buttonBackSub.gameObject.SetActive(true);

        GameObject optionSelected = null;

        for (int i = 0; i < options.Length; i++) {
            string option = options[i];
            GameObject button = Instantiate(menuOptionPrefab);
            button.transform.SetParent(optionsRoot, false);
            button.SetActive(true);
            button.name = i.ToString();

            LocalizedText localizedText = button.GetComponentInChildren<LocalizedText>();
            if (localizedText != null) {
                localizedText.text = option;
            }

            if (optionSelected == null) {
                optionSelected = button;
            }
        }

        if (optionSelected != null) {
            Utility.SelectButton(optionSelected, eventSystem);
        }
    }

    private void FilterGameModeSpecificButtons() {
        // The win requirement option only applies to Duel, so its button is hidden for every other
        // mode.
        if (customGameData.selectedGameMode != GameMode.Duel) {
            buttonWinRequirement.gameObject.SetActive(false);
        } else {
            buttonWinRequirement.gameObject.SetActive(true);
        }
    }

    public void CloseCurrentMenu() {
        menuPanel.SetActive(true);
        optionsPanel.SetActive(false);

        buttonContinue.gameObject.SetActive(true);
        buttonBackMain.gameObject.SetActive(true);
        buttonBackSub.gameObject.SetActive(false);

        FilterGameModeSpecificButtons();

        // Runs while menuPhase still holds the closing submenu, so focus returns to the button
        // that opened it.
        ResetFocus();

        // Unity's Destroy is deferred to the end of the frame, so childCount does not shrink
        // during this loop; only active children are destroyed.
        for (int i = 0; i < optionsRoot.childCount; i++) {
            if (optionsRoot.GetChild(i).gameObject.activeSelf) {
                Destroy(optionsRoot.GetChild(i).gameObject);
            }
        }
    }

    public void ResetMenuPhase() {
        menuPhase = MenuPhase.None;
    }

    private void ResetFocus() {
        if (menuPhase == MenuPhase.GameMode) {
            Utility.SelectButton(buttonMode.gameObject, eventSystem);
        } else if (menuPhase == MenuPhase.Map) {
            Utility.SelectButton(buttonMap.gameObject, eventSystem);
        } else if (menuPhase == MenuPhase.Time) {
            Utility.SelectButton(buttonTime.gameObject, eventSystem);
        } else if (menuPhase == MenuPhase.Music) {
            Utility.SelectButton(buttonMusic.gameObject, eventSystem);
        } else if (menuPhase == MenuPhase.WinRequirements) {
            Utility.SelectButton(buttonWinRequirement.gameObject, eventSystem);
        } else if (menuPhase == MenuPhase.SplitScreen) {
            Utility.SelectButton(buttonSplitScreen.gameObject, eventSystem);
        } else {
            // With no submenu recorded, focus goes to the first option button.
            Utility.SelectButton(buttonMode.gameObject, eventSystem);
        }
    }

    // User clicked a button in a submenu
    public void SelectOption(GameObject selectedObject) {
        // int.Parse throws if the button name is not a number, so option buttons must keep their
        // index names.
        if (menuPhase == MenuPhase.GameMode) {
            currentGameModeIndex = int.Parse(selectedObject.name);
            currentGameMode = gameModes[currentGameModeIndex];
        } else if (menuPhase == MenuPhase.Map) {
            // The lookup needs the first Text under the button to match a name GetByName knows.
            string mapName = selectedObject.GetComponentInChildren<Text>().text; 
            currentMap = Data.Instance.Maps.GetByName(mapName);
            UpdateMapPreview(currentMap);
        } else if (menuPhase == MenuPhase.Time) {
            currentTimeLimitIndex = int.Parse(selectedObject.name);
            currentTimeLimit = timeLimits[currentTimeLimitIndex];
        } else if (menuPhase == MenuPhase.Music) {
            currentBgm = bgms[int.Parse(selectedObject.name)].GetAudioClip();
        } else if (menuPhase == MenuPhase.WinRequirements) {
            currentWinRequirements = winRequirements[int.Parse(selectedObject.name)];
        } else if (menuPhase == MenuPhase.SplitScreen) {
            // The split-screen type is resolved from its display string instead of by index into a
            // value array.
            currentSplitScreenType = Data.GetSplitScreenTypeByString(splitScreenOptions[int.Parse(selectedObject.name)]);
        }
        
        // Data is updated before closing; menuPhase is left set here so ResetFocus can restore
        // focus to the right button.
        UpdateGameInfo();
        CloseCurrentMenu();
    }

    private void UpdateGameInfo() {
        // Runs first so forced values are what gets displayed and stored. For example, choosing
        // Horde with a 90 s limit replaces the limit with customGameData.hordeTimeLimit and the
        // map with hordeMapData.
        AutoConfig_OnGameMode();
        
        textGameMode.text = modeOptions[currentGameModeIndex];
        // The label comes from the time index, so a limit forced by Horde or Survival does not
        // appear here.
        textTimeLimit.text = timeOptions[currentTimeLimitIndex];
        
        textMapName.text = currentMap.displayName.ToUpper();

        customGameData.SetAudioClip(currentBgm);
        customGameData.SetGameMode(currentGameMode);
        customGameData.SetMapData(currentMap);
        customGameData.SetTimeLimit(currentTimeLimit);
        customGameData.SetWinRequirements(currentWinRequirements);
        customGameData.SetSplitScreenMode(currentSplitScreenType);
    }

    private void AutoConfig_OnGameMode() {
        if (currentGameMode == GameMode.Horde) {
            currentTimeLimit = customGameData.hordeTimeLimit;
            currentMap = customGameData.hordeMapData;
        }
        if (currentGameMode == GameMode.Survival) {
            currentTimeLimit = customGameData.hordeTimeLimit;
        }
        // For example, a requirement of 1 carried over into Duel becomes 2.
        if (currentGameMode == GameMode.Duel && currentWinRequirements < 2) {
            currentWinRequirements = 2;
        }
    }

    private void UpdateMapPreview(MapData mapData) {
        mapPreview.sprite = mapData.previewSprite;
    }

    public void Continue() {
        root.OpenPlayerConfig();
    }

    public void Cancel() {
        // Reuses whatever handlers the back button has assigned instead of duplicating its
        // navigation.
        buttonBackMain.onClick.Invoke();
    }

    void Update() {
        if (root.playerInput.rewiredPlayer.GetButtonDown("UICancel")) {
            // With a submenu open, cancel only closes it; the phase is cleared after
            // CloseCurrentMenu so ResetFocus still knows which button to focus.
            if (menuPhase != MenuPhase.None) {
                CloseCurrentMenu();
                menuPhase = MenuPhase.None;
            } else {
                Cancel();
            }
        }

        // GetButton is true every frame the button is held, so Continue is called repeatedly while
        // UIStart stays down.
        if (root.playerInput.rewiredPlayer.GetButton("UIStart")) {
            Continue();
        }
    }

    private int GetGameModeIndex(GameMode gameMode) {
        switch (gameMode) {
            case GameMode.Elimination:
                return 0;
            case GameMode.Duel:
                return 1;
        }

        return 0;
    }

    private int GetTimeLimitIndex(float timeLimit) {
        for (int i = 0; i < timeLimits.Length; i++) {
            // Exact float comparison matches values that were copied from timeLimits itself, such
            // as a stored session limit.
            if (timeLimit == timeLimits[i])
                return i;
        }

        return 0;
    }

    enum MenuPhase {
        None,
        GameMode,
        Map,
        Time,
        Music,
        WinRequirements,
        SplitScreen
    };
}
