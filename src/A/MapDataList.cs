/*
 * Asset holding the list of maps, with a random pick and a lookup by display name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/MapData List")]
public class MapDataList : ScriptableObject
{
	public MapData[] data;

	public MapData GetRandom()
	{
		// Range(1, Length) never yields 0, so the first entry is never chosen.
		return data[UnityEngine.Random.Range(1,data.Length)];
	}

	/// <summary>
	/// Returns the first map whose displayName matches exactly, or null.
	/// </summary>
	public MapData GetByName(string mapName)
	{
		MapData output = null;

		foreach(MapData map in data)
		{
			if (map.displayName==mapName)
			{
				output=map;
				break;
			}
		}

		return output;
	}
}
