/*
 * Drives the garage scene's menu flow. Each ShowMenu method hides the other menus, sets the
 * camera, stat display and playerInput handlers, allows or disables column input and names the
 * header. Most of them also record lastActiveScreen so ShowLastActiveMenu can return there.
 * HideAllMenus blocks the input-gated ShowMenu methods for 0.1 seconds through acceptingInput and
 * DelayInput. Static WasTestingMech and TestMechIndex carry state across a test run so Start can
 * reopen Customize on the same mech.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneGarage : MonoBehaviour
{
    public enum LastActiveScreen
    {
        MechSelect, MechCustomize, EquipList, EquipMenu, ColorBasic, ColorAdvancedParts,
        ColorAdvanced, Gesture, WinPose
    }

    /// <summary>
    /// Assigned in Start, so it is null until this object's Start has run.
    /// </summary>
    public static SceneGarage Instance = null;

    [Header("Garage Scripts")]
    public GarageHeader garageHeader = null;
    public GarageCamera garageCamera = null;
    public GarageMechPreview garageMechPreview = null;
    public GarageMechNameDisplay garageMechNameDisplay = null;
    public GarageMechRenameMenu garageMechRenameMenu = null;
    public GarageGestureMenu garageGestureMenu;
    public GarageWinPoseMenu garageWinPoseMenu;
    public GarageControlDisplay garageControlDisplay;
    public MechPreviewController mechPreviewController;

    [Header("Garage Segments with Columns")]
    public GarageColumnControl garageColumnControl;
    public GarageMechEquipMenu garageMechEquipMenu;
    public GarageMechColorMenu garageMechColorMenu;
    public GarageMechEquipEvaluator garageMechEquipEvaluator;

    [Header("Stat Cards")]
    public GarageStatCardPart statCardPart;
    public GarageStatCardOverall statCardOverall;

    [Header("Menus")]
    public GameObject menuMechSelect;
    public GameObject menuMechCustomize;
    public GameObject menuFullPartList;

    [Header("User Interface")]
    public InputField inputRename = null; // also manages renaming
    public GameObject statsDisplay;
    public Button buttonPreviewPrev;
    public Button buttonPreviewNext;
    public Text[] mechButtonText;

    // Back buttons
    [Header("Back Buttons")]
    public Button buttonMechSelectBack;
    public Button buttonCustomizeBack;
    public Button buttonEquipmentListBack;
    public Button buttonEquipmentBack;

    [Header("Input")]
    public PlayerInputUI playerInput;
    public ControlListener controlListener;

	public LastActiveScreen lastActiveScreen;

	/// <summary>
	/// Static, so these survive loading another scene and coming back. TestMech sets them,
	/// ShowMenuMechSelect clears them, and Start treats a negative index as none.
	/// </summary>
	public static bool WasTestingMech;
    public static int TestMechIndex = -1;

    /// <summary>
    /// Goes false in HideAllMenus and true again 0.1 seconds later. ShowMenu methods that check it
    /// return early in between, which blocks a second menu switch within that window.
    /// </summary>
    public bool acceptingInput = true;

    void Start()
    {
        Instance = this;

        MenuBGM.Play(1);

        // Format all mech names
        ResetMechNames();

        // After a test run with a valid index, reopens Customize on that mech; otherwise previews
        // mech 0 in Mech Select.
        if (WasTestingMech && TestMechIndex >= 0)
        {
            garageMechPreview.PreviewMech(TestMechIndex);
            ShowMenuMechCustomize();
        }
        else
        {
            garageMechPreview.PreviewMech(0);
            ShowMenuMechSelect();
        }

        acceptingInput = true;

        GarageColumnControl.Instance.ForceToMenuColumn();
    }

    // Listener entry points from UI
    public void ShowMenuMechSelect()
    {
        lastActiveScreen = LastActiveScreen.MechSelect;

        HideAllMenus();

        // Refreshes the mech button labels so a name set by ApplyName shows up.
        ResetMechNames();

        // Drops the customize handlers for left, right and cancel before attaching only cancel, so
        // mech switching is off on this screen.
        UnsubscribeCustomize();
        SubscribeMechSelect();
        
        // Leaving for Mech Select ends any test-return state, so a later Start opens Mech Select.
        WasTestingMech = false;
        TestMechIndex = -1;
		garageCamera.SetSidePerspective();
        menuMechSelect.SetActive(true);
        statsDisplay.SetActive(true);
        garageControlDisplay.SetState(GarageControlDisplay.State.MechSelect);

        // allow input
        garageColumnControl.AllowInput();

        garageHeader.AddToHeaderString("Mech Select");
    }

    public void ShowMenuMechCustomize()
    {
        lastActiveScreen = LastActiveScreen.MechCustomize;

        HideAllMenus();
        
        UnsubscribeMechSelect();
        SubscribeCustomize();

        garageCamera.SetSidePerspective();
        menuMechCustomize.SetActive(true);
        statsDisplay.SetActive(true);
        garageControlDisplay.SetState(GarageControlDisplay.State.Customize);

        // allow input
        garageColumnControl.AllowInput();
        
        garageHeader.AddToHeaderString("Customize");
    }

    /// <summary>
    /// lastActiveScreen is left unchanged here, so ShowLastActiveMenu returns to whatever screen
    /// was recorded before.
    /// </summary>
    public void ShowMenuArmaments()
	{
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        HideAllMenus();

        UnsubscribeCustomize();

        garageCamera.SetSidePerspective();
        garageMechEquipMenu.ShowWeapons();

        // allow input
        garageColumnControl.AllowInput();

        garageHeader.AddToHeaderString("Equipment");
    }

    /// <summary>
    /// Like ShowMenuArmaments, this leaves lastActiveScreen unchanged.
    /// </summary>
    public void ShowMenuBodyParts()
	{
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        HideAllMenus();

        UnsubscribeCustomize();

        garageCamera.SetSidePerspective();
        garageMechEquipMenu.ShowBodyParts();

        // allow input
        garageColumnControl.AllowInput();

        garageHeader.AddToHeaderString("Body parts");
    }

    public void ShowMenuAllParts()
    {
        // Don't show menu if input not acceptable right now
        if(!acceptingInput)
		{
            return;
		}

        lastActiveScreen = LastActiveScreen.EquipMenu;

        HideAllMenus();

        UnsubscribeCustomize();

        // Refreshes the overall stat card and clears stale comparison text before the list
        // appears.
        statCardOverall.UpdateStats();
        statCardOverall.ClearCompareText();

        garageCamera.SetSidePerspective();
        menuFullPartList.SetActive(true);

        // allow input
        garageColumnControl.AllowInput();

        garageHeader.AddToHeaderString("All Equipment");
    }

    /// <summary>
    /// Unlike the other input-gated menus, this does not call HideAllMenus, so visible menus stay
    /// up and acceptingInput is not reset; column input is disabled instead.
    /// </summary>
    public void ShowMenuAdvancedColor()
	{
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        lastActiveScreen = LastActiveScreen.ColorAdvanced;

        UnsubscribeCustomize();

        garageCamera.SetSidePerspective();
        statsDisplay.SetActive(false);

        // Disable input for this menu
        garageColumnControl.DisableInput();

        garageHeader.AddToHeaderString("Advanced Colors");
    }

    public void ShowMenuColor()
    {
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        lastActiveScreen = LastActiveScreen.ColorBasic;

        HideAllMenus();

        UnsubscribeCustomize();

        garageCamera.SetDefaultPerspective();
        statsDisplay.SetActive(false);

        garageMechColorMenu.ShowMenuBasic();

        // Disable input for this menu
        garageColumnControl.DisableInput();

        garageHeader.AddToHeaderString("Colors");
    }

    public void ShowMenuWinPose()
    {
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        lastActiveScreen = LastActiveScreen.WinPose;

        HideAllMenus();

        UnsubscribeCustomize();

        // The pose perspective is shared by the win pose and gesture menus, which also hide the
        // stat display.
        garageCamera.SetPosePerspective();
        statsDisplay.SetActive(false);

        garageWinPoseMenu.ShowWinPoses();
        garageControlDisplay.SetState(GarageControlDisplay.State.WinPose);

        // Disable input for this menu
        garageColumnControl.DisableInput();


        garageHeader.AddToHeaderString("Win Poses");
    }

    public void ShowMenuGesture()
    {
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        lastActiveScreen = LastActiveScreen.Gesture;

        HideAllMenus();

        UnsubscribeCustomize();

        garageCamera.SetPosePerspective();
        statsDisplay.SetActive(false);

        garageControlDisplay.SetState(GarageControlDisplay.State.Gesture);
        garageGestureMenu.ShowGestures();

        // Disable input for this menu
        garageColumnControl.DisableInput();
        
        garageHeader.AddToHeaderString("Gestures");
    }

    public void ShowMenuRename()
    {
        // Don't show menu if input not acceptable right now
        if (!acceptingInput)
        {
            return;
        }

        HideAllMenus();

        UnsubscribeCustomize();

        garageCamera.SetSidePerspective();
        garageMechRenameMenu.Show();
        // Prefills the rename field with the current name of the mech being evaluated.
        garageMechRenameMenu.SetName(garageMechEquipEvaluator.targetProfile.name);

        // Disable input for this menu
        garageColumnControl.DisableInput();
    }

    public void ApplyName()
    {
        // Names are stored upper-cased, so "alpha" becomes "ALPHA", matching how ResetMechNames
        // displays them; the save follows so the rename persists.
        garageMechEquipEvaluator.targetProfile.name =
            inputRename.text.ToUpper();
        garageMechNameDisplay.SetValue(garageMechEquipEvaluator.targetProfile.name);

        Profile.Instance.Save();
    }

    /// <summary>
    /// The int is cast to ComputerLevel. The target index is stored before the run starts so Start
    /// can return to this mech afterwards.
    /// </summary>
    public void TestMech(int computerLevel)
    {
        MenuBGM.Pause();

        WasTestingMech = true;
        TestMechIndex = garageMechEquipEvaluator.targetMechIndex;
        GameArcadeSession.StartTestRun(garageMechEquipEvaluator.targetProfile, 
            (ComputerLevel)computerLevel, controlListener.controlType);
    }

    public void ShowLastActiveMenu()
	{
		// Replays the ShowMenu method for the recorded screen. EquipList and EquipMenu both land
		// in ShowMenuAllParts, and the advanced colour screens are reopened through
		// GarageMechColorMenu.Instance.
		switch(lastActiveScreen)
		{
			case LastActiveScreen.MechSelect: ShowMenuMechSelect(); break;
			case LastActiveScreen.MechCustomize: ShowMenuMechCustomize(); break;
			case LastActiveScreen.EquipList: ShowMenuAllParts(); break;
			case LastActiveScreen.EquipMenu: ShowMenuAllParts(); break;
			case LastActiveScreen.ColorBasic: 
                ShowMenuColor();
                Debug.Log("ShowMenuBasic");
                break;
			case LastActiveScreen.ColorAdvanced: GarageMechColorMenu.Instance.ShowMenuAdvance(); break;
			case LastActiveScreen.ColorAdvancedParts: 
                GarageMechColorMenu.Instance.ShowMenuAdvance_PartSelect();
                Debug.Log("LastActiveScreen: ColorAdvancedParts");
                break;
			case LastActiveScreen.Gesture: ShowMenuGesture(); break;
            case LastActiveScreen.WinPose: ShowMenuWinPose(); break;
		}
	}

    public void HideAllMenus()
    {

        menuFullPartList.SetActive(false);
        menuMechSelect.SetActive(false);
        menuMechCustomize.SetActive(false);
        garageGestureMenu.HideGestures();
        garageWinPoseMenu.HideWinPoses();

        garageMechRenameMenu.Hide();
        garageMechEquipMenu.gameObject.SetActive(false);
        garageMechColorMenu.gameObject.SetActive(false);
        // Resets column input to allowed; menus that need it off call DisableInput after this.
        garageColumnControl.AllowInput();

        // Starts the input lockout. Each call starts its own DelayInput, and the first one to
        // finish sets the flag true. For example, calls at 0 and 0.05 seconds both reopen input at
        // 0.1 seconds.
        acceptingInput = false;
        StartCoroutine(DelayInput());
    }

    void ResetMechNames()
    {
        // Skips labelling when no Profile exists; otherwise mechButtonText needs at least as many
        // entries as there are mech profiles.
        if (Profile.Instance == null)
            return;

        for (int i = 0; i < Profile.Instance.mechProfiles.Count; i++)
        {
            MechProfile mechData = Profile.Instance.mechProfiles[i];
            mechButtonText[i].text = mechData.name.ToUpper();
        }
    }

    /// <summary>
    /// Acts only in the menu column with the preview UI active. It then presses the back button of
    /// the first active menu in this order: customize, mech select, full part list, equip menu.
    /// With none of them active it does nothing.
    /// </summary>
    void Cancel()
    {
        // Don't go back if not in menu column
        if (!GarageColumnControl.Instance.IsInMenuColumn())
        {
            return;
        }

        // Do not back out if preview controller not active
        if(!mechPreviewController.isUIActive)
		{
            return;
		}

        if (menuMechCustomize.activeSelf)
        {
            buttonCustomizeBack.onClick.Invoke();
        }
        else if (menuMechSelect.activeSelf)
        {
            buttonMechSelectBack.onClick.Invoke();
        }
        else if (menuFullPartList.activeSelf)
        {
            buttonEquipmentListBack.onClick.Invoke();
        }
        else if (garageMechEquipMenu.gameObject.activeSelf)
        {
            buttonEquipmentBack.onClick.Invoke();
        }
    }

    void SubscribeMechSelect()
	{
        // Removing first keeps Cancel from being attached twice; -= with a handler that is not
        // present leaves the delegate unchanged.
        UnsubscribeMechSelect();

        // Subscribe to our player input
        playerInput.onCancel += Cancel;
    }

    // Can Subscribe when entering customize menu
    public void SubscribeCustomize()
	{
        // The leading unsubscribe keeps repeated calls from stacking duplicate handlers.
        UnsubscribeCustomize();

        // Listen to our player input to switch mechs and go back
        playerInput.onMoveLeft += PreviousMech;
        playerInput.onMoveRight += NextMech;
		playerInput.onCancel += Cancel;
    }

    void UnsubscribeMechSelect()
	{
        // Unsubscribe from our player input
        playerInput.onCancel -= Cancel;
    }

    // Can Unsubscribe when exiting customize menu
    public void UnsubscribeCustomize()
    {
        // Stop listening to our player input
        playerInput.onMoveLeft -= PreviousMech;
        playerInput.onMoveRight -= NextMech;
        playerInput.onCancel -= Cancel;
    }

	/// <summary>
	/// Acts only in the menu column, then presses the preview-next button so that button's
	/// listeners do the switching.
	/// </summary>
	void NextMech()
    {
        // Don't switch mechs if not in menu column
        if (!GarageColumnControl.Instance.IsInMenuColumn())
        {
            return;
        }

		buttonPreviewNext.onClick.Invoke(); 
    }

    void PreviousMech()
    {
        // Don't switch mechs if not in menu column
        if (!GarageColumnControl.Instance.IsInMenuColumn())
        {
            return;
        }

		buttonPreviewPrev.onClick.Invoke(); 
    }

    IEnumerator DelayInput()
    {
        // Waits 0.1 seconds of scaled game time before reopening input.
        yield return new WaitForSeconds(0.1f);

        acceptingInput = true;
    }
}
