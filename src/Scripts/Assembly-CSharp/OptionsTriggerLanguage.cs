/*
 * Language selector: each change sets the active language from the chosen value and refreshes all
 * localized text.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionsTriggerLanguage : OptionsTrigger
{
    protected override void SetSelected()
    {
        base.SetSelected();
        // Value holds the SystemLanguage enum number stored in actualValues.
        LocalizationManager.Instance.SetActiveLanguage((SystemLanguage)Value);
        LocalizationManager.RefreshAll();
    }
}
