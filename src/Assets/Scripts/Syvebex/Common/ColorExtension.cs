/*
 * Builds and converts colors: extension methods on Color produce random colors, shade, tint and
 * tone ramps, hex strings and byte arrays, and two classes hold HSL and HSV values that convert to
 * and from RGB. ColorHSL.rgb relies on HueToRGB to build each channel from a hue offset by a third
 * of the circle. Channels, saturation, lightness and value are floats in 0..1, and hue is also
 * kept as a fraction of the circle in 0..1.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ColorExtension
{
	public static Color RandomColor ()
	{
		return new Color (Random.Range (0, 1f), Random.Range (0, 1f), Random.Range (0, 1f));
	}

	/// <summary>
	/// HSL channel helper: t is a hue position wrapped once into 0..1. The result ramps from p up
	/// to q over the first sixth, holds q until one half, ramps back down until two thirds, then
	/// stays at p. For example, p=0, q=1, t=1/12 gives 0.5. The receiver color is never read.
	/// </summary>
	public static float HueToRGB(this Color color, float p, float q, float t ) {
		if ( t < 0 ) t += 1;
		if ( t > 1 ) t -= 1;
		if ( t < 1 / 6.0f ) return p + ( q - p ) * 6 * t;
		if ( t < 1 / 2.0f ) return q;
		if ( t < 2 / 3.0f ) return p + ( q - p ) * (2/3.0f - t) * 6;
		return p;
	}

	public static List <Color> Harmonize (this Color baseColor, ColorHarmony harmony)
	{
		return Harmonize (baseColor, harmony, true);
	}

	public static List <Color> Harmonize (this Color baseColor, ColorHarmony harmony, bool includeBase)
	{
		return harmony.Apply (baseColor, includeBase);
	}

	// Returns a List <Color> of darker values up to size specified
	public static List <Color> GetShades (this Color color, float size)
	{
		return ScaleTo (color, size, 0);
	}

	// Returns a List <Color> of lighter values up to size specified
	public static List <Color> GetTints (this Color color, float size)
	{
		return ScaleTo (color, size, 1);
	}


	// Returns a List <Color> of desaturated values up to size specified
	public static List <Color> GetTones (this Color color, float size)
	{
		return ScaleTo (color, size, 0.5f);
	}

	// Returns a List <Color> from color to scale, limited by size specified. 
	public static List <Color> ScaleTo (this Color color, float size, float scale)
	{
		List <Color> list = new List <Color> ();
		float r = color.r;
		float g = color.g;
		float b = color.b;
		// Each step is one size-th of the gap to the target, so the list starts at the original
		// color and moves linearly toward scale without reaching it. For example, r=0.8, scale=0,
		// size=4 gives 0.8, 0.6, 0.4, 0.2. A fractional size such as 2.5 yields 3 entries, and a
		// size of zero or less returns an empty list. Alpha is not carried over; each entry has
		// alpha 1.
		float step_r = (scale - r) / size;
		float step_g = (scale - g) / size;
		float step_b = (scale - b) / size;
		for (int i = 0; i < size; i++) {
			list.Add (new Color (r, g, b));
			r += step_r;
			g += step_g;
			b += step_b;
		}
		return list;
	}

	public static string ToHexString(this Color c, bool withAlpha = false)
	{
		if(withAlpha)
		{
			// Each channel is scaled to 0..255 and truncated, not rounded, so 0.999 becomes FE.
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", (int)(c.r * 255f), (int)(c.g * 255f), (int)(c.b * 255f), (int)(c.a * 255f));
		} else
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}", (int)(c.r * 255f), (int)(c.g * 255f), (int)(c.b * 255f));
		}
	}

	public static byte[] ToByteArray (this Color c)
	{
		byte[] bytes = new byte[4];
		// Channels are truncated to bytes in R, G, B, A order.
		bytes [0] = (byte)(c.r * 255);
		bytes [1] = (byte)(c.g * 255);
		bytes [2] = (byte)(c.b * 255);
		bytes [3] = (byte)(c.a * 255);
		return bytes;
	}

}

/// <summary>
/// Serializable HSL color with alpha. All four components are public fields in 0..1, and the
/// properties below are plain aliases for h, s and l.
/// </summary>
[System.Serializable]
public class ColorHSL{
	[SerializeField]
	public float h = 0;
	[SerializeField]
	public float s = 1;
	[SerializeField]
	public float l = 1;
	[SerializeField]
	public float a = 1;

	public ColorHSL(){
		h = 0;
		s = 1;
		l = 1;
		a = 1;
	}

	public ColorHSL(float h, float s, float l){
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = 1;
	}

	public ColorHSL(float h, float s, float l, float a){
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}

	public float hue{
		get{
			return h;
		}
		set {
			h = value;
		}
	}

	public float saturation{
		get{
			return s;
		}
		set{
			s = value;
		}
	}

	public float luminosity{
		get{
			return l;
		}
		set{
			l = value;
		}
	}

	public static ColorHSL FromRGB(Color color){
		float min = Mathf.Min(color.r, color.g, color.b);
		float max = Mathf.Max(color.r, color.g, color.b);
		float l = (max + min) / 2;
		// The lightness is seeded into all three slots; h and s are overwritten below, so only l
		// keeps this value.
		ColorHSL o = new ColorHSL(l, l, l, color.a);
		// Grey input, with all channels equal, has no hue or saturation, so both are set to zero.
		if(min == max){
			o.h = o.s = 0; 
		} else {
			float d = max - min;
			// Saturation divides the channel range by a span that depends on lightness. For pure
			// red (1,0,0): l=0.5 and d=1, so s=1/(1+0)=1.
			o.s = o.l > 0.5f ? d / (2 - max - min) : d / (max + min);
			// Hue is first measured in sixths of the circle from the largest channel, with 6 added
			// when needed to keep the red case positive, and is then divided by 6. Pure red gives
			// 0; pure green gives (0-0)/1+2=2, which becomes 1/3.
			if(max == color.r)
				o.h = (color.g - color.b) / d + (color.g < color.b ? 6 : 0);
			else if (max == color.g)
				o.h = (color.b - color.r) / d + 2;
			else if (max == color.b)
				o.h = (color.r - color.g) / d + 4;
			o.h = o.h / 6;
		}
		return o;
	}

	public static ColorHSL FromRGB(float r, float g, float b){
		return FromRGB(new Color(r, g, b));
	}

	public static ColorHSL FromRGB(float r, float g, float b, float a){
		return FromRGB(new Color(r, g, b, a));
	}

	public Color rgb{
		get{
			Color rgb = Color.white;
			// Zero saturation yields grey at the lightness. Otherwise q and p are the upper and
			// lower channel bounds, and each channel samples HueToRGB a third of the circle apart.
			// For h=0, s=1, l=0.5: q=1 and p=0; red samples t=1/3 and gets 1, green samples t=0
			// and gets 0, and blue's t=-1/3 wraps to 2/3 and gets 0. The a field is not applied,
			// so alpha comes out as 1.
			if(s == 0)
			{
				rgb = new Color(l, l, l);
			} else {
				float q = l < 0.5f ? l * ( 1 + s ) : l + s - l * s;
				float p = 2 * l - q;
				rgb.r = rgb.HueToRGB(p, q, h + 1.0f / 3);
				rgb.g = rgb.HueToRGB(p, q, h);
				rgb.b = rgb.HueToRGB(p, q, h - 1.0f / 3);
			}
			return rgb;
		}
	}
}
/// <summary>
/// Serializable HSV triple that hands both conversions to Unity's Color.RGBToHSV and
/// Color.HSVToRGB; alpha is not stored.
/// </summary>
[System.Serializable]
public class ColorHSV {
	[SerializeField]
	public float h = 0;
	[SerializeField]
	public float s = 1;
	[SerializeField]
	public float v = 1;

	public ColorHSV(){
		h = 0;
		s = 1;
		v = 1;
	}

	public ColorHSV(float h, float s, float v){
		this.h = h;
		this.s = s;
		this.v = v;
	}

	public static ColorHSV FromRGB(Color color){
		ColorHSV o = new ColorHSV();
		Color.RGBToHSV(color, out o.h, out o.s, out o.v);
		return o;
	}

	public static ColorHSV FromRGB(float r, float g, float b){
		return FromRGB(new Color(r, g, b));
	}

	public static ColorHSV FromRGB(float r, float g, float b, float a){
		return FromRGB(new Color(r, g, b, a));
	}

	public Color rgb{
		get{
			return Color.HSVToRGB(h, s, v);
		}
	}
}
