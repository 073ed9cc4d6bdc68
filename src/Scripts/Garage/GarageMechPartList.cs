/*
 * Turns the cancel input into a press of the Back button for as long as this part list is enabled,
 * hooking it in OnEnable and unhooking it in OnDisable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageMechPartList : MonoBehaviour
{
    [Header("Input")]
    public PlayerInputUI playerInput;
    public Button buttonBack;

    private void OnEnable()
    {
        Subscribe();
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    private void Subscribe()
    {
        playerInput.onCancel += InvokeBackButton;
    }

    private void Unsubscribe()
    {
        playerInput.onCancel -= InvokeBackButton;
    }

    /// <summary>
    /// Cancel is ignored unless the preview UI is active and focus is in the menu column.
    /// </summary>
    private void InvokeBackButton()
    {
        if (!SceneGarage.Instance.mechPreviewController.isUIActive)
            return;

        if (!GarageColumnControl.Instance.IsInMenuColumn())
            return;

        buttonBack.onClick.Invoke();
    }
}
