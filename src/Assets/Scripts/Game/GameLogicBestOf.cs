using UnityEngine;

namespace Game
{
	/// <summary>
	/// A death or time-up ends only a round. The match ends only once the tracker reports that
	/// someone reached the win requirement.
	/// </summary>
	public class GameLogicBestOf : GameLogicElimination
	{
		private BestOfTracker bestOfTracker;
		private BestOfUI bestOfUI;

		public override void Initialize()
		{
			// Tracker and UI are added to this object at runtime. The UI is registered with the
			// tracker before it receives the session's win requirements.
			bestOfTracker = gameObject.AddComponent<BestOfTracker>();

			bestOfUI = gameObject.AddComponent<BestOfUI>();
			bestOfTracker.RegisterUI( bestOfUI );
			bestOfUI.Initialize( GameSession.Instance.currentWinRequirements );

			// Players are registered with the tracker only when a countdown finishes.
			GameMain.Instance.onCountdownFinished += bestOfTracker.RegisterPlayers;
		}

		public override void ObservePlayer( LocalPlayer player )
		{
			PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
			if( playerHealth != null )
			{
				// Replaces the base subscription: deaths reach OnPlayerDied and never
				// OnPlayerLost.
				playerHealth.OnValueDepleted += OnPlayerDied;
			}
		}

		public override void OnTimeUp()
		{
			bestOfTracker.OnTimeUp();
			// Both checks run after the tracker has recorded the time-up, so they see this round's
			// final result.
			bool isGameFinished = IsGameFinished();
			bool tiebreakerNeeded = IsTiebreakerNeeded();

			// make all players invincible so they
			// can't destroy each other from now on.
			GameMain.Players.MakeEveryoneInvincible();

			// Everyone was made invincible above, on every branch including overtime.
			if( isGameFinished )
			{
				// the game is over. 
				// a player has reached the required wins already. 
				GameMain.Interface.StartTimeUp();
				FinishGame();
				GameMain.Instance.FinishGame();
			}
			else if( tiebreakerNeeded )
			{
				// the players are tied. go into overtime
				bestOfTracker.Overtime();
			}
			else
			{
				// determine the next round winner
				GameMain.Interface.StartTimeUp();

				GameMain.Instance.Finish_BestOf_Round();
			}
		}

		public void OnPlayerDied( PlayerHealth player )
		{

			// The death is recorded before the finish check, so the check counts this round.
			bestOfTracker.OnPlayerDied( player.gameObject.GetComponent<PlayerNetwork>() );
			bool isGameFinished = IsGameFinished();

			// make all players invincible so they
			// can't destroy each other from now on.
			GameMain.Players.MakeEveryoneInvincible();

			// A finished match goes through both this logic's FinishGame and GameMain's. Any other
			// outcome starts the timed round sequence.
			if( isGameFinished )
			{
				// the game is over. 
				// a player has reached the required wins already. 
				FinishGame();
				GameMain.Instance.FinishGame();
			}
			else
			{
				GameMain.Instance.Finish_BestOf_Round();
			}
		}

		protected virtual bool IsTiebreakerNeeded()
		{
			return bestOfTracker.IsTiebreakerNeeded();
		}

		protected override bool IsGameFinished()
		{
			return bestOfTracker.DidAnyoneWin();
		}


		public void RestartRound()
		{

		}

		public override string GetEndGameMessage()
		{
			return baseEndGameMessage;
		}

		public override string GetEndRoundMessage()
		{
			return bestOfTracker.GetMatchNumberString();
		}

		public override string GetPlayerVictorMessage()
		{
			return bestOfTracker.GetPlayerWinnerString();
		}
	}
}
