/*
 * An asset holding six preset lists that Count and Get treat as one flat sequence, in the order
 * basics, monoTone, dualTone, triTone, extremes, customs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Color Preset List")]
public class ColorPresetList : ScriptableObject
{
    public List<ColorPreset> basics = new List<ColorPreset>();
    public List<ColorPreset> monoTone = new List<ColorPreset>();
    public List<ColorPreset> dualTone = new List<ColorPreset>();
    public List<ColorPreset> triTone = new List<ColorPreset>();
    public List<ColorPreset> extremes = new List<ColorPreset>();
    public List<ColorPreset> customs = new List<ColorPreset>();

    private IEnumerable<List<ColorPreset>> Lists
    {
        get { return new[] { basics, monoTone, dualTone, triTone, extremes, customs }; }
    }

    public int Count
    {
        get
        {
            int count = 0;
            foreach (List<ColorPreset> list in Lists)
            {
                count += list.Count;
            }
            return count;
        }
    }

    /// <summary>
    /// Example: with basics of 3 and monoTone of 4, index 5 passes basics, becomes 2 and returns
    /// monoTone[2]. An index at or past Count gives null, and it must not be negative.
    /// </summary>
    public ColorPreset Get(int index)
    {
        foreach (List<ColorPreset> list in Lists)
        {
            if (index < list.Count)
            {
                return list[index];
            }
            index -= list.Count;
        }
        return null;
    }
}
