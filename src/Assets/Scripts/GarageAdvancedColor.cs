/*
 * Binds the advanced color screen to a PlayerInputUI while it is enabled. Moving right or left
 * cycles the color type on GarageMechColorMenu, and cancel presses the back button only under set
 * conditions. Handlers are added in OnEnable and removed in OnDisable, so a disabled screen reacts
 * to none of these inputs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageAdvancedColor : MonoBehaviour
{
    public static GarageColumnControl Instance;
    public PlayerInputUI playerInput;
    public GarageMechColorMenu garageMechColorMenu;
    public GameObject savePalettePopup;

    public Button backButton;
    public bool isAcceptingInput = true;

    void OnEnable()
    {
        Subscribe();
    }

    void OnDisable()
    {
        Unsubscribe();
    }

    void Subscribe()
    {
        playerInput.onMoveRight += garageMechColorMenu.NextColorType;
        playerInput.onMoveLeft += garageMechColorMenu.PreviousColorType;
        playerInput.onCancel += InvokeBackButton;
    }

    void Unsubscribe()
    {
        playerInput.onMoveRight -= garageMechColorMenu.NextColorType;
        playerInput.onMoveLeft -= garageMechColorMenu.PreviousColorType;
        playerInput.onCancel -= InvokeBackButton;
    }

    /// <summary>
    /// Cancel does nothing while the mech preview UI is inactive, while the save-palette popup is
    /// open, or while the column control is not in its channel column.
    /// </summary>
    void InvokeBackButton()
    {
        if (!SceneGarage.Instance.mechPreviewController.isUIActive)
        {
            return;
        }
        if (savePalettePopup.activeInHierarchy)
        {
            return;
        }

        if (!GarageColorColumnControl.Instance.IsInChannelCoumn())
        {
            return;
        }

        Debug.Log("GarageAdvancedColorMenu InvokeBackButton");

        backButton.onClick.Invoke();
    }
}
