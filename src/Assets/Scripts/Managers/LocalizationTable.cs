/*
 * Asset holding key–value pairs for one language, read by LocalizationManager from Resources.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Localization Table")]
public class LocalizationTable : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public string key;
		public string value;
	}

	public Entry[] entries;
}
