/*
 * Scene singleton that holds the game's data lists and defaults. Awake keeps the first instance,
 * destroys later ones, keeps its root object alive across scene loads, then fills any reference
 * left unassigned from Resources. Values assigned in the Inspector are kept as they are; loading
 * happens only for null fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Data : MonoBehaviour
{
	public static Data Instance;

	[Header("Data")]
	public EquippableList Equippables;
	public MechProfilePresetList MechPresets;
	public MapDataList Maps;
	public GestureList gestures;
	public WinPoseList winPoses;
	public HandList handList;

	[Header("Defaults")]
	public EquippableWeapon defaultLeftHand;
	public EquippableWeapon defaultRightHand;
	public string[] unbufferableAnimations = { "StandUp", "qb", "qbCancel" };

	[Header("Limits")]
	public int maxEquippableInternal = 3;
	public int maxMechSlots = 4;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			// Only the duplicate's own GameObject is destroyed, even though the surviving instance
			// keeps its whole root alive.
			Destroy(gameObject);
			return;
		}

		Instance = this;
		// DontDestroyOnLoad works only on root objects, so the root is passed rather than this
		// object.
		DontDestroyOnLoad(transform.root.gameObject);
		LoadFromResources();
	}

	private void LoadFromResources()
	{
		if (Equippables == null)
		{
			// With no list asset assigned, a runtime list is built from every Equippable under
			// Resources/Data/Equipment.
			Equippables = ScriptableObject.CreateInstance<EquippableList>();
			Equippables.data.AddRange(Resources.LoadAll<Equippable>("Data/Equipment"));
			// Sorted by ascending id, so the GetHeads-style queries on EquippableList return items
			// in id order.
			Equippables.data.Sort((a, b) => a.id.CompareTo(b.id));
		}
		if (gestures == null)
		{
			gestures = ScriptableObject.CreateInstance<GestureList>();
			gestures.gestures = new List<Gesture>(Resources.LoadAll<Gesture>("Data/Gestures"));
		}
		if (winPoses == null)
		{
			winPoses = ScriptableObject.CreateInstance<WinPoseList>();
			winPoses.winPoses = new List<WinPose>(Resources.LoadAll<WinPose>("Data/WinPoses"));
		}
		if (MechPresets == null)
		{
			MechPresets = Resources.Load<MechProfilePresetList>("Data/MechPresetList");
		}
		if (Maps == null)
		{
			Maps = Resources.Load<MapDataList>("Data/MapList");
		}
		if (handList == null)
		{
			handList = Resources.Load<HandList>("Data/HandList");
		}
		if (defaultLeftHand == null)
		{
			defaultLeftHand = Resources.Load<EquippableWeapon>("Data/DefaultHands/Hand_Left");
		}
		if (defaultRightHand == null)
		{
			defaultRightHand = Resources.Load<EquippableWeapon>("Data/DefaultHands/Hand_Right");
		}
	}

	/// <summary>
	/// Matches names ignoring case and surrounding spaces, and falls back to Horizontal when
	/// parsing fails. Enum.TryParse also accepts digits, even for values with no named member, and
	/// a null argument throws at Trim.
	/// </summary>
	public static SplitScreenType GetSplitScreenTypeByString(string splitScreenType)
	{
		SplitScreenType type;
		if (Enum.TryParse(splitScreenType.Trim(), true, out type))
		{
			return type;
		}
		return SplitScreenType.Horizontal;
	}
}
