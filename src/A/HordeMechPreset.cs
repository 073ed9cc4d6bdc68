/*
 * Asset that wraps a base mech preset with an AI level, an HP override, multipliers for speed,
 * stability and melee and ranged damage, and a scale.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Horde Preset")]
public class HordeMechPreset : ScriptableObject
{
    [Header("Base")]
    public MechProfilePreset basePreset;

    [Header("AI")]
    public ComputerLevel computerLevel;

    [Header("Stat modifiers")]
    public int hpOverride = 1;
    public float speedModifier = 1;
    public float stabilityModifier = 1;

    [Header("Damage Modifiers")]
    public float meleeDamageModifier = 1;
    public float rangedDamageModifier = 1;

    [Header("Shenanigans")]
    public float scale = 1;
}
