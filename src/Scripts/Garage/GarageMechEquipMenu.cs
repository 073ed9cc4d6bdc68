/*
 * Builds the garage part-picking list for one slot of the mech: choosing a tab fills a scrolling
 * list with one button per equippable item, wires gamepad up/down navigation between the rows and
 * the Back button, and selects the currently equipped item (or the first one) at the end of the
 * frame. The menu type decides both the item source and whether the control display shows weapon
 * or body-part prompts. While the menu is enabled it listens for cancel and left/right input,
 * which trigger Back and cycle tabs, and it locks the preview rotator. Stat previews are pushed to
 * the stats card and the overall card through UpdateStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageMechEquipMenu : MonoBehaviour
{
    [Header("Garage")]
    public GarageControlDisplay controlDisplay;
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageStatsDisplay statsDisplay;
    public GarageStatCardOverall statsOverall;
    public MechPreviewController previewController;

    [Header("Garage Mech Equip Menu")]
    public Text headerText;
    public ScrollRect scrollView;
    public Transform listRoot;
    public GameObject itemPrefab;
    /// <summary>
    /// Current tab; its inspector value is also the tab Start loads, which is why Start forces the
    /// load.
    /// </summary>
    public MenuType menuType;
    public Button buttonBack;

    [Header("Header")]
    public string[] headerTitles;

    [Header("Tabs")]
    public GameObject tabWeapons;
    public GameObject tabBodyParts;

    /// <summary>
    /// Indexed by the MenuType integer value, in the same order as headerTitles.
    /// </summary>
    public NavigationTab[] tabs;
    public Image[] internalDots;
    public Sprite internalDotOn;
    public Sprite internalDotOff;

    [Header("Input")]
    public PlayerInputUI playerInput;

    /// <summary>
    /// Spawned row objects in display order; stays null until Start, and the list loaders and
    /// ClearList return early while it is null.
    /// </summary>
    private List<GameObject> listItems;
    /// <summary>
    /// First row spawned for the current tab; used for the initial selection when no row is
    /// equipped.
    /// </summary>
    private GameObject itemSelectedFirst;
    /// <summary>
    /// Row of the item equipped in the current slot; when several items match, the last one spawned
    /// wins.
    /// </summary>
    private GameObject itemSelectedEquipped;

    /// <summary>
    /// The order matters: the first four values are body slots and the rest are weapons, which
    /// ShowPartListIndex, NextTab and PrevTab rely on when they convert plain integers.
    /// </summary>
    public enum MenuType
    {
        BodyHead,
        BodyTorso,
        BodyArms,
        BodyLegs,
        WeaponLeft,
        WeaponRight,
        WeaponShoulder,
        WeaponBack,
        WeaponInternal
    }

    private void Start()
    {
        listItems = new List<GameObject>();
        ClearTabs();
        LoadList(menuType, true);
    }

    public void ShowWeapons()
    {
        statsOverall.CacheStats();
        this.gameObject.SetActive(true);
        controlDisplay.SetState(GarageControlDisplay.State.CustomizeWeapon);
        LoadList(MenuType.WeaponLeft);
    }

    public void ShowBodyParts()
    {
        statsOverall.CacheStats();
        this.gameObject.SetActive(true);
        controlDisplay.SetState(GarageControlDisplay.State.CustomizeBodyPart);
        LoadList(MenuType.BodyHead);
    }

    /// <summary>
    /// Splits index 0-3 into body parts and higher values into weapons, then loads the exact tab;
    /// for index 6 ShowWeapons first loads WeaponLeft, then the final LoadList switches to
    /// WeaponShoulder.
    /// </summary>
    public void ShowPartListIndex(int index)
    {
        int bodyTabCount = 4;

        if (index < bodyTabCount)
        {
            ShowBodyParts();
        }
        else
        {
            ShowWeapons();
        }

        statsDisplay.ShowPartWindow();
        LoadList((MenuType)index);
    }

    public void LoadList(int type)
    {
        LoadList((MenuType)type);
    }

    public void UpdateHeaderText()
    {
        // For the internal tab the title gets a count suffix, so with 2 internals equipped and a
        // maximum of 3 the header reads the title followed by "(2/3)".
        headerText.text = headerTitles[(int)menuType];

        if (menuType == MenuType.WeaponInternal)
        {
            headerText.text += "(";
            headerText.text += equipEvaluator.targetProfile.weapons.internalsCount.ToString();
            headerText.text += "/";
            headerText.text += Data.Instance.maxEquippableInternal.ToString();
            headerText.text += ")";
        }
    }

    /// <summary>
    /// Unless forced, asking for the tab that is already shown does nothing, so repeated tab
    /// presses do not rebuild the list.
    /// </summary>
    public void LoadList(MenuType type, bool forced = false)
    {
        if (menuType == type && !forced)
            return;

        ClearTabs();
        ClearList();
        RefreshInternalDots();
        // Both selection targets are reset here so that LoadList<T> can record them again for the
        // new tab.
        itemSelectedEquipped = null;
        itemSelectedFirst = null;

        menuType = type;
        tabs[(int)type].TogglePointer(true);
        headerText.text = headerTitles[(int)type];

        // Left and right arm slots share the same item source; the slot only matters later in
        // IsEquippedAt, which receives menuType.
        if (menuType == MenuType.BodyHead)
            LoadList(Data.Instance.Equippables.GetHeads());
        else if (menuType == MenuType.BodyTorso)
            LoadList(Data.Instance.Equippables.GetTorsos());
        else if (menuType == MenuType.BodyArms)
            LoadList(Data.Instance.Equippables.GetArms());
        else if (menuType == MenuType.BodyLegs)
            LoadList(Data.Instance.Equippables.GetLegs());
        else if (menuType == MenuType.WeaponLeft)
        {
            LoadList(Data.Instance.Equippables.GetArmWeapons());
        }
        else if (menuType == MenuType.WeaponRight)
        {
            LoadList(Data.Instance.Equippables.GetArmWeapons());
        }
        else if (menuType == MenuType.WeaponShoulder)
        {
            LoadList(Data.Instance.Equippables.GetShoulderWeapons());
        }
        else if (menuType == MenuType.WeaponBack)
        {
            LoadList(Data.Instance.Equippables.GetBackWeapons());
        }
        else if (menuType == MenuType.WeaponInternal)
        {
            headerText.text += "(";
            headerText.text += equipEvaluator.targetProfile.weapons.internalsCount.ToString();
            headerText.text += "/";
            headerText.text += Data.Instance.maxEquippableInternal.ToString();
            headerText.text += ")";

            LoadList(Data.Instance.Equippables.GetInternals());
        }
    }

    /// <summary>
    /// Spawns one row per non-null item under listRoot, records the first row and the equipped row,
    /// then rebuilds navigation, scrolls to the top and queues the selection.
    /// </summary>
    private void LoadList<T>(List<T> items) where T : Equippable
    {
        if (listItems == null)
            return;

        foreach (T item in items)
        {
            if (item == null)
                continue;

            GameObject obj = GameObject.Instantiate(itemPrefab);
            obj.transform.SetParent(listRoot);

            listItems.Add(obj);
            var button = obj.GetComponent<GarageItemButton>();
            button.Initialize(item);

            if (itemSelectedFirst == null)
            {
                itemSelectedFirst = obj;
            }

            // IsEquippedAt receives menuType, so the same arm weapon can count as equipped on the
            // left tab but not on the right one.
            if (equipEvaluator.IsEquippedAt(menuType, item))
            {
                itemSelectedEquipped = obj;
            }
        }

        SetEquipButtonNavigators();
        // A vertical normalized position of 1 is the top of a Unity ScrollRect.
        scrollView.verticalNormalizedPosition = 1;

        GarageColumnControl.Instance.ForceToMenuColumn();

        if (itemSelectedEquipped != null)
        {
            // If the list is empty both targets are null and the coroutine is started with a null
            // object.
            StartCoroutine(OnSelectFirstItem(itemSelectedEquipped));
        }
        else
        {
            StartCoroutine(OnSelectFirstItem(itemSelectedFirst));
        }
    }

    // Set Navigation on Back to always select the bottom item.
    private void SetEquipButtonNavigators()
    {
        // Navigation is a struct in Unity UI, so each one is copied, changed and assigned back;
        // editing the copy alone would have no effect.
        var selectableBack = buttonBack.GetComponent<Selectable>();
        var backNavigation = selectableBack.navigation;

        for (int x = 0; x < listItems.Count; x++)
        {
            var s = listItems[x].GetComponent<Selectable>();
            var n = s.navigation;

            // The first row only gets a down link, so its up link keeps whatever the prefab
            // defines. With a single row, down goes to Back and Back's up goes to that row.
            if (x == 0)
            {
                n.selectOnDown = listItems.Count > 1 ? listItems[x + 1].GetComponent<Selectable>() : selectableBack;
                if (listItems.Count == 1)
                    backNavigation.selectOnUp = s;
            }
            else if (x == listItems.Count - 1)
            {
                n.selectOnUp = listItems[x - 1].GetComponent<Selectable>();
                n.selectOnDown = selectableBack;
                backNavigation.selectOnUp = s;
            }
            else
            {
                n.selectOnUp = listItems[x - 1].GetComponent<Selectable>();
                n.selectOnDown = listItems[x + 1].GetComponent<Selectable>();
            }

            s.navigation = n;
        }

        // With an empty list the loop never runs and Back keeps its previous up link.
        selectableBack.navigation = backNavigation;
    }

    /// <summary>
    /// Sets the control prompts to match the current slot category, then shows the hovered item on
    /// the stat card and compares the overall stats with it as a preview.
    /// </summary>
    public void UpdateStats(Equippable equippable)
    {
        if (isInWeapons())
        {
            controlDisplay.SetState(GarageControlDisplay.State.CustomizeWeapon);
        }

        if (isInBodyParts())
        {
            controlDisplay.SetState(GarageControlDisplay.State.CustomizeBodyPart);
        }

        statsDisplay.UpdateStatsCard(equippable);
        statsOverall.UpdatePreviewProfile(equippable);
        statsOverall.UpdateStats();
        statsOverall.CompareStats();
    }

    public void RefreshList()
    {
        // Asks every row to refresh its equipped marker after an equip change, without rebuilding
        // the list.
        foreach (GameObject obj in listItems)
        {
            var button = obj.GetComponent<GarageItemButton>();
            button.MarkEquipped();
        }
    }

    public void RefreshInternalDots()
    {
        UpdateHeaderText();
    }

    public void ClearTabs()
    {
        foreach (var tab in tabs)
        {
            if (tab != null)
                tab.TogglePointer(false);
        }
    }

    /// <summary>
    /// Each row is destroyed and removed from the front until the list is empty, so no stale
    /// reference stays behind.
    /// </summary>
    private void ClearList()
    {
        if (listItems == null)
            return;

        while (listItems.Count > 0)
        {
            Destroy(listItems[0]);
            listItems.RemoveAt(0);
        }
    }

    public void NextTab()
    {
        // Tab cycling only reacts while the column controller reports the menu column as active.
        if (!GarageColumnControl.Instance.IsInMenuColumn())
            return;

        int tabBodyMin = 0;
        int tabWeaponMax = (int)MenuType.WeaponInternal;

        // Moving right from WeaponInternal (8) gives 9, which wraps to BodyHead (0).
        int newIndex = (int)menuType + 1;
        // tab overflow
        if (newIndex > tabWeaponMax)
        {
            newIndex = tabBodyMin;
        }

        if (newIndex < tabBodyMin)
        {
            newIndex = tabWeaponMax;
        }

        LoadList(newIndex);
    }

    public void PrevTab()
    {
        if (!GarageColumnControl.Instance.IsInMenuColumn())
            return;

        int tabBodyMin = 0;
        int tabWeaponMax = (int)MenuType.WeaponInternal;

        // Moving left from BodyHead gives -1, which wraps to WeaponInternal.
        int newIndex = (int)menuType - 1;
        // tab overflow
        if (newIndex > tabWeaponMax)
        {
            newIndex = tabBodyMin;
        }

        if (newIndex < tabBodyMin)
        {
            newIndex = tabWeaponMax;
        }

        LoadList(newIndex);
    }

    /// <summary>
    /// Runs on every enable: it queues a selection of the remembered row, hooks cancel to Back and
    /// left/right to tab cycling, and then lets the column controller accept input again.
    /// </summary>
    private void Subscribe()
    {
        if (itemSelectedEquipped != null)
        {
            StartCoroutine(OnSelectFirstItem(itemSelectedEquipped));
        }
        else
        {
            StartCoroutine(OnSelectFirstItem(itemSelectedFirst));
        }

        playerInput.onCancel += InvokeBackButton;
        playerInput.onMoveLeft += PrevTab;
        playerInput.onMoveRight += NextTab;
        GarageColumnControl.Instance.AllowInput();
    }

    /// <summary>
    /// Removes exactly the handlers Subscribe added, so disabling and enabling the menu never
    /// stacks duplicate handlers.
    /// </summary>
    private void Unsubscribe()
    {
        playerInput.onCancel -= InvokeBackButton;
        playerInput.onMoveLeft -= PrevTab;
        playerInput.onMoveRight -= NextTab;
    }

    /// <summary>
    /// Back fires only when the preview UI is active and focus is in the menu column.
    /// </summary>
    private void InvokeBackButton()
    {
        if (!SceneGarage.Instance.mechPreviewController.isUIActive)
            return;

        if (!GarageColumnControl.Instance.IsInMenuColumn())
            return;

        buttonBack.onClick.Invoke();
    }

    /// <summary>
    /// While the menu is open the preview is reset and its rotation is disabled, and the part
    /// window is shown; OnDisable turns rotation back on and hides the window.
    /// </summary>
    private void OnEnable()
    {
        Subscribe();

        previewController.rotator.Reset();
        previewController.rotator.SetRotationEnabled(false);
        statsDisplay.ShowPartWindow();
    }

    private void OnDisable()
    {
        Unsubscribe();

        previewController.rotator.SetRotationEnabled(true);
        statsDisplay.HidePartWindow();
    }

    /// <summary>
    /// Waits until the end of the frame before selecting, so the selection is applied after the
    /// rest of that frame's updates.
    /// </summary>
    private IEnumerator OnSelectFirstItem(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }

    public GameObject GetFirstListItem()
    {
        if (listItems == null)
            return null;

        if (listItems.Count > 0)
            return listItems[0];

        return null;
    }

    /// <summary>
    /// The five Weapon values count as weapons.
    /// </summary>
    private bool isInWeapons()
    {
        if (menuType == MenuType.WeaponBack)
            return true;
        if (menuType == MenuType.WeaponShoulder)
            return true;
        if (menuType == MenuType.WeaponRight)
            return true;
        if (menuType == MenuType.WeaponLeft)
            return true;
        if (menuType == MenuType.WeaponInternal)
            return true;
        return false;
    }

    /// <summary>
    /// The four Body values count as body parts.
    /// </summary>
    private bool isInBodyParts()
    {
        if (menuType == MenuType.BodyHead)
            return true;
        if (menuType == MenuType.BodyArms)
            return true;
        if (menuType == MenuType.BodyLegs)
            return true;
        if (menuType == MenuType.BodyTorso)
            return true;
        return false;
    }
}
