/*
 * Holds the options chosen for a custom game, each written by its own setter, alongside preset map
 * and time limit values for horde mode.
 */
using UnityEngine;

public class CustomGameData : MonoBehaviour 
{
	[Header("Preset Horde Data")]
	public MapData hordeMapData;
	public float hordeTimeLimit;

	
	[Header("Active Data")]
	public GameMode selectedGameMode;
	public float selectedTimeLimit;
	public MapData selectedMapData;
	
	public SplitScreenType type;
	public AudioClip selectedAudioClip;
	
	public int selectedWinRequirements = 2;
	
	/// <summary>
	/// Forces a requirement of two wins on start, replacing any inspector value for
	/// selectedWinRequirements.
	/// </summary>
	void Start()
	{
		selectedWinRequirements = 2;
	}
	
	public void SetAudioClip(AudioClip clip)
	{
		selectedAudioClip = clip;
	}
	
	public void SetMapData(MapData mapData)
	{
		selectedMapData = mapData;
	}
	
	public void SetTimeLimit(float timeLimit)
	{
		selectedTimeLimit = timeLimit;
	}
	
	public void SetGameMode(GameMode gameMode)
	{
		selectedGameMode = gameMode;
	}
	
	public void SetWinRequirements(int requirements)
	{
		selectedWinRequirements = requirements;
	}
	
	public void SetSplitScreenMode(SplitScreenType type)
	{
		this.type = type;
	}
}
