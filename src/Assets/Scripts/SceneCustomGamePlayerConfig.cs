/*
 * Runs the custom-game lobby, where up to four players join, pick settings and trigger a match
 * start. Start creates four CustomGamePlayerData records with ids 1 to 4. These are handed to
 * CustomGamePlayerSlot panels as humans claim the keyboard or a Rewired controller, or as
 * computers are added. The master PlayerInputUI moves a pointer between slots and adds players,
 * while other controllers join by pressing submit as WaitForPlayers polls them each frame. After
 * changes, CheckStartGame sets the per-mode prompts and shows startGamePanel; its visibility
 * drives a countdown in Update that ends in StartGame handing off to SceneCustomGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SceneCustomGamePlayerConfig : MonoBehaviour
{
    [Header("Team Settings")]
    public string[] teamNames;
    public Color[] teamColors;
    [Header("Computer Settings")]
    public string[] controlNames;
    [Header("Input")]
    public PlayerInputUI masterInput;
    [Header("Popups")]
    public GameObject startGamePanel;
    public GameObject promptStartGame;
    public GameObject promptOnePlayer;
    public GameObject promptOneTeam;
    [Header("Continue Menu")]
    public GameObject continuePanel;
    public Button buttonStartGame;
    [Header("Random Mech Presets")]
    public MechProfilePreset presetRandomAll;
    public MechProfilePreset presetRandomGarage;
    public MechProfilePreset presetRandomNpc;
    [Header("Start Match Timer")]
    public float timeToStart;
    public LocalizedText startTimerLabel;
    [Header("Others")]
    public SceneCustomGame root;
    public RectTransform pointer;
    public RectTransform playerSlotLayout;
    /// <summary>
    /// InitializePlayerSlotUI indexes entries 1 to 3 directly, so at least four slots are expected.
    /// </summary>
    public CustomGamePlayerSlot[] playerSlots;
    public CustomGameData customGameData;
    [HideInInspector]
    public List<MechProfile> mechProfiles;
    [HideInInspector]
    public List<CustomGamePlayerData> playerData;

    /// <summary>
    /// This is the index of the slot under the pointer; NextSlot and PrevSlot wrap it around.
    /// </summary>
    int slotIndex;
    CustomGamePlayerSlot slotActive;
    /// <summary>
    /// This holds the slot that player 1 occupies; it is set in AddPlayer and moved by
    /// SwitchMasterControl.
    /// </summary>
    CustomGamePlayerSlot slotMaster;
    /// <summary>
    /// These are the Rewired player ids already bound to a human slot, used to stop one controller
    /// from joining twice.
    /// </summary>
    List<int> controlsUsed;
    float startTimer;
    bool shouldWaitForPlayers = true;
    /// <summary>
    /// Only one slot can be driven by the keyboard, and this flag records that it has been claimed.
    /// </summary>
    bool keyboardUsed;

    /// <summary>
    /// Builds the profile list in a fixed order: the three random presets first, then non-null
    /// saved profiles, then non-null data presets converted to profiles.
    /// </summary>
    void Start()
    {
        startTimer = timeToStart;
        controlsUsed = new List<int>();
        playerData = new List<CustomGamePlayerData>();
        for (int i = 1; i <= 4; i++)
        {
            CustomGamePlayerData data = new CustomGamePlayerData();
            data.Reset();
            data.playerId = i;
            playerData.Add(data);
        }
        mechProfiles = new List<MechProfile>();
        mechProfiles.Add(presetRandomAll.ToMechProfile());
        mechProfiles.Add(presetRandomGarage.ToMechProfile());
        mechProfiles.Add(presetRandomNpc.ToMechProfile());
        foreach (MechProfile profile in Profile.Instance.mechProfiles)
        {
            if (profile == null) continue;
            mechProfiles.Add(profile);
        }
        foreach (MechProfilePreset preset in Data.Instance.MechPresets.data)
        {
            if (preset == null) continue;
            mechProfiles.Add(preset.ToMechProfile());
        }

        // Selecting the first slot is deferred to the end of the frame through LateStart.
        StartCoroutine(LateStart());
    }

    void OnDisable()
    {
        ClearInput();
    }

    void OnEnable()
    {
        // ClearInput runs first so that enabling again never leaves a handler subscribed twice;
        // removing a handler that is not attached does nothing in C#.
        ClearInput();
        InitializeInput();
        InitializePlayerSlotUI();
    }

    /// <summary>
    /// Shows two slots for Duel, one for Survival and all four otherwise. It then cancels every
    /// slot and points slotIndex at the first visible empty slot, or at 0 if there is none.
    /// </summary>
    void InitializePlayerSlotUI()
    {
        playerSlots[1].gameObject.SetActive(true);
        playerSlots[2].gameObject.SetActive(true);
        playerSlots[3].gameObject.SetActive(true);

        if (customGameData.selectedGameMode == GameMode.Duel)
        {
            playerSlots[2].gameObject.SetActive(false);
            playerSlots[3].gameObject.SetActive(false);
        }
        else if (customGameData.selectedGameMode == GameMode.Survival)
        {
            playerSlots[1].gameObject.SetActive(false);
            playerSlots[2].gameObject.SetActive(false);
            playerSlots[3].gameObject.SetActive(false);
        }

        for (int i = 0; i < playerSlots.Length; i++)
        {
            playerSlots[i].Cancel();
        }

        slotIndex = GetFreeSlotIndex();

        StartCoroutine(LateStart());
    }

    void InitializeInput()
    {
        masterInput.onSubmit += AddPlayerOrComputer;
        masterInput.onStart += StartGame;
        masterInput.onCancel += Cancel;
        masterInput.onPageUp += PrevSlot;
        masterInput.onPageDown += NextSlot;
        masterInput.onMoreInfo += OpenContinueMenu;
        // Turns on the Menu map category for every Rewired player so their UI buttons are read in
        // this lobby.
        foreach (Rewired.Player playerie in Rewired.ReInput.players.GetPlayers())
        {
            playerie.controllers.maps.SetMapsEnabled(true, "Menu");
        }
    }

    void ClearInput()
    {
        masterInput.onSubmit -= AddPlayerOrComputer;
        masterInput.onStart -= StartGame;
        masterInput.onCancel -= Cancel;
        masterInput.onPageUp -= PrevSlot;
        masterInput.onPageDown -= NextSlot;
        masterInput.onMoreInfo -= OpenContinueMenu;
    }

    IEnumerator LateStart()
    {
        // SelectSlot runs after the rest of this frame, once the slots toggled on enable have been
        // processed.
        yield return new WaitForEndOfFrame();
        SelectSlot();
    }

    void OpenContinueMenu()
    {
        // The request is ignored when the last used controller was a joystick, so only the
        // keyboard or mouse can open this menu.
        if (Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Joystick)
        {
            return;
        }
        continuePanel.SetActive(!continuePanel.activeInHierarchy);
        // The start button is usable only with at least two teams and either every human ready or
        // only computers joined.
        buttonStartGame.interactable = GetTeamCount() > 1 && (IsAllReady() || IsAllComputer());
    }

    void Update()
    {
        if (shouldWaitForPlayers)
        {
            WaitForPlayers();
        }
        CountdownToStart();
    }

    /// <summary>
    /// Runs every frame until each visible slot is filled. Any Rewired player other than the master
    /// that presses UISubmit takes the first free slot, unless its id is already in controlsUsed.
    /// </summary>
    void WaitForPlayers()
    {
        foreach (Rewired.Player playerie in Rewired.ReInput.players.GetPlayers())
        {
            if (playerie.id == masterInput.rewiredPlayer.id)
                continue;
            if (playerie.GetButtonDown("UISubmit"))
            {
                CustomGamePlayerSlot slot = GetFreeSlot();
                if (slot != null && !controlsUsed.Contains(playerie.id))
                {
                    AddPlayer(slot, playerie);
                }
            }
        }
    }

    /// <summary>
    /// The first click binds the keyboard through Rewired's system player; once the keyboard is
    /// taken, every further click adds a computer instead.
    /// </summary>
    public void OnAddPlayerClick(CustomGamePlayerSlot slot)
    {
        if (keyboardUsed)
        {
            AddComputer(slot);
        }
        else
        {
            AddPlayer(GetFreePlayer(), slot, Rewired.ReInput.players.GetSystemPlayer(), "Keyboard");
            keyboardUsed = true;
        }
    }

    void AddPlayerOrComputer()
    {
        if (!slotActive.isOccupied)
        {
            // Return pressed this frame marks the submit as coming from the keyboard rather than
            // the master gamepad.
            bool submitOnKeyboard = Input.GetKeyDown(KeyCode.Return);
            // A computer is added when the source that pressed submit already controls a slot.
            // That means the master gamepad is in controlsUsed and Return was not pressed, or the
            // keyboard is taken and Return was pressed.
            if ((controlsUsed.Contains(masterInput.rewiredPlayer.id) && !submitOnKeyboard) || (keyboardUsed && submitOnKeyboard))
            {
                AddComputer(slotActive);
            }
            else if (submitOnKeyboard)
            {
                // register a system player as input source of the player. ignores device type
                AddPlayer(GetFreePlayer(), slotActive, Rewired.ReInput.players.GetSystemPlayer(), "Keyboard");
                keyboardUsed = true;
            }
            else
            {
                // Otherwise the master's own gamepad joins as a human with the GamepadA layout.
                AddPlayer(GetFreePlayer(), slotActive, masterInput.rewiredPlayer, "GamepadA");
            }
        }
    }

    void AddPlayer(CustomGamePlayerSlot slot, Rewired.Player rewiredPlayer)
    {
        AddPlayer(GetFreePlayer(), slot, rewiredPlayer, "GamepadA");
    }

    void AddPlayer(CustomGamePlayerData player, CustomGamePlayerSlot slot, Rewired.Player rewiredPlayer, string controlLayout)
    {
        // Player id 1 is always the master slot.
        if (player.playerId == 1)
        {
            slotMaster = slot;
        }

        slot.Initialize(player, rewiredPlayer, true);
        player.controlLayout = controlLayout;

        // When the active slot was just filled by a human not under master control, the pointer
        // moves on, just as NextSlot skips such slots.
        if (!slot.panelSettings.IsMasterControl() && slotActive == slot)
        {
            NextSlot();
        }

        // Once no empty visible slot remains, WaitForPlayers stops polling until RemovePlayer
        // reopens it.
        if (GetFreeSlot() == null)
        {
            shouldWaitForPlayers = false;
        }

        startTimer = timeToStart;
        // Recording the id stops the same controller from joining a second slot.
        controlsUsed.Add(player.rewiredPlayer.id);
        CheckStartGame();
    }

    void AddComputer(CustomGamePlayerSlot slot)
    {
        AddComputer(GetFreePlayer(), slot);
    }

    /// <summary>
    /// Computers reuse the master's Rewired player but are not added to controlsUsed, so the master
    /// can still join as a human later. Unlike AddPlayer, this does not call CheckStartGame.
    /// </summary>
    void AddComputer(CustomGamePlayerData player, CustomGamePlayerSlot slot)
    {
        startTimer = timeToStart;
        slot.Initialize(player, masterInput.rewiredPlayer, false);
    }

    /// <summary>
    /// Reopens joining for every removal. For a human it also frees the controller id so that
    /// controller can join again.
    /// </summary>
    public void RemovePlayer(CustomGamePlayerData playerData)
    {
        shouldWaitForPlayers = true;
        if (playerData.isHuman)
        {
            if (controlsUsed.Contains(playerData.rewiredPlayer.id))
            {
                controlsUsed.Remove(playerData.rewiredPlayer.id);
            }
            if (playerData.rewiredPlayer.id == 9999999)
            {
                keyboardUsed = false;
            }
            Debug.Log("Removed Player");
        }
    }

    bool IsAllComputer()
    {
        return GetHumanPlayersCount() == 0 && GetComputerPlayersCount() > 0;
    }

    /// <summary>
    /// Returns true when at least one occupied slot is human and every occupied human slot is
    /// ready. For example, two humans with one ready gives 1 against 2, so the result is false.
    /// Computers do not count either way.
    /// </summary>
    bool IsAllReady()
    {
        int playersReady = 0;
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (slot.isOccupied)
            {
                if (slot.playerData.isHuman && slot.playerData.isReady)
                {
                    playersReady += 1;
                }
            }
        }

        // Atleast one human player is active, and the number of humans replies is equal to the the active human players
        bool ready = GetHumanPlayersCount() > 0 && playersReady == GetHumanPlayersCount();

        if (customGameData.selectedGameMode == GameMode.Horde && GetHumanPlayersCount() == 0)
        {
            // Horde with just bots
            ready = true;
        }

        return ready;
    }

    public int GetHumanPlayersCount()
    {
        int count = 0;
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (slot.isOccupied)
            {
                if (slot.playerData.isHuman)
                {
                    count += 1;
                }
            }
        }
        return count;
    }

    public int GetComputerPlayersCount()
    {
        int count = 0;
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (slot.isOccupied)
            {
                if (!slot.playerData.isHuman)
                {
                    count += 1;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the lowest team id from 1 to 4 that no record uses, joined or not, or 0 when all
    /// four are taken. For example, with teams 1 and 2 in use it returns 3.
    /// </summary>
    public int GetFreeTeam()
    {
        int freeTeam = 0;
        for (int i = 1; i <= 4; i++)
        {
            bool teamUsed = false;
            foreach (CustomGamePlayerData data in playerData)
            {
                if (data.teamId == i)
                {
                    teamUsed = true;
                }
            }

            if (teamUsed)
                continue;

            freeTeam = i;
            break;
        }
        return freeTeam;
    }

    /// <summary>
    /// Counts the distinct team ids among joined players, so the result is 0 when nobody has
    /// joined, and team 0 counts as one id. When 0 is the only id, the value stored under key 0 is
    /// returned instead of the count.
    /// </summary>
    public int GetTeamCount()
    {
       Dictionary<int, int> teamIds = new Dictionary<int, int>();
        foreach (CustomGamePlayerData data in playerData)
        {
            if (!data.isJoined)
                continue;
            teamIds.TryAddValue(data.teamId, 1);
        }

        if (teamIds.Count == 1 && teamIds.ContainsKey(0))
        {
            return teamIds[0];
        }
        return teamIds.Count;
    }

    CustomGamePlayerData GetPlayer(int playerId)
    {
        CustomGamePlayerData player = null;
        foreach (CustomGamePlayerData data in playerData)
        {
            if (data.playerId == playerId)
            {
                player = data;
                break;
            }
        }
        return player;
    }

    /// <summary>
    /// Returns the first record not yet joined, in id order, or null when all four have joined.
    /// </summary>
    CustomGamePlayerData GetFreePlayer()
    {
        CustomGamePlayerData player = null;
        foreach (CustomGamePlayerData data in playerData)
        {
            if (!data.isJoined)
            {
                player = data;
                break;
            }
        }
        return player;
    }

    CustomGamePlayerData GetLastFreePlayer()
    {
        CustomGamePlayerData player = null;
        for (int i = playerData.Count - 1; i >= 0; i--)
        {
            CustomGamePlayerData data = playerData[i];
            if (!data.isJoined)
            {
                player = data;
                break;
            }
        }
        return player;
    }

    /// <summary>
    /// Returns the first slot with no player data that is active in the hierarchy. When none
    /// qualifies it returns 0, whereas GetFreeSlot returns null and checks activeSelf.
    /// </summary>
    int GetFreeSlotIndex()
    {

        int freeSlotIndex = 0;
        for (int i = 0; i < playerSlots.Length; i++)
        {
            if (playerSlots[i].playerData == null && playerSlots[i].gameObject.activeInHierarchy)
            {
                freeSlotIndex = i;
                break;
            }
        }

        return freeSlotIndex;
    }

    CustomGamePlayerSlot GetFreeSlot()
    {
        CustomGamePlayerSlot freeSlot = null;
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (slot.playerData == null && slot.gameObject.activeSelf)
            {
                freeSlot = slot;
                break;
            }
        }

        return freeSlot;
    }

    /// <summary>
    /// Moves right with wrap-around, so the last index goes back to 0. A slot held by a human not
    /// under master control, or a hidden slot, is selected and then skipped by recursing, so the
    /// pointer settles on a slot the master can act on.
    /// </summary>
    void NextSlot()
    {
        slotIndex += 1;
        if (slotIndex >= playerSlots.Length)
        {
            slotIndex = 0;
        }
        SelectSlot();
        if (slotActive.isOccupied && slotActive.playerData.isHuman && !slotActive.panelSettings.IsMasterControl())
        {
            NextSlot();
        }
        if (!playerSlots[slotIndex].gameObject.activeInHierarchy)
        {
            NextSlot();
        }
    }

    void PrevSlot()
    {
        // This mirrors NextSlot: an index of -1 wraps to the last slot.
        slotIndex -= 1;
        if (slotIndex < 0)
        {
            slotIndex = playerSlots.Length - 1;
        }
        SelectSlot();
        if (slotActive.isOccupied && slotActive.playerData.isHuman && !slotActive.panelSettings.IsMasterControl())
        {
            PrevSlot();
        }
        if (!playerSlots[slotIndex].gameObject.activeInHierarchy)
        {
            PrevSlot();
        }
    }

    /// <summary>
    /// Hands the master's focus from the old slot to the new one. The old slot's input is turned
    /// off and its menuIndex carried over only when it is a computer or under master control, so
    /// the new slot opens on the same settings row.
    /// </summary>
    void SelectSlot()
    {
        int menuIndex = 0;

        // Deactivate previous Controller
        if (slotActive != null && slotActive.playerInput != null && slotActive.isOccupied)
        {
            if (!slotActive.playerData.isHuman || slotActive.panelSettings.IsMasterControl())
            {
                slotActive.playerInput.SetEnabled(false);
                menuIndex = slotActive.panelSettings.menuIndex;
                slotActive.SetPointerTarget(null);
            }
        }

        if (!pointer.gameObject.activeInHierarchy)
        {
            Debug.Log("Pointer Object is inactive, therefore will not be affected");
            Debug.Break();
        }
        slotActive = playerSlots[slotIndex];
        RectTransform slotActiveRect = slotActive.transform as RectTransform;
        pointer.anchoredPosition = slotActiveRect.anchoredPosition;
        Debug.Log("Select Slot" + slotIndex + "@ " + slotActiveRect.anchoredPosition);
        Debug.Log("Pointer Position " + pointer.anchoredPosition);
        // Toggling the pointer off and on runs its OnDisable and OnEnable, refreshing it at the
        // new position.
        pointer.gameObject.SetActive(false);
        pointer.gameObject.SetActive(true);
        Debug.Log("RefreshPointer");
        Debug.Log("Pointer Position " + pointer.anchoredPosition);

        // Input is enabled on the new slot only when a joined player is in it; an empty slot just
        // receives the pointer.
        if (slotActive != null && slotActive.playerInput != null && slotActive.playerData != null && slotActive.playerData.isJoined)
        {
            slotActive.playerInput.SetEnabled(true);
            slotActive.panelSettings.menuIndex = menuIndex;
            slotActive.panelSettings.SetSelected();
        }
    }

    /// <summary>
    /// Runs every frame. The timer counts down only while startGamePanel is shown and is reset
    /// whenever the panel is hidden.
    /// </summary>
    void CountdownToStart()
    {

        if (!startGamePanel.activeSelf)
        {
            startTimer = timeToStart;
            return;
        }

        startTimer -= Time.deltaTime;
        // The label rounds up to whole seconds, so 2.3 seconds left shows 3 and 0.4 shows 1.
        startTimerLabel.Format(startTimerLabel.keyword, ((int)(startTimer + 1)).ToString());
        // Rechecking every frame can hide the panel again, which resets the countdown on the next
        // frame.
        CheckStartGame();

        // At zero the timer resets before StartGame, and the panel is hidden whether or not the
        // match actually starts.
        if (startTimer <= 0)
        {
            startTimer = timeToStart;
            StartGame();
            startGamePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Moves player 1 to another slot. The old master slot takes the new slot's player data and is
    /// forced to a computer, then the new slot gets player 1 and refreshes its panel. Passing the
    /// current master slot does nothing.
    /// </summary>
    public void SwitchMasterControl(CustomGamePlayerSlot slotMasterNew)
    {
        if (slotMaster == slotMasterNew)
        {
            return;
        }

        if (slotMaster != null)
        {
            slotMaster.playerData = slotMasterNew.playerData;
            slotMaster.panelSettings.ForceComputer();
        }
        slotMaster = slotMasterNew;
        slotMaster.playerData = GetPlayer(1);
        slotMaster.panelSettings.Refresh();
    }

    /// <summary>
    /// Each mode check returns at once unless its mode is selected, so at most one of them acts.
    /// </summary>
    public void CheckStartGame()
    {
        CheckStartGame_Horde();
        CheckStartGame_Elimination();
        CheckStartGame_BestOf();
        CheckStartGame_Survival();
    }

    /// <summary>
    /// Shows one prompt. The one-player prompt appears when the lobby holds a lone human or a lone
    /// computer, the one-team prompt when every joined player shares a team, and the start prompt
    /// otherwise. Separately, startGamePanel is shown when only computers have joined or all humans
    /// are ready.
    /// </summary>
    void CheckStartGame_Elimination()
    {
        if (customGameData.selectedGameMode != GameMode.Elimination) return;
        if (GetHumanPlayersCount() == 1 && GetComputerPlayersCount() == 0)
        {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(true);
            promptOneTeam.SetActive(false);
        }
        else if (GetHumanPlayersCount() == 0 && GetComputerPlayersCount() == 1)
        {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(true);
            promptOneTeam.SetActive(false);
        }
        else if (GetTeamCount() == 1)
        {
            promptStartGame.SetActive(false);
            promptOneTeam.SetActive(true);
            promptOnePlayer.SetActive(false);
        }
        else
        {
            promptStartGame.SetActive(true);
            promptOnePlayer.SetActive(false);
            promptOneTeam.SetActive(false);
        }

        if (IsAllComputer())
        {
            startGamePanel.SetActive(true);
        }
        else if (IsAllReady())
        {
            startGamePanel.SetActive(true);
        }
        else
        {
            startGamePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Horde shows the start panel when there is at least one team and IsAllReady passes, which for
    /// Horde also accepts a lobby with no humans. The prompts are left unchanged.
    /// </summary>
    void CheckStartGame_Horde()
    {
        if (customGameData.selectedGameMode != GameMode.Horde) return;

        if (GetTeamCount() > 0 && IsAllReady())
        {
            startGamePanel.SetActive(true);
            return;
        }
        startGamePanel.SetActive(false);
    }

    /// <summary>
    /// Applies the same rules as the Elimination check, but to Duel.
    /// </summary>
    void CheckStartGame_BestOf()
    {
        if (customGameData.selectedGameMode != GameMode.Duel) return;
        if (GetHumanPlayersCount() == 1 && GetComputerPlayersCount() == 0)
        {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(true);
            promptOneTeam.SetActive(false);
        }
        else if (GetHumanPlayersCount() == 0 && GetComputerPlayersCount() == 1)
        {
            promptStartGame.SetActive(false);
            promptOnePlayer.SetActive(true);
            promptOneTeam.SetActive(false);
        }
        else if (GetTeamCount() == 1)
        {
            promptStartGame.SetActive(false);
            promptOneTeam.SetActive(true);
            promptOnePlayer.SetActive(false);
        }
        else
        {
            promptStartGame.SetActive(true);
            promptOnePlayer.SetActive(false);
            promptOneTeam.SetActive(false);
        }

        if (IsAllComputer())
        {
            startGamePanel.SetActive(true);
        }
        else if (IsAllReady())
        {
            startGamePanel.SetActive(true);
        }
        else
        {
            startGamePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the same rule as Horde, but here IsAllReady still needs at least one human.
    /// </summary>
    void CheckStartGame_Survival()
    {
        if (customGameData.selectedGameMode != GameMode.Survival) return;

        if (GetTeamCount() > 0 && IsAllReady())
        {
            startGamePanel.SetActive(true);
            return;
        }
        startGamePanel.SetActive(false);
    }

    /// <summary>
    /// Gives each joined player on team 0 the lowest free team. GetFreeTeam sees earlier
    /// assignments, so teams 0, 2, 0 become 1, 2, 3.
    /// </summary>
    public void SetAutoTeams()
    {
        foreach (CustomGamePlayerData data in playerData)
        {
            if (!data.isJoined) continue;
            if (data.teamId == 0)
            {
                data.teamId = GetFreeTeam();
            }
        }
    }

    /// <summary>
    /// The mechIndex values 0 to 2 match the three random entries at the front of mechProfiles.
    /// Index 0 picks any profile from index 3 onward (Random.Range's int upper bound is exclusive),
    /// 1 picks a saved profile and 2 picks a random data preset. Any other index keeps the chosen
    /// mech.
    /// </summary>
    public void SetRandomMechs()
    {
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (!slot.isOccupied) continue;
            if (slot.panelSettings.mechIndex == 0)
            {
                slot.playerData.mechProfile = mechProfiles[Random.Range(3, mechProfiles.Count)];
            }
            else if (slot.panelSettings.mechIndex == 1)
            {
                slot.playerData.mechProfile = Profile.Instance.mechProfiles[Random.Range(0, Profile.Instance.mechProfiles.Count)];
            }
            else if (slot.panelSettings.mechIndex == 2)
            {
                slot.playerData.mechProfile = Data.Instance.MechPresets.GetRandom().ToMechProfile();
            }
        }
    }

    public void SetAdvancedSettings()
    {
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (!slot.isOccupied)
            {
                continue;
            }

            slot.panelSettingsAdv.ApplyToSetting();
        }
    }

    /// <summary>
    /// Turning inputs off disables every slot's input. Turning them on enables occupied human
    /// slots, plus the active slot when it holds a computer, since a computer slot uses the
    /// master's Rewired player.
    /// </summary>
    public void SetInputsEnabled(bool val)
    {
        if (!val)
        {
            foreach (CustomGamePlayerSlot slot in playerSlots)
            {
                if (slot.playerInput != null)
                {
                    slot.playerInput.SetEnabled(false);
                }
            }
        }
        else
        {
            foreach (CustomGamePlayerSlot slot in playerSlots)
            {
                if ((slot.playerInput != null) && slot.isOccupied)
                {
                    if (slot.playerData.isHuman)
                    {
                        slot.playerInput.SetEnabled(true);
                    }
                    if ((slotActive == slot) && !slot.playerData.isHuman)
                    {
                        slot.playerInput.SetEnabled(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skipped for lobbies with only computers. Among slots with a Rewired player and computerLevel
    /// 5, the first to use a Rewired id keeps it and only the first keyboard slot keeps the
    /// keyboard. Any later slot repeating either becomes a computer with layout None.
    /// </summary>
    public void SetControls()
    {
        if (GetHumanPlayersCount() == 0 && GetComputerPlayersCount() > 0)
        {
            return;
        }

        bool isKeyboardClaimed = false;
        List<int> rewiredControllerIds = new List<int>();
        foreach (CustomGamePlayerSlot slot in playerSlots)
        {
            if (slot == null) continue;
            if (slot.playerData == null) continue;
            if (slot.playerData.rewiredPlayer == null) continue;
            if (slot.playerData.computerLevel != 5) continue;

            if ( ( isKeyboardClaimed && slot.playerData.controlLayout == "Keyboard")
                || rewiredControllerIds.Contains(slot.playerData.rewiredPlayer.id))
            {
                slot.playerData.isHuman = false;
                slot.playerData.computerLevel = 5;
                slot.playerData.controlLayout = "None";
            }
            else
            {
                rewiredControllerIds.Add(slot.playerData.rewiredPlayer.id);
                if (slot.playerData.controlLayout == "Keyboard")
                {
                    isKeyboardClaimed = true;
                }
            }
        }
    }

    /// <summary>
    /// Only re-evaluates the start rules and closes the menu; the match itself starts through the
    /// countdown or StartGame.
    /// </summary>
    public void ForceStartGame()
    {
        CheckStartGame();
        continuePanel.SetActive(false);
    }

    public void ForceCancel()
    {
        continuePanel.SetActive(false);
    }

    /// <summary>
    /// Needs both the start prompt and the start panel visible. The match then starts at once for
    /// lobbies with only computers; otherwise it starts only when every human is ready.
    /// </summary>
    void StartGame()
    {
        if (promptStartGame.activeInHierarchy && startGamePanel.activeInHierarchy)
        {
            if (GetHumanPlayersCount() == 0 && GetComputerPlayersCount() > 0)
            {
                root.StartGame();
                return;
            }
            if (IsAllReady())
            {
                root.StartGame();
            }
        }
    }

    void Cancel()
    {
        Debug.Log("CustomGamePlayer OnCancel");
        // Cancel leaves for the game config screen only when the pointer is on an empty slot.
        if (!slotActive.isOccupied)
        {
            root.OpenGameConfig();
        }
    }

    /// <summary>
    /// Destroys each PlayerInputUI component that FindObjectsOfType returns; their GameObjects
    /// remain.
    /// </summary>
    public void DestroyInputs()
    {
        PlayerInputUI[] inputs = GameObject.FindObjectsOfType<PlayerInputUI>();

        foreach (PlayerInputUI input in inputs)
        {
            Destroy(input);
        }
    }
}
