/*
 * Shows one large warning message at a time. Each Flash method writes its inspector-set text into
 * the shared label and activates the root, and RemoveFlash hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameWarningOverlay : MonoBehaviour
{
    [Header("Ring Out")]
    public string ringInMessage;
    public string ringOutMessage;
    [Header("Hazard")]
    public string hazardMessage;

    [Header("UI Elements")]
    public GameObject root;
    public Text textBigMessage;

    float timeOut;
    float timeOutTimer;
    bool runTimer;

    /// <summary>
    /// A later flash overwrites the text of an earlier one while the root stays visible.
    /// </summary>
    public void FlashRingOut()
    {
        // Bold text attention grabbing warning text
        textBigMessage.text = ringOutMessage;
        root.SetActive(true);
    }

    public void FlashRingIn()
    {
        textBigMessage.text = ringInMessage;
        root.SetActive(true);
    }

    public void FlashHazard()
    {
        textBigMessage.text = hazardMessage;
        root.SetActive(true);
    }

    /// <summary>
    /// Removes any attention grabbing information
    /// </summary>
    public void RemoveFlash()
    {
        root.SetActive(false);
    }
}
