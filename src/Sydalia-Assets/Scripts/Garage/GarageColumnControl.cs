/*
 * Tracks which of two garage UI columns has focus and switches between them. The menu mode selects
 * menuColumn and lights every active entry in rightColumnHighlights, while the stats mode lights
 * the active entries in middleColumnHighlights. Page-up, page-down and cancel from playerInput
 * trigger the switches, and each switch also re-enables the mech preview UI and puts the camera in
 * side perspective. Every switch first passes through CanToggleBetweenColumns, which reads
 * SceneGarage state, and is skipped when columnMode already names the target column. The
 * single-item methods clear both columns and then light only the highlight they are given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GarageColumnControl : MonoBehaviour
{
    public enum ColumnMode
    {
        None,
        Menu,
        Stats
    }

    public ColumnMode columnMode;
    /// <summary>
    /// Set in Awake, so with several instances the one that woke last is the one other code
    /// reaches.
    /// </summary>
    public static GarageColumnControl Instance;

    public GarageColumnHighlight[] rightColumnHighlights;
    public GarageColumnHighlight[] middleColumnHighlights;

    [Header("Selectable Objects")]
    public Selectable statColumn;
    public Selectable menuColumn;
    public Selectable overallStatColumn;

    [Header("Color Selectable Objects")]
    public Selectable partsChannelsColumn;
    public Selectable colorAdjustColumn;

    [Header("Object Refs")]
    public GarageCamera garageCamera;
    public MechPreviewController mechPreviewController;
    public PlayerInputUI playerInput;

    public int columnIndex;
    public bool isAcceptingInput = true;

    public int maxColumns = 2;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Subscribes before forcing the menu column. If columnMode is already Menu from its
        // serialized value, ForceToMenuColumn returns early and nothing is selected or highlighted
        // here.
        Subscribe();
        ForceToMenuColumn();    
    }

    private void Subscribe()
    {
        // Removing first keeps each handler attached once, so AllowInput can be called repeatedly
        // without one page or cancel press running a switch twice.
        Unsubscribe();
        playerInput.onPageUp += Debug_ForceToOverallSelect;
        playerInput.onPageDown += ForceToMenuColumn;
        playerInput.onCancel += ForceToMenuColumn;

    }

    private void Unsubscribe()
    {
        playerInput.onPageUp -= Debug_ForceToOverallSelect;
        playerInput.onPageDown -= ForceToMenuColumn;
        playerInput.onCancel -= ForceToMenuColumn;
    }

    public void AllowInput()
    {
        isAcceptingInput = true;
        Subscribe();
    }

    public void DisableInput()
    {
        // Only clears the flag; the playerInput handlers stay attached.
        isAcceptingInput = false;
    }

    public void OnShowUI()
    {
        // Unlike ForceToMenuColumn, there is no toggle guard and no already-in-menu check, so this
        // always re-applies the menu state.
        columnMode = ColumnMode.Menu;
        mechPreviewController.ForceUI_Enabled();
        garageCamera.SetSidePerspective();
        menuColumn.Select();
        HighlightMenuColumn();
    }

    public void ForceToMenuColumn()
    {
        if (CanToggleBetweenColumns() == false)
        {
            return;
        }

        if (IsInMenuColumn())
        {
            return;
        }
        Utility.DebugWithStackTrace("ForceToMenuColumn");

        columnMode = ColumnMode.Menu;
        mechPreviewController.ForceUI_Enabled();
        garageCamera.SetSidePerspective();
        menuColumn.Select();
        HighlightMenuColumn();
    }

    public void ForceToStatsColumn()
    {
        if (CanToggleBetweenColumns() == false)
        {
            return;
        }

        if(IsInStatColumn())
        {
            return;
        }
        Utility.DebugWithStackTrace("ForceToStatsColumn");

        // No Selectable is selected here; selection in the middle column comes from the focusables
        // of the highlights that HighlightStatsColumn lights.
        columnMode = ColumnMode.Stats;
        mechPreviewController.ForceUI_Enabled();
        garageCamera.SetSidePerspective();
        HighlightStatsColumn();
    }

    private void Debug_ForceToOverallSelect()
    {
        if (CanToggleBetweenColumns() == false)
        {
            return;
        }
        ForceToMiddleColumn_SelectItem(overallStatColumn.GetComponent<GarageColumnHighlight>());
    }

    public void ForceToMiddleColumn_SelectItem(GarageColumnHighlight highlight)
    {
        // If the guard or the already-in-stats check stops ForceToStatsColumn, the clearing and
        // the highlight below still run, so the passed item ends up as the only lit entry either
        // way.
        ForceToStatsColumn();
        UnhighlightRightColumn();
        UnhighlightMiddleColumn();
        highlight.ActivateFocusHighlight();
    }

    public void ForceToRightColumn_SelectItem(GarageColumnHighlight highlight)
    {
        // Same pattern as the middle-column version, but it switches to the menu column first.
        ForceToMenuColumn();
        UnhighlightRightColumn();
        UnhighlightMiddleColumn();
        highlight.ActivateFocusHighlight();

    }

    public bool IsInMenuColumn()
    {
        if(columnMode == ColumnMode.Menu)
        {
            return true;
        }
        return false;
    }

    public bool IsInStatColumn()
    {
        if(columnMode == ColumnMode.Stats)
        {
            return true;
        }
        return false;
    }

    public void HighlightMenuColumn()
    {
        UnhighlightRightColumn();
        UnhighlightMiddleColumn();

        // Both columns were just cleared, so inactive entries stay unlit; only entries active in
        // the hierarchy get their focus highlight and selection.
        for (int i = 0; i < rightColumnHighlights.Length; i++)
        {
            if(rightColumnHighlights[i].gameObject.activeInHierarchy)
            {
                rightColumnHighlights[i].ActivateFocusHighlight();
            }
            else
            {
                continue;
            }
        }
    }

    public void HighlightStatsColumn()
    {
        UnhighlightRightColumn();
        UnhighlightMiddleColumn();

        for (int i = 0; i < middleColumnHighlights.Length; i++)
        {
            if (middleColumnHighlights[i].gameObject.activeInHierarchy)
            {
                middleColumnHighlights[i].ActivateFocusHighlight();
            }
            else
            {
                continue;
            }
         }
    }

    private void UnhighlightMiddleColumn()
    {
        // Clears every entry, whether it is active or not.
        for (int i = 0; i < middleColumnHighlights.Length; i++)
        {
            middleColumnHighlights[i].DeactivateFocusHighlight();
        }
    }

    private void UnhighlightRightColumn()
    {
        for (int i = 0; i < rightColumnHighlights.Length; i++)
        {
            rightColumnHighlights[i].DeactivateFocusHighlight();
        }
    }

    private bool CanToggleBetweenColumns()
    {
        // Returns false while the last active screen is one of the five listed color, gesture or
        // win-pose screens, or while the rename menu is active, and true otherwise. The later
        // checks only ever set false, so their order does not change the result.
        bool state = true;
        if(SceneGarage.Instance.lastActiveScreen == SceneGarage.LastActiveScreen.ColorBasic)
        {
            state = false;
        }

        if(SceneGarage.Instance.lastActiveScreen == SceneGarage.LastActiveScreen.ColorAdvancedParts)
        {
            state = false;
        }

        if (SceneGarage.Instance.lastActiveScreen == SceneGarage.LastActiveScreen.ColorAdvanced)
        {
            state = false;
        }

        if (SceneGarage.Instance.lastActiveScreen == SceneGarage.LastActiveScreen.Gesture)
        {
            state = false;
        }

        if (SceneGarage.Instance.lastActiveScreen == SceneGarage.LastActiveScreen.WinPose)
        {
            state = false;
        }

        if (SceneGarage.Instance.garageMechRenameMenu.isActive)
        {
            state = false;
        }

        return state;
    }
}
