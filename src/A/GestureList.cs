/*
 * Holds the gesture assets and finds one by id with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(menuName ="Archangel/Data/Gesture List Data")]
public class GestureList : ScriptableObject
{
	public List<Gesture> gestures;

	public Gesture GetGestureByID(int id)
	{
		for (int i = 0; i < gestures.Count; i++)
		{
			if (gestures[i].id==id)
			{
				return gestures[i];
			}
		}

		// Returns the first match in list order, so with duplicate ids the earliest entry wins;
		// null when none matches.
		return null;
	}
}
