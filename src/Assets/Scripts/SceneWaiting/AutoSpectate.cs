/*
 * Starts an attract-mode elimination match between two computer players with randomly picked mech
 * presets. The match runs on spectateMap with no time limit and hidden UI. The menu music then
 * pauses and the map scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AutoSpectate : MonoBehaviour 
{
	[Header("Setup Data")]
	public MechProfilePreset[] possibleMechProfiles;
	public MapData spectateMap;
	
	[Header("Player 1")]
	private int p1_index;
	public MechProfilePreset p1;
	public ComputerLevel computerLevel_p1;
	
	[Header("Player 2")]
	private int p2_index;
	public MechProfilePreset p2;
	public ComputerLevel computerLevel_p2;
	
	public void StartSpectating()
	{
		// GetP1 must run first, because GetP2 compares against the p1_index it has just chosen.
		p1 = GetP1();
		p2 = GetP2();
		
		GameSession.New();
		
		GameSession.Instance.autoSkip = true;
		GameSession.Instance.repeatOnDeath = true;
		GameSession.Instance.hideUI = true;
		GameSession.Instance.gameType = GameType.Attract;
		GameSession.Instance.gameMode = GameMode.Elimination;
		GameSession.Instance.mpType = MultiplayerType.MultiplayerSplitScreen;
		
		GameSession.Instance.mapData = spectateMap;
		GameSession.Instance.timeLimit = 0.0f;
		
		GameSession.Instance.humanPlayers = 0;
		GameSession.Instance.computerPlayers = 2;
		
		GameSession.Instance.SetMechProfile(1, p1.ToMechProfile());
		GameSession.Instance.SetComputerLevel(1, computerLevel_p1);
		GameSession.Instance.SetTeamNumber(1, 1);
		
		GameSession.Instance.SetMechProfile(2, p2.ToMechProfile());
		GameSession.Instance.SetComputerLevel(2, computerLevel_p2);
		GameSession.Instance.SetTeamNumber(2, 2);
		// The session is marked started only after both players are configured.
		GameSession.Instance.SetSessionStarted();
		
		MenuBGM.Pause();
		Preloader.Instance.LoadScene(spectateMap.sceneName);
	}
	
	private MechProfilePreset GetP1()
	{
		// If the roll matches the other index, it moves up one and wraps. With 4 presets, a roll
		// of 3 equal to p2_index becomes 4, then 0.
		p1_index = Random.Range(0, possibleMechProfiles.Length);
		
		if(p1_index == p2_index)
		{
			p1_index += 1;
		}
		
		if(p1_index >= possibleMechProfiles.Length)
		{
			p1_index = 0;
		}
		
		if(p1_index < 0)
		{
			p1_index = possibleMechProfiles.Length - 1;
		}
		
		return possibleMechProfiles[p1_index];
	}
	
	private MechProfilePreset GetP2()
	{
		// Same bump-and-wrap as GetP1, this time against the p1_index just chosen.
		p2_index = Random.Range(0, possibleMechProfiles.Length);
		
		if(p1_index == p2_index)
		{
			p2_index += 1;
		}
		
		if(p2_index >= possibleMechProfiles.Length)
		{
			p2_index = 0;
		}
		
		if(p2_index < 0)
		{
			p2_index = possibleMechProfiles.Length - 1;
		}
		
		return possibleMechProfiles[p2_index];
	}
}
