/*
 * Builds and runs the gesture picker for one mech profile, chosen through SetTarget. The first
 * call to ShowGestures loads every Gesture asset under the resource path. Each call then destroys
 * the old buttons, creates one button per gesture, marks the one matching the profile's active
 * gesture and focuses the first button through the GarageColumnHighlight on this object. The dummy
 * mech is reset and its rotation is locked while the menu is open, and StopAllAnimations returns
 * it to idle with weapons shown, fists and free rotation. While the menu is enabled, cancel input
 * presses the back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GarageGestureMenu : MonoBehaviour
{
    int _targetMechIndex;
    public RectTransform[] siblingsToMakeLast;

    public List<GameObject> gestureButtons;
    public Gesture[] gestureList;
    const string gestureListPath = "Data/Gestures";

    public MechPreviewController previewController;
    public Animator dummyMechAnimator;
    public PlayerBodyParts dummyMechBodyParts;
    PlayerLoadout dummyMechLoadout;

    public GameObject buttonPrefab;
    public RectTransform parentTransform;
    bool isInitialized;

    [Header("Input")]
    public PlayerInputUI playerInput;
    public Button buttonBack;

    public int targetMechIndex
    {
        get
        {
            return _targetMechIndex;
        }
        private set
        {
            _targetMechIndex = value;
        }
    }

    public MechProfile targetProfile
    {
        get
        {
            // Reads Profile.Instance on every access, so it follows the current index; an index
            // outside mechProfiles throws.
            return Profile.Instance.mechProfiles[_targetMechIndex];
        }
    }

    public void SetTarget(int mechIndex)
    {
        _targetMechIndex = mechIndex;
    }

    private void OnEnable()
    {
        SubscribeBasic();
    }

    private void OnDisable()
    {
        UnsubscribeBasic();
    }

    void ClearGestureButtons()
    {
        for (int i = 0; i < gestureButtons.Count; i++)
        {
            // Each button is removed from the highlight's focus list before it is destroyed, so
            // that list keeps no entries for destroyed buttons.
            GetComponent<GarageColumnHighlight>().focusableObjects.Remove(gestureButtons[i]);
            Destroy(gestureButtons[i]);
        }
        gestureButtons.Clear();
    }

    void CreateGestureButtons()
    {
        for (int i = 0; i < gestureList.Length; i++)
        {
            GameObject buttonGo = Instantiate(buttonPrefab, parentTransform);
            buttonGo.SetActive(true);
            buttonGo.name = gestureList[i].displayName + " Gesture Button";
            // MarkEquipppedItem is handed to each button as a callback that re-runs the equipped
            // marking across all buttons.
            buttonGo.GetComponent<GestureEquipButton>().Initialize(gestureList[i], targetMechIndex, dummyMechAnimator, dummyMechBodyParts, MarkEquipppedItem);
            gestureButtons.Add(buttonGo);
        }

        for (int i = 0; i < siblingsToMakeLast.Length; i++)
        {
            // The new buttons were added as the last children, so these siblings are moved back
            // behind them to stay at the end of the layout.
            siblingsToMakeLast[i].SetAsLastSibling();
        }

        MarkEquipppedItem();

        // Only the first button joins the focus list. With no gestures loaded, index 0 throws
        // here.
        GetComponent<GarageColumnHighlight>().focusableObjects.Add(gestureButtons[0]);
    }

    void PoseDummy()
    {
        previewController.rotator.Reset();
        previewController.rotator.SetRotationEnabled(false);
    }

    void PopulateGestureList()
    {
        gestureList = Resources.LoadAll<Gesture>(gestureListPath);
        isInitialized = true;
    }

    #region Public functions
    public void ShowGestures()
    {
        // First call only: loads the gestures and caches the dummy's PlayerLoadout, which
        // StopAllAnimations reads, so ShowGestures must run before StopAllAnimations.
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

    public void HideGestures()
    {
        gameObject.SetActive(false);
    }

    public void StopAllAnimations()
    {
        dummyMechAnimator.Play("customizationIdle");

        if(dummyMechLoadout.dummyLeftWeapon != null)
        {
            dummyMechLoadout.dummyLeftWeapon.gameObject.SetActive(true);
        }

        if (dummyMechLoadout.dummyRightWeapon != null)
        {
            dummyMechLoadout.dummyRightWeapon.gameObject.SetActive(true);
        }

        dummyMechBodyParts.SetLeftHandTo(Gesture.HandType.fist);
        dummyMechBodyParts.SetRightHandTo(Gesture.HandType.fist);
        previewController.rotator.Reset();
        previewController.rotator.SetRotationEnabled(true);
    }
    #endregion

    private void SubscribeBasic()
    {
        // The method group creates a delegate with the same target and method each time, so the
        // removal in UnsubscribeBasic matches this one.
        playerInput.onCancel += buttonBack.onClick.Invoke;
    }

    private void UnsubscribeBasic()
    {
        playerInput.onCancel -= buttonBack.onClick.Invoke;
    }

    void MarkEquipppedItem()
    {
        for (int i = 0; i < gestureButtons.Count; i++)
        {
            GestureEquipButton equipButton = gestureButtons[i].GetComponent<GestureEquipButton>();

            // Only the buttons whose gesture equals the active gesture are marked, and all others
            // are cleared, so a mark from an earlier gesture does not remain.
            if (equipButton.gestureData == targetProfile.activeGesture)
            {
                equipButton.MarkAsEquipped(true);
            }
            else
            {
                equipButton.MarkAsEquipped(false);
            }
        }
    }
}
