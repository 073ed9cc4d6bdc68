using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Ends when one team is left alive or the timer runs out. Winners are the teams with the best
	/// health fraction.
	/// </summary>
	public class GameLogicElimination : GameLogic
	{

		public override void FindWinners()
		{
			// store winners for post-game
			GameSession.Instance.SetTeamWinner( GetWinningTeams() );
		}

		/// <summary>
		/// Health is compared as a fraction of the team's full health, so larger teams gain
		/// nothing. For example, 30 of 100 (0.3) beats 50 of 200 (0.25). Only teams 1 to 4 are
		/// checked and empty teams are skipped, so a game with no members returns an empty list.
		/// Ties need exactly equal fractions, and every tied team is returned.
		/// </summary>
		public override List<int> GetWinningTeams()
		{
			// track highest remaining health team and the total count
			// of each team currently in the game
			float healthWinner = float.MinValue;
			List<int> winningTeams = new List<int>();

			// iterate all teams
			for( int teamIndex = 1 ; teamIndex <= 4 ; teamIndex++ )
			{
				// find the total number of team members in this team
				int teamTotalMembers = GameMain.Players.GetTeamMembersCount( teamIndex );

				// ignore if we didn't have any team members
				if( teamTotalMembers > 0 )
				{
					// find the total collective health of ALL team members in this team,
					// not only the living ones. we need that to find the team with the
					// highest health percentage
					float healthTotal = GameMain.Players.GetTotalHealthTeam( teamIndex );

					// find the total amount of living health in one team
					float healthLiving = GameMain.Players.GetCurrentHealthTeam( teamIndex );

					// find the current total percentage of living vs total health in the team
					float healthPercent = healthLiving / healthTotal;

					// calculate the winning team by health remaining
					if( healthPercent > healthWinner )
					{
						// clear out previous holders and keep only
						// the new leader.
						winningTeams.Clear();
						winningTeams.Add( teamIndex );

						// store the winning health total so we can compare
						// with remaining health percentage
						healthWinner = healthPercent;
					}
					else if( healthPercent == healthWinner )
					{
						// we have a tie! add this team to the winner list as well.
						winningTeams.Add( teamIndex );
					}
				}
			}

			return winningTeams;
		}

		public override List<int> GetLivingTeams()
		{
			List<int> livingTeams = new List<int>();

			// iterate all teams
			for( int i = 1 ; i <= 4 ; i++ )
			{
				// find the number of living team members in this team
				int count = GameMain.Players.GetLivingTeamMembersCount( i );
				if( count > 0 )
				{
					livingTeams.Add( i );
				}
			}

			return livingTeams;
		}


		/// <summary>
		/// Also sets gameOver as a side effect. Zero living teams does not count as finished here;
		/// only exactly one does.
		/// </summary>
		protected override bool IsGameFinished()
		{
			// find out if the timer is up or if there's ony one team left.
			if( GameMain.Timer.isTimeUp || GetLivingTeams().Count == 1 )
			{
				gameOver = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Runs on every depletion. Survivors are frozen before either FinishGame runs.
		/// </summary>
		protected override void OnPlayerLost( PlayerHealth player )
		{
			// after each destruction assess if the match is over. someone
			// might have won!
			bool gameFinished = IsGameFinished();

			// if the game's over freeze the surviving players 
			// and finish up the game.
			if( gameFinished )
			{
				// make the surviving players invincible until the end of the game
				SetSurvivorsInvincible();

				FinishGame();
				GameMain.Instance.FinishGame();
			}
		}
	}
}
