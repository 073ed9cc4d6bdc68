/*
 * Tracks whether the garage color screen's focus is on the channel column, the color column or
 * neither, and moves UI selection and the matching outline to follow. PageUp jumps to the color
 * column, PageDown jumps to the channel column, and cancel steps back from color to channel and
 * then to None. Awake publishes the component as Instance, which other screens query through
 * IsInChannelCoumn and IsInColorColumn. Input handlers are attached only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageColorColumnControl : MonoBehaviour
{
    public enum ColorColumnState
    {
        None,
        Channel,
        Color
    }

    public ColorColumnState colorColumnState;
    public static GarageColorColumnControl Instance;

    [Header("Selectable Objects")]
    public Selectable colorColumn;
    public Selectable channelColumn;
    public Selectable colorColumn_SelectChild;
    public Selectable channelColumn_SelectChild;

    [Header("Selectable Outline")]
    public GameObject colorOutline;
    public GameObject channelOutline;

    [Header("UI")]
    public PlayerInputUI playerInput;

    public int columnIndex = 0;
    public bool isAcceptingInput = true;
    public int maxColumns = 3;

    private void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // With the default maxColumns of 3 this becomes 2.
        columnIndex = maxColumns - 1;
        // ForceToChannelColumn returns early when the state is already Channel. If the screen is
        // re-enabled in that state, the selection and outlines stay as they were; OnShowUI applies
        // them without that check.
        ForceToChannelColumn();
        isAcceptingInput = true;
        Subscribe();
    }

    void OnDisable()
    {
        isAcceptingInput = false;
        Unsubscribe();
    }

    void Subscribe()
    {
        playerInput.onPageUp          += ForceToColorColumn;
        playerInput.onPageDown        += ForceToChannelColumn;
        playerInput.onCancel          += OnCancel;
    }

    void Unsubscribe()
    {
        playerInput.onPageUp          -= ForceToColorColumn;
        playerInput.onPageDown        -= ForceToChannelColumn;
        playerInput.onCancel          -= OnCancel;
    }

    public void OnShowUI()
    {
        // This is the same switch as ForceToChannelColumn but unconditional, so it also re-selects
        // and resets the outlines when the state is already Channel.
        colorColumnState = ColorColumnState.Channel;
        channelColumn.Select();
        colorOutline.SetActive(false);
        channelOutline.SetActive(true);
    }

    public void ForceToChannelColumn()
    {
        if (IsInChannelCoumn())
        {
            return;
        }

        colorColumnState = ColorColumnState.Channel;
        channelColumn.Select();
        colorOutline.SetActive(false);
        channelOutline.SetActive(true);
    }

    public void ForceToColorColumn()
    {
        if (IsInColorColumn())
        {
            return;
        }
        colorColumnState = ColorColumnState.Color;
        colorColumn.Select();
        colorOutline.SetActive(true);
        channelOutline.SetActive(false);
    }

    /// <summary>
    /// Cancel works in two steps. From the color column it returns to channel; from channel or None
    /// it sets None, after which IsInChannelCoumn is false.
    /// </summary>
    public void OnCancel()
    {
        if (IsInColorColumn())
        {
            ForceToChannelColumn();
        }
        else
        {
            colorColumnState = ColorColumnState.None;
        }
    }

    public void AllowInput()
    {
        isAcceptingInput = true;
    }

    public void DisableInput()
    {
        isAcceptingInput = false;
    }

    public bool IsInChannelCoumn()
    {
        if (colorColumnState == ColorColumnState.Channel)
        {
            return true;
        }
        return false;
    }

    public bool IsInColorColumn()
    {
        if (colorColumnState == ColorColumnState.Color)
        {
            return true;
        }
        return false;
    }
}
