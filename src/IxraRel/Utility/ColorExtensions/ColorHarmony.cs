/*
 * Describes a color harmony as a list of hue offsets in degrees and turns a base color into one
 * color per offset. Apply converts the base to HSL and rotates its hue by each offset, keeping
 * saturation, lightness and alpha, then converts back. Invert shifts every offset by half a turn
 * in place, and the presets are shared static instances, so inverting one changes it for every
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorHarmony {
	public List<float> degrees;

	public ColorHarmony(params float[] degs) {
		degrees = new List<float>();
		foreach (float deg in degs) {
			degrees.Add(deg);
		}
	}

	public static List<Color> Harmonize(Color baseColor, ColorHarmony harmony) {
		return harmony.Apply(baseColor);
	}

	public List<Color> Apply(Color baseColor) {
		List<Color> colors = new List<Color>();
		ColorHSL hsl = ColorHSL.FromRGB(baseColor);
		for (int i = 0; i < degrees.Count; i++) {
			float deg = degrees[i];
			// Infinite or NaN offsets are skipped, so the result can hold fewer colors than there
			// are degrees.
			if (!IsFinite(deg)) continue;
			ColorHSL color = new ColorHSL(hsl.h, hsl.s, hsl.l, hsl.a);
			// The offset becomes a fraction of a turn and wraps: hue 0.9 plus 180 degrees gives
			// 1.4, then 0.4, and 400 degrees acts as 40.
			color.h = (hsl.h + ((1/360f) * deg)) % 1f;
			colors.Add(color.rgb);
		}
		return colors;
	}
	public List<Color> Apply(Color baseColor, bool includeBase) {
		List<Color> harmony = Apply(baseColor);
		// Drops the first color, which for every preset is the 0-degree base. On an empty result
		// RemoveAt throws.
		if (!includeBase) harmony.RemoveAt(0);
		return harmony;
	}
	
	public void Invert() {
		for (int i = 0; i < degrees.Count; i++) {
			degrees[i] += 180f;
			// Subtracts at most one turn: 270 becomes 450 and then 90, while 180 becomes exactly
			// 360 and stays there.
			if (degrees[i] > 360f) 
				degrees[i] = degrees[i] - 360f;
		}
	}

	static bool IsFinite(float f) {
		return !float.IsPositiveInfinity(f) && !float.IsNegativeInfinity(f) && !float.IsNaN(f);
	}

	public static ColorHarmony COMPLEMENTARY = new ColorHarmony(0, 180);
	public static ColorHarmony SPLIT_COMPLEMENTARY = new ColorHarmony(0, 150, 320);
	public static ColorHarmony SPLIT_COMPLEMENTARY_CW = new ColorHarmony(0, 150, 300);
	public static ColorHarmony SPLIT_COMPLEMENTARY_CCW = new ColorHarmony(0, 60, 210);
	public static ColorHarmony TRIADIC = new ColorHarmony(0, 120, 240);
	public static ColorHarmony CLASH = new ColorHarmony(0, 90, 180, 270);
	public static ColorHarmony TETRADIC = new ColorHarmony(0, 90, 240);
	public static ColorHarmony FOUR_TONE_CW = new ColorHarmony(0, 60, 180, 240);
	public static ColorHarmony FOUR_TONE_CCW = new ColorHarmony(0, 120, 180, 400);
	public static ColorHarmony FIVE_TONE_A = new ColorHarmony(0, 115, 155, 205, 245);
	public static ColorHarmony FIVE_TONE_B = new ColorHarmony(0, 40, 90, 130, 245);
	public static ColorHarmony FIVE_TONE_C = new ColorHarmony(0, 50, 90, 205, 320);
	public static ColorHarmony FIVE_TONE_D = new ColorHarmony(0, 40, 155, 270, 310);
	public static ColorHarmony FIVE_TONE_E = new ColorHarmony(0, 115, 230, 270, 320);
	public static ColorHarmony SIX_TONE_CW = new ColorHarmony(0, 30, 120, 150, 240, 270);
	public static ColorHarmony SIX_TONE_CCW = new ColorHarmony(0, 90, 120, 210, 240, 330);
	public static ColorHarmony NEUTRAL = new ColorHarmony(0, 15, 30, 45, 60, 75);
	public static ColorHarmony ANALOGOUS = new ColorHarmony(0, 30, 330, 90, 240, 180);

	/// <summary>
	/// Static initializers run in textual order, so this array must stay below the fields it lists,
	/// or it would capture nulls.
	/// </summary>
	public static ColorHarmony[] Presets = new ColorHarmony[] {
		COMPLEMENTARY,
		SPLIT_COMPLEMENTARY,
		SPLIT_COMPLEMENTARY_CW,
		SPLIT_COMPLEMENTARY_CCW,
		TRIADIC,
		CLASH,
		TETRADIC,
		FOUR_TONE_CW,
		FOUR_TONE_CCW,
		FIVE_TONE_A,
		FIVE_TONE_B,
		FIVE_TONE_C,
		FIVE_TONE_D,
		FIVE_TONE_E,
		SIX_TONE_CW,
		SIX_TONE_CCW,
		NEUTRAL,
		ANALOGOUS
	};
}
