/*
 * Packs a Color array into a Base64 string and back, storing 16 bytes per color after one leading
 * marker byte, with Initialize always called before the per-color helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
public class PlayerPrefsX2 : PlayerPrefsX
{
	
	////////////////////////////////////////////////////////////////////////////////////////////////
	#region Color array
	public static string ConvertColorArray(Color[] colorArray)
	{
		// Two colors give 4*2*4+1 = 33 bytes: byte 0 holds the marker and the rest hold 16 bytes
		// for each color.
		byte[] _Bytes = new byte[4 * colorArray.Length * 4 + 1];
		_Bytes[0] = Convert.ToByte(7);
		Initialize();
		for (int i = 0; i < colorArray.Length; i++)
		{
			ConvertFromColor(colorArray, _Bytes, i);
		}
		string value = System.Convert.ToBase64String(_Bytes);
		return value;
	}
 
	public static Color[] ConvertFromColorArray(string color)
	{
		if (string.IsNullOrEmpty(color))
		{
			return new List<Color>().ToArray();
		}
		byte[] _Bytes = System.Convert.FromBase64String(color);
		// A payload whose length minus the marker byte is not a multiple of 16 logs an error and
		// returns null, unlike empty input, which returns an empty array.
		if ((_Bytes.Length - 1) % (4 * 4) != 0)
		{
			Debug.LogError("Corrupt color: " + color);
			return null;
		}
		Initialize();
		List<Color> colors = new List<Color>();
		int numColors = (_Bytes.Length - 1) / (4 * 4);
		for (int i=0;i<numColors;i++)
		{
			// Called with the same arguments on every pass, so moving on to the next color depends
			// on state held outside this loop.
			ConvertToColor(colors, _Bytes);
		}
		return colors.ToArray();
	}
	#endregion
	////////////////////////////////////////////////////////////////////////////////////////////////
}
