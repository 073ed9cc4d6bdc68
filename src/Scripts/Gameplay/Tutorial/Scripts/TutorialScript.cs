/*
 * Asset of per-stage message keys, read by stage index by the combat tutorial UI.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Tutorial Scripts")]
public class TutorialScript : ScriptableObject
{
    [Serializable]
    public class TutorialStage
    {
        public string messageScript;
    }

    public float scrollDelay;
    public TutorialStage[] tutorialStages;
}
