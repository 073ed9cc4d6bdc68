// Stand-in for ArrayPrefs2's PlayerPrefsX: arrays kept in PlayerPrefs as Base64 strings (type byte, then 4-byte floats).
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsX
{
    private const byte ColorType = 7;
    private static int idx;

    /// <summary>
    /// Always returns true in this stub; ArrayPrefs2 returns false when writing the string fails.
    /// </summary>
    public static bool SetColorArray(string key, Color[] colorArray)
    {
        byte[] bytes = new byte[4 * colorArray.Length * 4 + 1];
        bytes[0] = ColorType;
        Initialize();
        for (int i = 0; i < colorArray.Length; i++) ConvertFromColor(colorArray, bytes, i);
        PlayerPrefs.SetString(key, Convert.ToBase64String(bytes));
        return true;
    }

    /// <summary>
    /// Private here, unlike ArrayPrefs2, where this overload is public, so callers can only use the
    /// one with defaults.
    /// </summary>
    private static Color[] GetColorArray(string key)
    {
        List<Color> colors = new List<Color>();
        if (!PlayerPrefs.HasKey(key)) return colors.ToArray();
        byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(key));
        if ((bytes.Length - 1) % 16 != 0)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return colors.ToArray();
        }
        if (bytes[0] != ColorType)
        {
            Debug.LogError(key + " is not a Color array");
            return colors.ToArray();
        }
        Initialize();
        for (int i = 0; i < (bytes.Length - 1) / 16; i++) ConvertToColor(colors, bytes);
        return colors.ToArray();
    }

    public static Color[] GetColorArray(string key, Color defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key)) return GetColorArray(key);
        Color[] colors = new Color[defaultSize];
        for (int i = 0; i < defaultSize; i++) colors[i] = defaultValue;
        return colors;
    }

    protected static void Initialize()
    {
        idx = 1;
    }

    protected static void ConvertFromColor(Color[] array, byte[] bytes, int i)
    {
        foreach (float f in new[] { array[i].r, array[i].g, array[i].b, array[i].a })
        {
            BitConverter.TryWriteBytes(new Span<byte>(bytes, idx, 4), f);
            idx += 4;
        }
    }

    protected static void ConvertToColor(List<Color> list, byte[] bytes)
    {
        float[] c = new float[4];
        for (int k = 0; k < 4; k++, idx += 4) c[k] = BitConverter.ToSingle(bytes, idx);
        list.Add(new Color(c[0], c[1], c[2], c[3]));
    }
}
