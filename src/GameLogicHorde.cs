/*
 * Runs horde mode, in which human players, scored as team 1, fight successive waves of
 * computer-controlled horde enemies. Initialize adds a level tracker and a score tracker to this
 * GameObject, connects the tracker's start and cleared events to the spawn methods, and connects
 * the countdown-finished event to the delayed first wave. Horde deaths go to the level tracker,
 * which schedules the next wave, and horde damage goes to the score tracker; both then refresh the
 * HUD. The game ends when no team from 1 to 4 has a living member; the score is then copied to
 * GameSession and surviving players are made invincible and brought down by gravity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class GameLogicHorde:GameLogic
	{
		private HordeLevelTracker hordeLevelTracker;
		private HordeScoreTracker hordeScoreTracker;
		private GamePlayers gamePlayers;

		private bool hasSpawnedFirstWave;

		public override void Initialize ()
		{
			// GamePlayers must sit on the same GameObject; both trackers receive this reference.
			gamePlayers = GetComponent<GamePlayers> ();

			hordeLevelTracker = gameObject.AddComponent<HordeLevelTracker> ();
			hordeLevelTracker.Initialize (gamePlayers);
			hordeLevelTracker.onLevelCleared += SpawnHordeLevel;
			hordeLevelTracker.onStartLevel += SpawnFirstHordeLevel;

			hordeScoreTracker = gameObject.AddComponent<HordeScoreTracker> ();
			hordeScoreTracker.Initialize (gamePlayers);

			// The first wave waits for the countdown, and the tracker then adds its own delay
			// before raising onStartLevel.
			GameMain.Instance.onCountdownFinished += hordeLevelTracker.DelayedFirstWave;

			// Shows level 1 with zero kills before anything has spawned.
			UpdateUI ();
		}
		/// <summary>
		/// Spawns totalSpawns random picks, then every guaranteed spawn, then one
		/// extraMookPerPlayer for each player beyond the first. For example, 5 random, 2 guaranteed
		/// and 3 players gives 9 enemies, which matches the hordePlayersToDie the tracker computes.
		/// </summary>
		private void SpawnFirstHordeLevel()
		{
			// Clears any leftover enemies first, so the kill target matches only this wave.
			gamePlayers.ClearAllHordePlayers ();

			// Spawning random
			for(int i=0; i< hordeLevelTracker.GetCurrentLevel().totalSpawns; i++)
			{
				gamePlayers.SpawnHordePlayer (hordeLevelTracker.GetCurrentLevel().GetNextRandomSpawn());
			}

			for(int i=0; i<hordeLevelTracker.GetCurrentLevel().guaranteedSpawn.Length; i++)
			{
				gamePlayers.SpawnHordePlayer (hordeLevelTracker.GetCurrentLevel().guaranteedSpawn[i]);
			}

			// Spawn extra per player
			if(GameSession.Instance.totalPlayers > 1)
			{
				for(int i=0; i<GameSession.Instance.totalPlayers - 1; i++)
				{
					gamePlayers.SpawnHordePlayer (hordeLevelTracker.GetCurrentLevel().extraMookPerPlayer);
				}
			}
			gamePlayers.InitializeHordePlayers();
			gamePlayers.InitializeComputerPlayers();

			UpdateUI ();

			gamePlayers.DelayedLockon ();
		}
		/// <summary>
		/// Follows the same spawn sequence as the first wave; the tracker's onLevelCleared event
		/// calls it for every later wave.
		/// </summary>
		private void SpawnHordeLevel()
		{
			gamePlayers.ClearAllHordePlayers ();

			// Spawning random
			for(int i=0; i< hordeLevelTracker.GetCurrentLevel().totalSpawns; i++)
			{
				gamePlayers.SpawnHordePlayer (hordeLevelTracker.GetCurrentLevel().GetNextRandomSpawn());
			}

			for(int i=0; i<hordeLevelTracker.GetCurrentLevel().guaranteedSpawn.Length; i++)
			{
				gamePlayers.SpawnHordePlayer (hordeLevelTracker.GetCurrentLevel().guaranteedSpawn[i]);
			}

			// Spawn extra per player
			if(GameSession.Instance.totalPlayers > 1)
			{
				for(int i=0; i<GameSession.Instance.totalPlayers - 1; i++)
				{
					gamePlayers.SpawnHordePlayer (hordeLevelTracker.GetCurrentLevel().extraMookPerPlayer);
				}
			}
			Debug.Log ("All Horde Players have been spawned");
			gamePlayers.InitializeHordePlayers();
			gamePlayers.InitializeComputerPlayers();

			UpdateUI ();

			gamePlayers.DelayedLockon ();
		}
		public override void ObservePlayer(LocalPlayer player)
		{
			PlayerHealth hp = player.GetComponent<PlayerHealth> ();

			if(hp != null)
			{
				// A human player's health running out is what checks whether the game has ended.
				hp.OnValueDepleted += OnPlayerLost;
			}
		}

		public override void ObserveHordePlayer(LocalPlayer hordePlayer)
		{
			PlayerHealth hp = hordePlayer.GetComponent<PlayerHealth> ();

			if(hp != null)
			{
				hp.OnValueDepleted += OnHordePlayerLost;
				// Damage dealt to horde enemies is the score source, not kills.
				hp.OnValueChanged_HordePlayer += OnHordePlayerDamaged;
			}
		}

		public override void FinishGame()
		{
			FindWinners();

			// Cancels a pending next wave so it cannot spawn after the game is over.
			hordeLevelTracker.InterruptDelayedWaveSpawn ();

			List<LocalPlayer> Players = GameMain.Players.GetAllPlayers();

			foreach (LocalPlayer player in Players) 
			{
				PlayerHealth hp = player.GetComponent<PlayerHealth> ();
				// Only surviving players are frozen: they are made invincible, their boost is
				// turned off, and gravity is forced on after one second.
				if(hp.Alive == true)
				{
					hp.EnableInvincible ();
					PlayerMovement movement = player.GetComponent<PlayerMovement> ();
					PlayerPhysics physics = player.GetComponent<PlayerPhysics> ();
					movement.DeactivateBoost ();
					LeanTween.delayedCall (1.0f, physics.ForceGravityOn);
				}
			}
				
			GameMain.MapBounds.SetEnabled (false); 
		}

		public override void FindWinners()
		{

		}

		public override List<int> GetWinningTeams()
		{
			return null;
		}

		public override List<int> GetLivingTeams()
		{
			List<int> list = new List<int> ();

			// Go through all possible teams in Elimination Mode, that is to say, Team 1 to Team 4
			for(int i=1; i<=4; i++)
			{
				// Did we find any members in team that is still alive?
				// If so, keep track of that team
				if(GameMain.Players.GetLivingTeamMembersCount(i) > 0)
				{
					list.Add (i);
				}
			}

			return list;
		}

		protected override bool IsGameFinished()
		{
			// gameOver is set only on this path, when no team has a living member.
			if(GetLivingTeams().Count == 0)
			{
				gameOver = true;
				return true;
			}
			else
			{
				return false;
			}
		}

		protected override void OnPlayerLost(PlayerHealth player)
		{
			bool isGameFinished = IsGameFinished();
			// Runs on every human loss, even when the game continues, so the session ends up
			// holding the values from the last loss.
			GameSession.Instance.SetTeamWinner(1);
			// The cast truncates the float score, so 123.7 is stored as 123.
			GameSession.Instance.hordeScore = (int)hordeScoreTracker.playerScorers [0].teamScore;
			
			if(isGameFinished == true)
			{
				// The local cleanup runs before GameMain's own FinishGame.
				FinishGame();
				GameMain.Instance.FinishGame ();
			}
		}
		protected virtual void OnHordePlayerLost(PlayerHealth hordePlayer)
		{
			hordeLevelTracker.OnHordePlayerDied ();

			UpdateUI ();
		}
		protected virtual void OnHordePlayerDamaged(float damageTaken)
		{
			Debug.Log ("OnHordePlayerDamaged: " + damageTaken);
			hordeScoreTracker.OnHordeEnemyDamaged (damageTaken);
			UpdateUI ();
		}
		private void UpdateUI()
		{
			// hordeIndex is zero-based, so it is shown plus one.
			gamePlayers.UpdateHordeUI (hordeLevelTracker.hordeIndex + 1,
				hordeLevelTracker.hordePlayersDied, 
				hordeLevelTracker.hordePlayersToDie, 
				hordeScoreTracker.playerScorers[0].teamScore,
				hordeLevelTracker.hordeTotalKills);
		}
	}
}
