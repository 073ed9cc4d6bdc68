/*
 * Lets a PlayerInputUI submit press click a button, but only while that button is selected or
 * under the pointer. Subscribe removes Submit before adding it, so Submit stays registered once
 * even when both selection and hover subscribe. Deselect, pointer exit and disable remove it.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionsTriggerButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("User Interface")]
    public Button button;

    [Header("Input")]
    public PlayerInputUI playerInputUI;

    void Subscribe ()
    {
        playerInputUI.onSubmit -= Submit;
        playerInputUI.onSubmit += Submit;
    }

    void OnDisable()
    {
        // Only this path checks for null; the other unsubscribe paths expect playerInputUI to be
        // set.
        if (playerInputUI != null)
            Unsubscribe();
    }

    void Unsubscribe()
    {
        playerInputUI.onSubmit -= Submit; 
    }

    public void Submit()
    {
        button.onClick.Invoke();
    }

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
}
