/*
 * Popup shown while a key rebind waits for input. It displays the action's name and shrinks a
 * timer bar as polling time runs out.
 */
using UnityEngine;

public class PopupPollForInput : MonoBehaviour 
{
    public LocalizedText textMessage;
    public RectTransform timer;
    public ControlSettingsKeyboard keyboardSettings;
    public string defaultMessage;

    public void Show (string actionName)
    {
        gameObject.SetActive(true);
        // Fills the localized message by passing the action name along with the text's own
        // keyword.
        textMessage.Format(textMessage.keyword, actionName);
    }

    public void Hide()
    {
        // Text reset and hiding wait 0.1 seconds.
        LeanTween.delayedCall(0.1f,()=>{
            textMessage.text = defaultMessage;
            gameObject.SetActive(false); 
        });

    }

    void Update ()
    {
        // Fraction of polling time left. For example, 2.5 of 5 seconds gives an x scale of 0.5.
        float pollTimeLeft = keyboardSettings.keyboardMapper.timeRemaining / keyboardSettings.inputPollTimeout;
        Vector3 scale = timer.localScale;
        scale.x = pollTimeLeft;
        timer.localScale = scale;
    }
}
