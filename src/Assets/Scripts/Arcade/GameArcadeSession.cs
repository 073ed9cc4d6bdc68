/*
 * Sets up arcade ladders and single test runs, one human against one computer. New replaces the
 * static Instance, and StartLadder, then NextMatch after each match, build a fresh GameSession for
 * the current rung through SetupSession. SetupMatch only prepares the session, while StartTestRun
 * also loads the map scene.
 */
using UnityEngine;
using Rewired;

public class GameArcadeSession
{
	public const string PostGameScene = "ScenePostGame";
	/// <summary>
	/// Set as player 2's health multiplier when the one-shot cheat is on.
	/// </summary>
	private const float OneshotHealthMultiplier = 0.01f;

	public static GameArcadeSession Instance { get; private set; }

	public ArcadeLadder ladder;
	public ComputerLevel computerLevel;
	public MechProfile playerProfile;
	public int matchIndex;

	/// <summary>
	/// Read each time SetupMatch runs, so SetP1ControlType must be called before StartLadder or
	/// NextMatch to take effect.
	/// </summary>
	private ControllerType p1ControlType = ControllerType.Keyboard;

	public int matchCount
	{
		get { return CheatSettings.arcade_OneMatchTotal ? 1 : ladder.opponents.Length; }
	}

	public bool isLastMatch
	{
		// With 4 opponents the indices are 0 to 3, and the last match is index 3; with the
		// one-match cheat, index 0 is already last.
		get { return matchIndex >= matchCount - 1; }
	}

	public bool isWinner
	{
		// SetTeamWinner stores player numbers, and the human is player 1 on team 1. After a draw
		// both teams' members are listed, so this also returns true then.
		get { return GameSession.Instance != null && GameSession.Instance.endGame.winners.Contains(1); }
	}

	public static void New(ArcadeLadder ladder, ComputerLevel computerLevel)
	{
		Instance = new GameArcadeSession();
		Instance.ladder = ladder;
		Instance.computerLevel = computerLevel;
	}

	public void SetP1ControlType(ControllerType controlType)
	{
		p1ControlType = controlType;
	}

	public void StartLadder(MechProfile profile)
	{
		playerProfile = profile;
		matchIndex = 0;
		SetupMatch();
	}

	// After a match: a won match moves up the ladder, a lost one is fought again.
	public void NextMatch()
	{
		// After a win on the last match the index does not move, so the same match is set up
		// again.
		if (isWinner && !isLastMatch)
		{
			matchIndex++;
		}
		SetupMatch();
	}

	private void SetupMatch()
	{
		// Opponents are indexed directly, but maps wrap around: with 3 maps, index 3 uses map 0.
		GameSession session = SetupSession(GameType.Arcade, playerProfile, ladder.opponents[matchIndex].ToMechProfile(),
			computerLevel, p1ControlType, ladder.maps[matchIndex % ladder.maps.Length]);
		session.gameMode = GameMode.Duel;
		// A duel normally needs 2 round wins; the cheat lowers this to 1.
		session.currentWinRequirements = CheatSettings.arcade_OneRoundTotal ? 1 : 2;
		session.mapPostGameScene = PostGameScene;
		if (ladder.bgm != null)
		{
			session.bgm = ladder.bgm.GetAudioClip();
		}
		if (CheatSettings.arcade_OneshotEnemies)
		{
			// Must follow SetupSession, because GameSession.New replaces the session and its
			// player slots.
			session.GetAdvancedSetting(2).healthMultiplier = OneshotHealthMultiplier;
		}
	}

	public static void StartTestRun(MechProfile profile, ComputerLevel computerLevel, ControllerType controlType)
	{
		// Cleared so that no earlier ladder stays in Instance during the test run.
		Instance = null;
		// Depends on Data.Instance being set by Data.Awake and on its preset and map lists being
		// loaded.
		GameSession session = SetupSession(GameType.TestRun, profile, Data.Instance.MechPresets.defaultBot.ToMechProfile(),
			computerLevel, controlType, Data.Instance.Maps.GetRandom());
		session.gameMode = GameMode.Elimination;
		Preloader.Instance.LoadScene(session.mapScene);
	}

	private static GameSession SetupSession(GameType gameType, MechProfile player, MechProfile opponent,
		ComputerLevel computerLevel, ControllerType controlType, MapData map)
	{
		// Replaces GameSession.Instance and sets Started to false; SetSessionStarted at the end
		// turns it back on.
		GameSession.New();
		GameSession session = GameSession.Instance;
		session.gameType = gameType;
		session.mpType = MultiplayerType.MultiplayerSplitScreen;
		session.mapData = map;
		// A time limit of 0 makes isTimed false.
		session.timeLimit = 0f;
		session.humanPlayers = 1;
		session.computerPlayers = 1;

		// Any controller type other than Joystick is treated as keyboard.
		bool keyboard = controlType != ControllerType.Joystick;
		session.SetMechProfile(1, player);
		session.SetTeamNumber(1, 1);
		// Setting the level to None explicitly is what makes IsHuman return true for player 1.
		session.SetComputerLevel(1, ComputerLevel.None);
		// GameSession reports a joystick only when the layout name starts with "Gamepad".
		session.SetControlLayout(1, keyboard ? "Keyboard" : Settings.GamepadControlName);
		session.SetRewiredPlayer(1, keyboard ? ReInput.players.GetSystemPlayer() : ReInput.players.GetPlayer(1));

		session.SetMechProfile(2, opponent);
		session.SetTeamNumber(2, 2);
		session.SetComputerLevel(2, computerLevel);
		// The computer player has no Rewired player, and its control layout stays "None".
		session.SetRewiredPlayer(2, null);

		session.SetSessionStarted();
		return session;
	}
}
