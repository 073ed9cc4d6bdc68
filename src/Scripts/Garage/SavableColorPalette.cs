/*
 * Opens the save-palette screen in place of the other garage menus, hands each palette slot its
 * stored color preset along with a close callback, and maps cancel to the Back button while the
 * screen is open. Closing restores the menu that was last active.
 */
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.UI;

public class SavableColorPalette : MonoBehaviour
{
    public Button backButton;
    public PlayerInputUI playerInput;
    public SavePalette[] savePalettes;

    public void OpenSavePalette()
    {
        SceneGarage.Instance.HideAllMenus();
        this.gameObject.SetActive(true);
        InitializeColorPalettes();
        Subscribe();
    }

    public void CloseSavePalette()
    {
        // Closing an inactive screen returns early, so repeated close calls do not show the last
        // menu again.
        if (!this.gameObject.activeInHierarchy)
            return;

        Debug.Log("Close Save Palette");
        this.gameObject.SetActive(false);
        Unsubscribe();
        SceneGarage.Instance.ShowLastActiveMenu();
    }

    private void InitializeColorPalettes()
    {
        Profile.Instance.LoadColorPresets();
        for (int x = 0; x < savePalettes.Length; x++)
        {
            // Slot x gets preset x, so colorPresets needs at least as many entries as there are
            // slots.
            savePalettes[x].Initialize(Profile.Instance.colorPresets[x], x, CloseSavePalette);
        }
    }

    private void Subscribe()
    {
        // Unsubscribing first keeps repeated opens from adding the cancel handler twice.
        Unsubscribe();
        playerInput.onCancel += InvokeBackButton;
    }

    private void Unsubscribe()
    {
        playerInput.onCancel -= InvokeBackButton;
    }

    public void InvokeBackButton()
    {
        if (!SceneGarage.Instance.mechPreviewController.isUIActive)
            return;

        if (!this.gameObject.activeInHierarchy)
            return;

        backButton.onClick.Invoke();
    }
}
