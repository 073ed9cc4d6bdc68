/*
 * Shows or hides a survival HUD and writes the target name, kill count and score into its text
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameSurvivalStatusTracker : MonoBehaviour
{
    public GameObject uiHolder;
    public Text killCounter;
    public Text scoreCounter;
    public Text targetNameDisplay;

    public void ToggleSurvivalStatusTracker(bool val)
    {
        uiHolder.SetActive(val);
    }

    public void UpdateTargetName(string targetName)
    {
        targetNameDisplay.text = targetName;
    }

    public void UpdateScoreCounter(float newScore)
    {
        // The cast truncates toward zero, so 12.9 shows as "12".
        scoreCounter.text = ((int)newScore).ToString();
    }

    public void UpdateKillCounter(int totalKills)
    {
        killCounter.text = totalKills.ToString();
    }
}
