/*
 * Holds a five-color palette (primary, secondary, tertiary, accent, glow) and converts it between
 * forms: a Color array, a packed string through PlayerPrefsX2 that the legacy PlayerPrefs save
 * uses, and a SimpleJSON object that the JSON save uses. The constructors and both parsers fill
 * all five slots, with gray as the fallback for anything missing. Randomize, RandomProfile and
 * Harmonize either repaint the palette in place or build a new one, and Harmonize derives the
 * other four slots from one base color.
 */
using UnityEngine;

[System.Serializable]
public class ColorProfile
{
    // Copy Constructor
    public ColorProfile (ColorProfile profile)
    {
        this.primary = profile.primary;
        this.secondary = profile.secondary;
        this.tertiary = profile.tertiary;
        this.accent = profile.accent;
        this.glow = profile.glow;
    }

    // Empty Constructor
    public ColorProfile()
    {
        this.primary = Color.gray;
        this.secondary = Color.gray;
        this.tertiary = Color.gray;
        this.accent = Color.gray;
        this.glow = Color.gray;
    }

    // Constructor
    public ColorProfile(Color c1, Color c2, Color c3, Color c4, Color c5)
    {
        this.primary = c1;
        this.secondary = c2;
        this.tertiary = c3;
        this.accent = c4;
        this.glow = c5;
    }

    public Color primary;
    public Color secondary;
    public Color tertiary;
    public Color accent;
    public Color glow;

    public Color[] asArray
    {
        get
        {
            // A new array is built on every access in slot order 0 to 4, so writing into it does
            // not change the profile; this order matches GetChannel and SetColorArray.
            Color[] array = new Color[5] { primary, secondary, tertiary, accent, glow };
            return array;
        }
    }

    public Color GetChannel(int index)
    {
        switch (index)
        {
            case 0: return primary;
            case 1: return secondary;
            case 2: return tertiary;
            case 3: return accent;
            case 4: return glow;
            // Any index outside 0 to 4, negatives included, returns primary instead of throwing.
            default: return primary;
        }
    }

    public void SetColorArray(Color[] newColArray)
    {
        // Only indices 0 to 4 are read, so the array needs at least five entries and any beyond
        // the fifth are ignored.
        primary = newColArray[0];
        secondary = newColArray[1];
        tertiary = newColArray[2];
        accent = newColArray[3];
        glow = newColArray[4];
    }

    public override string ToString()
    {
        // FromString parses this packed string back, and it is the color format that
        // MechProfileLegacy stores in PlayerPrefs.
        return PlayerPrefsX2.ConvertColorArray(asArray);
    }

    #region Random
    public static ColorProfile RandomProfile()
    {
        return new ColorProfile(ColorExtension.RandomColor(), ColorExtension.RandomColor(), ColorExtension.RandomColor(), ColorExtension.RandomColor(), ColorExtension.RandomColor());
    }
    #endregion

    #region From String
    public static ColorProfile FromString(string color)
    {
        // Null or empty input returns the all-gray default profile without parsing.
        if (string.IsNullOrEmpty(color))
        {
            return new ColorProfile();
        }

        // The parsed array must hold at least five colors, which are mapped back in asArray's slot
        // order.
        var colorarray = PlayerPrefsX2.ConvertFromColorArray(color);
        ColorProfile outObject = new ColorProfile()
        {
            primary = colorarray[0],
            secondary = colorarray[1],
            tertiary = colorarray[2],
            accent = colorarray[3],
            glow = colorarray[4]
        };
        return outObject;
    }
    #endregion

    #region JSON Stuff
    public SimpleJSON.JSONClass ToJsonObject()
    {
        var j = new SimpleJSON.JSONClass();
        // These key names must match the ones FromJsonObject looks up.
        j.Add("primary", JsonHelper.ColorToJson(this.primary));
        j.Add("secondary", JsonHelper.ColorToJson(this.secondary));
        j.Add("tertiary", JsonHelper.ColorToJson(this.tertiary));
        j.Add("accent", JsonHelper.ColorToJson(this.accent));
        j.Add("glow", JsonHelper.ColorToJson(this.glow));
        return j;
    }

    public string ToJsonString()
    {
        return ToJsonObject().ToString();
    }
    #endregion

    public void Randomize()
    {
        // The three-argument Color constructor sets alpha to 1, so only RGB is randomized, with
        // each channel uniform in 0 to 1.
        this.primary = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        this.secondary = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        this.tertiary = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        this.accent = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        this.glow = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
    }

    public static ColorProfile FromJsonObject(SimpleJSON.JSONClass colorObject)
    {
        // Starting from the gray default means any slot whose key is absent from the object stays
        // gray.
        ColorProfile profile = new ColorProfile();
        if(colorObject == null)
        {
            Debug.Log("PASSED NULL COLOR OBJECT");
        }
        if (colorObject.ContainsKey("primary")) { profile.primary = JsonHelper.ColorFromJson(colorObject["primary"].AsObject); }
        if (colorObject.ContainsKey("secondary")) { profile.secondary = JsonHelper.ColorFromJson(colorObject["secondary"].AsObject); }
        if (colorObject.ContainsKey("tertiary")) { profile.tertiary = JsonHelper.ColorFromJson(colorObject["tertiary"].AsObject); }
        if (colorObject.ContainsKey("accent")) { profile.accent = JsonHelper.ColorFromJson(colorObject["accent"].AsObject); }
        if (colorObject.ContainsKey("glow")) { profile.glow = JsonHelper.ColorFromJson(colorObject["glow"].AsObject); }

        return profile;
    }

    /// <summary>
    /// Overwrites the values in place, so existing references to this object see the new colors,
    /// whereas the copy constructor makes a separate object.
    /// </summary>
    public void Copy(ColorProfile other)
    {
        this.primary = other.primary;
        this.secondary = other.secondary;
        this.tertiary = other.tertiary;
        this.accent = other.accent;
        this.glow = other.glow;
    }

    public void Harmonize(Color baseColor)
    {
        // Primary keeps the base color unchanged, and the other slots draw from the analogous
        // harmony list without repeats.
        this.primary = baseColor;
        int index;

        // Three picks each remove an entry and glow then reads index 0, so this list must hold at
        // least four colors; integer Random.Range excludes its max, so each pick takes index 0 or
        // 1 of what remains.
        var array = baseColor.Harmonize(ColorHarmony.ANALOGOUS, false);
        index = Random.Range(0, 2);
        ColorHSL hsl = ColorHSL.FromRGB(array[index]);
        // Secondary gets a middle lightness of 0.4 to 0.6, tertiary a lighter one of 0.6 to 0.9,
        // and accent a darker one of 0.1 to 0.4.
        hsl.l = Random.Range(0.4f, 0.6f);
        this.secondary = hsl.rgb;
        array.RemoveAt(index);


        index = Random.Range(0, 2);
        hsl = ColorHSL.FromRGB(array[index]);
        hsl.l = Random.Range(0.6f, 0.9f);
        this.tertiary = hsl.rgb;
        array.RemoveAt(index);

        index = Random.Range(0, 2);
        hsl = ColorHSL.FromRGB(array[index]);
        hsl.l = Random.Range(0.1f, 0.4f);
        this.accent = hsl.rgb;
        array.RemoveAt(index);

        // Glow takes the first remaining color and is given no new lightness.
        hsl = ColorHSL.FromRGB(array[0]);
        this.glow = hsl.rgb;
    }
}
