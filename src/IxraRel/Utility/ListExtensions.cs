/*
 * Extension helpers for List<T>: first and last element, in-place shuffle, random pick, index
 * clamping and checks, and appending several items. First, Last and RandomElement throw on an
 * empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtension
{
    public static T First<T>(this List<T> a)
    {
        return a[0];
    }

    public static T Last<T>(this List<T> a)
    {
        return a[a.Count - 1];
    }

    public static void Randomize<T>(this List<T> a)
    {
        for (int i = 0; i < a.Count; i++)
        {
            T tmp = a[i];
            // The int overload of Random.Range excludes its upper bound, so each slot swaps with
            // itself or a later one: for three items, slot 0 picks from 0 to 2, and slot 2 only
            // from 2.
            int randomIndex = Random.Range(i, a.Count);
            a[i] = a[randomIndex];
            a[randomIndex] = tmp;
        }
    }

    public static int RandomIndex<T>(this List<T> a)
    {
        if (a.Count == 1) {
            return 0;
        }
        return Random.Range(0, a.Count);
    }

    public static T RandomElement<T>(this List<T> a)
    {
        return a[a.RandomIndex()];
    }

    public static int ClampedIndex<T>(this List<T> a, int value)
    {
        return Mathf.Clamp(value, 0, a.Count - 1);
    }

    public static bool IsFirstIndex<T>(this List<T> a, int value)
    {
        return value == a.FirstIndex();
    }
    public static bool IsLastIndex<T>(this List<T> a, int value)
    {
        return value == a.LastIndex();
    }
    public static bool IsValidIndex<T>(this List<T> a, int value)
    {
        // An empty list gives the range 0 to -1, so every index is invalid.
        return value >= a.FirstIndex() && value <= a.LastIndex();
    }
    public static int FirstIndex<T>(this List<T> a)
    {
        return 0;
    }
    public static int LastIndex<T>(this List<T> a)
    {
        return a.Count - 1;
    }

	public static void AddMany<T>(this List<T> a, params T[] args)
	{
		foreach (T elem in args) 
		{
			a.Add(elem);
		}
	}
}
