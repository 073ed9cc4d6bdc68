/*
 * Cycles a value through two parallel arrays: displayValues holds the shown text and actualValues
 * the value reported for the same index. While the control is selected or under the pointer, left
 * and right input from PlayerInputUI fire the previous and next buttons. Prev and Next wrap
 * around, allow one change per 0.1 seconds, and report changes through onChangeValue. SetSelected
 * is virtual, so subclasses can act on each change.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Rewired;
using UnityEngine.EventSystems;

public class OptionsTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Data")]
    public string[] displayValues;
    public int[] actualValues;

    [Header("User Interface")] 
    public LocalizedText text;
    public Button next;
    public Button previous;

    [Header("Input")]
    public PlayerInputUI playerInputUI;

    /// <summary>
    /// Assumes actualValues is at least as long as displayValues, because the index is bounded by
    /// displayValues only.
    /// </summary>
    public int Value
    {
        get
        {
            return actualValues[selectedIndex];
        }
    }

    int selectedIndex = 0;
    bool canChangeValue = true;
    /// <summary>
    /// Counts Subscribe calls not yet undone, since selection and pointer enter can each subscribe
    /// separately; OnDisable uses it to remove every registration.
    /// </summary>
    int subscriptionCount = 0;

    void Subscribe ()
    {
        if (playerInputUI == null)
            return;

        subscriptionCount++;
        if (previous != null)
            playerInputUI.onMoveLeft += previous.onClick.Invoke;
        if (next != null)
            playerInputUI.onMoveRight += next.onClick.Invoke;
    }

    void Unsubscribe()
    {
        if (playerInputUI == null)
            return;

        if (subscriptionCount > 0)
            subscriptionCount--;
        if (previous != null)
            playerInputUI.onMoveLeft -= previous.onClick.Invoke;
        if (next != null)
            playerInputUI.onMoveRight -= next.onClick.Invoke;
    }

    /// <summary>
    /// Clamps instead of wrapping and does not raise onChangeValue. With 4 values, SetIndex(9)
    /// shows index 3 and SetIndex(-2) shows index 0.
    /// </summary>
    public void SetIndex (int index)
    {
        selectedIndex = index;
        if (selectedIndex < 0)
            selectedIndex = 0;
        if (selectedIndex >= displayValues.Length)
            selectedIndex = displayValues.Length - 1;

        if (text != null)
            text.text = displayValues[selectedIndex];
    }

    public void Prev()
    {
        if (!canChangeValue)
            return;

        canChangeValue = false;
        // Ignoring time scale lets input unlock even while the game is paused.
        LeanTween.delayedCall(0.1f, DelayEnableInput).setIgnoreTimeScale(true);

        selectedIndex--;
        if (selectedIndex < 0)
            selectedIndex = displayValues.Length - 1;
        SetSelected();
    }

    public void Next()
    {
        if (!canChangeValue)
            return;

        canChangeValue = false;
        LeanTween.delayedCall(0.1f, DelayEnableInput).setIgnoreTimeScale(true);

        selectedIndex++;
        // Wraps around: with 3 values, Next from index 2 goes to 0, and Prev from 0 goes to 2.
        if (selectedIndex >= displayValues.Length)
            selectedIndex = 0;
        SetSelected();
    }

    protected virtual void SetSelected()
    {
        if (text != null)
            text.text = displayValues[selectedIndex];
      
        if (onChangeValue != null)
            onChangeValue(selectedIndex, actualValues[selectedIndex]);
    }

    public Action<int, int> onChangeValue; //(index of displayed value, actual value)
    public Action<float, int> onChangeValue_Float;


    #region User Interface Events
    public void OnSelect(BaseEventData eventData)
    {
        Subscribe();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Unsubscribe();
    }

    #region 2DToolkit/Other UI
    public void OnPointerEnter(PointerEventData eventData)
    {
        Subscribe();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Unsubscribe();
    }
    #endregion
    #endregion

    void OnDisable()
    {
        Unsubscribe();
        while (playerInputUI != null && subscriptionCount > 0)
            Unsubscribe();
    }

    void DelayEnableInput()
    {
        canChangeValue = true;
    }
}
