/*
 * Settings for a custom game, kept in one static instance that New replaces; LastSession returns
 * that same instance, not an earlier one.
 */
using UnityEngine;

public class CustomGameSession
{
	public static CustomGameSession Instance { get; private set; }

	public static CustomGameSession LastSession
	{
		get { return Instance; }
	}

	public float timeLimit;
	public MapData mapData;
	public MultiplayerType mpType;
	public SplitScreenType currentSplitScreenType;
	public GameMode gameMode;
	public AudioClip bgm;
	public int currentWinRequirements;

	public static void New()
	{
		Instance = new CustomGameSession();
	}
}
