/*
 * Asset describing one gesture: an id for lookup, an animation name, flags for hiding each weapon
 * and a hand pose for each side. GetHandTypefromString turns a pose name into a HandType.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Archangel/Data/Gesture Data")]
public class Gesture : ScriptableObject
{
	public int id;
	public string displayName;
	public string animationName;
	public bool hideRightWeapon;
	public bool hideLeftWeapon;
	public HandType leftHandType;
	public HandType rightHandType;
	public enum HandType
	{
		fist,pointing,thumbsUp,peace,open,claw
	}

	public static HandType GetHandTypefromString(string handString)
	{
		switch(handString)
		{
			case "fist":
				return HandType.fist;
			case "pointing":
				return HandType.pointing;
			case "thumbsUp":
				return HandType.thumbsUp;
			case "peace":
				return HandType.peace;
			case "open":
				return HandType.open;
			case "claw":
				return HandType.claw;
		}

		// Reached for any string that matches no case, null included, so unknown names quietly
		// become fist.
		return HandType.fist;
	}
}
