/*
 * Runs the garage win-pose picker. On the first ShowWinPoses it loads the WinPose assets from
 * Resources. On every ShowWinPoses it rebuilds one WinPoseEquipButton per pose for the target
 * mech, locks the preview at the mech's saved angle and focuses the first button. Each button
 * previews its pose on the shared dummy mech, and a click calls back into MarkEquipppedItem to
 * refresh every equipped marker. The remaining public methods persist the preview angle or return
 * the dummy to idle, and while enabled a cancel press clicks the back button.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public class GarageWinPoseMenu : MonoBehaviour
{
	/// <summary>
	/// Index into Profile.Instance.mechProfiles. Each button copies it when it is created, so
	/// SetTarget must run before ShowWinPoses for the new buttons to act on that mech.
	/// </summary>
	int _targetMechIndex;
	public int targetMechIndex
	{
		get { return _targetMechIndex; }
		private set { _targetMechIndex = value; }
	}

	public RectTransform[] siblingsToMakeLast;
	
    public List<GameObject> gestureButtons;

    public WinPose[] winPoseList;
    const string winPoseListPath = "Data/WinPoses";

    // The preview object and its animator controller
    public MechPreviewController previewController;
    public Animator dummyMechAnimator; // used to animate preview objects
    public PlayerBodyParts dummyMechBodyParts;
    PlayerLoadout dummyMechLoadout;

    public GameObject buttonPrefab;
    public RectTransform parentTransform;

    /// <summary>
    /// False until the first ShowWinPoses, which loads the pose list and caches dummyMechLoadout;
    /// StopAllAnimations relies on that cached loadout.
    /// </summary>
    bool isInitialized;

    [Header("Input")]
    public PlayerInputUI playerInput;
    public UnityEngine.UI.Button buttonBack;

	public MechProfile targetProfile
	{
		get { return Profile.Instance.mechProfiles[_targetMechIndex]; }
	}

	public void SetTarget(int mechIndex)
    {
        _targetMechIndex = mechIndex;
    }

	void OnEnable()
	{
        SubscribeBasic();
    }

    void OnDisable()
    {
        UnsubscribeBasic();
    }

    /// <summary>
    /// Destroys the buttons from the previous showing before emptying the list, so repeated
    /// ShowWinPoses calls do not stack duplicate entries.
    /// </summary>
    void ClearGestureButtons()
	{
        for (int i = 0; i < gestureButtons.Count; i++)
        {
            Destroy(gestureButtons[i]);
        }
        gestureButtons.Clear();
    }

    void CreateGestureButtons()
    {
        for (int i = 0; i < winPoseList.Length; i++)
        {
            GameObject newButton = GameObject.Instantiate(buttonPrefab, parentTransform);

            // Initialize button
            newButton.SetActive(true);

            newButton.name = winPoseList[i].displayName + " Gesture Button";
            WinPoseEquipButton gba = newButton.GetComponent<WinPoseEquipButton>();
            gba.Initialize(winPoseList[i], _targetMechIndex, dummyMechAnimator,
                dummyMechBodyParts, MarkEquipppedItem);

            gestureButtons.Add(newButton);
        }

        // Moves these after the freshly instantiated buttons so they stay at the end of the
        // parent's layout.
        for (int i = 0; i < siblingsToMakeLast.Length; i++)
        {
            siblingsToMakeLast[i].SetAsLastSibling();
        }

        // Needs at least one loaded pose, since it indexes the first button.
        GetComponent<GarageColumnHighlight>().focusableObjects.Add(gestureButtons[0]);

        MarkEquipppedItem();
    }

	void PoseDummy()
	{
        previewController.rotator.Reset();
        // User rotation stays off while poses are shown; StopAllAnimations turns it back on.
        previewController.rotator.SetRotationEnabled(false);
        previewController.SetRotation(targetProfile.activeWinposeYRotation);
    }

	void PopulateGestureList()
	{
        // Load list of gestures
        winPoseList = Resources.LoadAll<WinPose>(winPoseListPath);
        isInitialized = true;
    }

    public void ShowWinPoses()
    {
        if (!isInitialized)
        {
            PopulateGestureList();
            dummyMechLoadout = dummyMechBodyParts.gameObject.GetComponent<PlayerLoadout>();
        }

        ClearGestureButtons();
        CreateGestureButtons();

        PoseDummy();

        gameObject.SetActive(true);

        GetComponent<GarageColumnHighlight>().FocusHighlightOn(gestureButtons[0]);
    }

    public void HideWinPoses()
    {
        gameObject.SetActive(false);
    }

    public void SaveTargetProfileRotation()
    {
        // eulerAngles.y is reported in degrees from 0 to 360, so a facing set as -90 is read back
        // and stored as 270.
        targetProfile.activeWinposeYRotation = dummyMechAnimator.transform.eulerAngles.y;
        Profile.Instance.Save();
    }

    public void ResetTargetProfileRotation()
    {
        // Sets the preview to 180 degrees, then persists whatever Y the animator transform reports
        // through SaveTargetProfileRotation.
        previewController.SetRotation(180);
        SaveTargetProfileRotation();
    }

    public void StopAllAnimations()
    {
        // Undoes a pose preview: idle animation, both dummy weapons shown, fists on both hands.
        dummyMechAnimator.Play("customizationIdle");
        if (dummyMechLoadout.dummyLeftWeapon != null)
        {
            dummyMechLoadout.dummyLeftWeapon.gameObject.SetActive(true);
        }
        if (dummyMechLoadout.dummyRightWeapon != null)
        {
            dummyMechLoadout.dummyRightWeapon.gameObject.SetActive(true);
        }
        dummyMechBodyParts.SetLeftHandTo(Gesture.HandType.fist);
        dummyMechBodyParts.SetRightHandTo(Gesture.HandType.fist);

        // Reset rotation
        previewController.rotator.Reset();
        previewController.rotator.SetRotationEnabled(true);
    }

	void SubscribeBasic()
	{
        // Subscribe to our player input
        playerInput.onCancel += buttonBack.onClick.Invoke;
    }

	void UnsubscribeBasic()
	{
		// Unsubscribe to the player input
		playerInput.onCancel -= buttonBack.onClick.Invoke;
    }

    void MarkEquipppedItem()
    {
        for (int i = 0; i < gestureButtons.Count; i++)
        {
            var script = gestureButtons[i].GetComponent<WinPoseEquipButton>();
            // Reference comparison with the profile's active WinPose; only the matching button
            // gets the icon and full opacity, and all others are dimmed.
            if (script.winPoseData == targetProfile.activeWinPose)
            {
                script.MarkAsEquipped(true);
            }
            else
            {
                script.MarkAsEquipped(false);
            }
        }
    }
}
