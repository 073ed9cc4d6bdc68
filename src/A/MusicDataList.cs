/*
 * Asset listing the selectable music tracks plus separate random and boss entries.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Music/BGM Data List")]
public class MusicDataList : ScriptableObject
{
	public MusicData[] musicData;
	public MusicData musicData_Random;
	public MusicData musicData_Boss;
}
