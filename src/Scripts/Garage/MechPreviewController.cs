/*
 * Toggles the garage UI when the player presses the more-info input, by showing or hiding the
 * canvas group and its interactivity. It forwards rotation requests to the mech preview. It
 * subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class MechPreviewController : MonoBehaviour
{
    public DummyMechPreview mechPreview;
    public MechPreviewRotator rotator;
    public PlayerInputUI playerInput;
    public CanvasGroup userInterface;

    public bool isUIActive = true;

    void Start()
    {
        playerInput.onMoreInfo += ToggleUI;
    }

    void OnDestroy()
    {
        playerInput.onMoreInfo -= ToggleUI;
    }

    public void ToggleUI()
    {
        SetUIActive(!isUIActive);
    }

    public void ForceUI_Enabled()
    {
        SetUIActive(true);
    }

    public void SetRotation(float targetY)
    {
        mechPreview.SetRotation(targetY);
    }

    private void SetUIActive(bool active)
    {
        isUIActive = active;
        userInterface.alpha = active ? 1 : 0;
        userInterface.interactable = active;
    }
}
