/*
 * Asset grouping mech presets: fixed default and tutorial bots, a starter set, and a general pool
 * used for random picks.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Mech Preset List")]
public class MechProfilePresetList : ScriptableObject
{
    public MechProfilePreset defaultBot;
    public MechProfilePreset tutorialEnemyBot;
    public MechProfilePreset tutorialBot;
    public MechProfilePreset[] starterMechs;
    public MechProfilePreset[] data;

    public MechProfilePreset GetRandom()
    {
        // Draws only from data; starterMechs and the fixed bots are not part of this pick.
        return data.RandomElement();
    }

    public MechProfilePreset GetTutorialBot()
    {
        return tutorialBot;
    }

    public MechProfilePreset GetTutorialEnemyBot()
    {
        return tutorialEnemyBot;
    }
}
