/*
 * Adds a value under a key, appending to an existing string or summing an existing number: with 2
 * stored under a key, adding 3 leaves 5. A missing key simply gets the value.
 */
using System.Collections.Generic;

public static class DictionaryExtension
{
	public static void TryAddValue<K>(this Dictionary<K, string> d, K key, string val)
	{
		if (d.ContainsKey(key))
		{
			d[key] += val;
			return;
		}
		d[key] = val;
	}

	public static void TryAddValue<K>(this Dictionary<K, int> d, K key, int val)
	{
		if (d.ContainsKey(key))
		{
			d[key] += val;
			return;
		}
		d[key] = val;
	}

	public static void TryAddValue<K>(this Dictionary<K, float> d, K key, float val)
	{
		if (d.ContainsKey(key))
		{
			d[key] += val;
			return;
		}
		d[key] = val;
	}
}
