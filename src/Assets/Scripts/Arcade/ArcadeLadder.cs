/*
 * Arcade run asset: opponent per match, maps used in a cycle, music.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Arcade Ladder")]
public class ArcadeLadder : ScriptableObject
{
	public MechProfilePreset[] opponents;
	public MapData[] maps;
	public MusicData bgm;
}
