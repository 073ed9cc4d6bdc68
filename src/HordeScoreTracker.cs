/*
 * Accumulates the horde-mode score as total damage dealt to horde enemies. Initialize creates a
 * single scorer for team 1 and must run before any damage is reported. Each damage report is added
 * to every scorer whose teamID is 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class HordeScoreTracker:MonoBehaviour
	{
		[System.Serializable]
		public class TeamScorer
		{	
			public int teamID;
			/// <summary>
			/// Kept as a float so fractional damage adds up; GameLogicHorde truncates it when
			/// storing it in the session.
			/// </summary>
			public float teamScore;

			public TeamScorer(int id)
			{
				teamID = id;
				teamScore = 0;
			}

		}

		public List<TeamScorer> playerScorers;

		public void OnHordeEnemyDamaged(float damageTaken)
		{
			int fauxTeamID = 1;
			for (int i = 0; i < playerScorers.Count; i++) {
				if (playerScorers [i].teamID == fauxTeamID) {
					playerScorers [i].teamScore += damageTaken;
				}
			}
		}

		public void Initialize(GamePlayers gamePlayers)
		{
			playerScorers = new List<TeamScorer> ();

			playerScorers.Add (new TeamScorer(1));
		}
	}
}
