/*
 * Holds the settings and results of one match in a static Instance, which New replaces. The static
 * Started flag also resets on New and is set by SetSessionStarted and cleared by SetSessionOver.
 * Per-player data sits in slots keyed by player number: setters create slots on demand through
 * GetSlot, and getters use FindSlot and return defaults for missing players. SetTeamWinner fills
 * endGame with the members of the winning teams.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class GameSession
{
	/// <summary>
	/// A player numbered 9000 or more with no team set belongs to this team.
	/// </summary>
	private const int HordeTeamNumber = 9001;
	private const int FirstHordePlayer = 9000;

	public static GameSession Instance { get; private set; }
	/// <summary>
	/// Static, so it is shared by all sessions; New always resets it.
	/// </summary>
	public static bool Started { get; private set; }

	public GameType gameType;
	public GameMode gameMode;
	public MultiplayerType mpType;
	public SplitScreenType splitScreenType;

	public int humanPlayers;
	public int computerPlayers;
	public int currentWinRequirements = 1;

	public float timeLimit;
	public float matchStartTime;
	public float matchEndTime;

	public MapData mapData;
	public string mapPostGameScene;
	public AudioClip bgm;

	public bool repeatOnDeath;
	public bool hideUI;
	public bool autoSkip;

	public MechProfile singlePlayerMechProfile;
	public int hordeScore;
	public int survivalScore;
	public int survivalKills;
	public string survivalKilledBy;

	/// <summary>
	/// Replaced with a new object by SetTeamWinner and ResetWinner rather than cleared.
	/// </summary>
	public GameSessionWinner endGame = new GameSessionWinner();

	private class PlayerSlot
	{
		public MechProfile mechProfile;
		public int teamNumber;
		/// <summary>
		/// Normal is only a default: hasComputerLevel stays false until SetComputerLevel is called,
		/// and IsHuman requires it to be true.
		/// </summary>
		public ComputerLevel computerLevel = ComputerLevel.Normal;
		public bool hasComputerLevel;
		public Player rewiredPlayer;
		public string controlLayout = "None";
		public AdvancedSetting advancedSetting = new AdvancedSetting();
	}

	/// <summary>
	/// A sorted map, so loops and GetTeamMembers visit players in ascending number order.
	/// </summary>
	private readonly SortedDictionary<int, PlayerSlot> players = new SortedDictionary<int, PlayerSlot>();

	public int totalPlayers
	{
		// Sums the two counts, not the number of slots.
		get { return humanPlayers + computerPlayers; }
	}

	public bool isTimed
	{
		get { return timeLimit > 0f; }
	}

	public string mapScene
	{
		get { return mapData != null ? mapData.sceneName : null; }
	}

	public bool attractMode
	{
		get { return gameType == GameType.Attract; }
	}

	public static void New()
	{
		Instance = new GameSession();
		Started = false;
	}

	public void SetSessionStarted()
	{
		Started = true;
	}

	public void SetSessionOver()
	{
		Started = false;
	}

	/// <summary>
	/// Creates and stores an empty slot on a miss; only setters and GetAdvancedSetting use it.
	/// </summary>
	private PlayerSlot GetSlot(int playerNumber)
	{
		PlayerSlot slot;
		if (!players.TryGetValue(playerNumber, out slot))
		{
			slot = new PlayerSlot();
			players.Add(playerNumber, slot);
		}
		return slot;
	}

	/// <summary>
	/// Returns null on a miss without adding a slot, so reads never create players.
	/// </summary>
	private PlayerSlot FindSlot(int playerNumber)
	{
		PlayerSlot slot;
		players.TryGetValue(playerNumber, out slot);
		return slot;
	}

	#region Players
	public MechProfile GetMechProfile(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		return slot != null ? slot.mechProfile : null;
	}

	public void SetMechProfile(int playerNumber, MechProfile mechProfile)
	{
		GetSlot(playerNumber).mechProfile = mechProfile;
	}

	public int GetTeamNumber(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		if (slot != null && slot.teamNumber != 0)
		{
			return slot.teamNumber;
		}
		// An unset team falls back by number: player 9003 gets 9001, player 5 gets 0.
		return playerNumber >= FirstHordePlayer ? HordeTeamNumber : 0;
	}

	public void SetTeamNumber(int playerNumber, int teamNumber)
	{
		GetSlot(playerNumber).teamNumber = teamNumber;
	}

	/// <summary>
	/// Reads only the stored team numbers, so the fallback for numbers of 9000 and above is not
	/// used, and team 0 matches any slot without a team, such as one created only by
	/// GetAdvancedSetting.
	/// </summary>
	public List<int> GetTeamMembers(int teamNumber)
	{
		List<int> members = new List<int>();
		foreach (KeyValuePair<int, PlayerSlot> pair in players)
		{
			if (pair.Value.teamNumber == teamNumber)
			{
				members.Add(pair.Key);
			}
		}
		return members;
	}

	public ComputerLevel GetComputerLevel(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		return slot != null ? slot.computerLevel : ComputerLevel.Normal;
	}

	public void SetComputerLevel(int playerNumber, ComputerLevel computerLevel)
	{
		PlayerSlot slot = GetSlot(playerNumber);
		slot.computerLevel = computerLevel;
		slot.hasComputerLevel = true;
	}

	/// <summary>
	/// The int is cast with no range check.
	/// </summary>
	public void SetComputerLevel(int playerNumber, int computerLevel)
	{
		SetComputerLevel(playerNumber, (ComputerLevel)computerLevel);
	}

	public bool IsHuman(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		// Missing players and players whose level was never set count as non-human.
		return slot != null && slot.hasComputerLevel && slot.computerLevel == ComputerLevel.None;
	}

	public Player GetRewiredPlayer(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		return slot != null ? slot.rewiredPlayer : null;
	}

	public void SetRewiredPlayer(int playerNumber, Player rewiredPlayer)
	{
		GetSlot(playerNumber).rewiredPlayer = rewiredPlayer;
	}

	/// <summary>
	/// The slot and its other settings stay; only the Rewired player is cleared.
	/// </summary>
	public void RemoveRewiredPlayer(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		if (slot != null)
		{
			slot.rewiredPlayer = null;
		}
	}

	public string GetControlLayout(int playerNumber)
	{
		PlayerSlot slot = FindSlot(playerNumber);
		return slot != null ? slot.controlLayout : "None";
	}

	public void SetControlLayout(int playerNumber, string controlLayout)
	{
		GetSlot(playerNumber).controlLayout = controlLayout;
	}

	public ControllerType GetRewiredPlayerControlType(int playerNumber)
	{
		string layout = GetControlLayout(playerNumber);
		// Only layouts starting with "Gamepad" are joysticks; "None" and all others count as
		// keyboard.
		return layout.StartsWith("Gamepad") ? ControllerType.Joystick : ControllerType.Keyboard;
	}

	/// <summary>
	/// True only when the human players use both keyboard and joystick; computer players are
	/// ignored.
	/// </summary>
	public bool IsGameSessionWithMultipleControlSchemes()
	{
		bool hasKeyboard = false;
		bool hasJoystick = false;
		foreach (KeyValuePair<int, PlayerSlot> pair in players)
		{
			if (IsHuman(pair.Key))
			{
				if (GetRewiredPlayerControlType(pair.Key) == ControllerType.Joystick)
				{
					hasJoystick = true;
				}
				else
				{
					hasKeyboard = true;
				}
			}
		}
		return hasKeyboard && hasJoystick;
	}

	public AdvancedSetting GetAdvancedSetting(int playerNumber)
	{
		// Creates the slot if it is missing, so merely reading the setting adds a player entry.
		return GetSlot(playerNumber).advancedSetting;
	}
	#endregion

	#region Match
	public void SetTeamWinner(int teamNumber)
	{
		SetTeamWinner(new List<int> { teamNumber });
	}

	public void SetTeamWinner(List<int> teams)
	{
		endGame = new GameSessionWinner();
		foreach (int team in teams)
		{
			endGame.winners.AddRange(GetTeamMembers(team));
		}

		// Exactly one team names a winner. Two or more teams, and also an empty list, produce
		// "DRAW!", and an empty list leaves winners empty.
		if (teams.Count == 1)
		{
			endGame.SetWinnerTeam(teams[0]);
		}
		else
		{
			endGame.winMessage = "DRAW!";
		}
	}

	public void ResetWinner()
	{
		endGame = new GameSessionWinner();
	}
	#endregion
}
