/*
 * Shows one checklist item: a label with mixed media, and a fill bar whose value is clamped to
 * 0–1. The checkmark appears once progress reaches 1. Initialize resets progress to zero before
 * filling the display. ReinitializeDisplay alone redraws text and media without touching progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChecklistObjective : MonoBehaviour
{
    public Text label;
    public MixedMediaDisplay mediaDisplay;
    public Image progressBar;
    public GameObject checkmark;

    public float progress;
    public bool isComplete;

    public void Initialize(string text, List<MixedMedia> media)
    {
        UpdateChecklistObjective(0);
        ReinitializeDisplay(text, media);
    }

    public void ReinitializeDisplay(string text, List<MixedMedia> media)
    {
        label.text = text;
        mediaDisplay.Clear();
        mediaDisplay.PopulateMixedMedia(media);
        mediaDisplay.DisplayObject();
    }

    public void UpdateChecklistObjective(float value)
    {
        progress = Mathf.Clamp01(value);
        isComplete = progress >= 1f;
        progressBar.fillAmount = progress;
        checkmark.SetActive(isComplete);
    }
}
