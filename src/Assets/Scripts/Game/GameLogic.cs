/*
 * Base rules for a game mode, added to the scene object; subclasses override its virtual hooks.
 * ObservePlayer wires each player's health-depleted event to OnPlayerLost, which does nothing
 * here, so this base class never ends a match itself. FinishGame first calls FindWinners, then
 * freezes living players and turns off the map bounds. Winner and living-team queries return null
 * by default, and the message getters return the base constants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class GameLogic : MonoBehaviour
	{

		public const string baseEndGameMessage = "MATCH";
		public const string baseEndRoundMessage = "ROUND";
		public const string basePlayerDestroyedMessage = "DESTRUCTION";
		public const string basePlayerVictorMessage = "VICTORY";


		protected bool _gameOver = false;

		public bool gameOver
		{
			get{ return _gameOver; }
			protected set{ _gameOver = value; }
		}

		public virtual void Initialize()
		{
		}

		/// <summary>
		/// Subscribes only when the player has a PlayerHealth, and each call adds another
		/// subscription.
		/// </summary>
		public virtual void ObservePlayer( LocalPlayer player )
		{
			PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
			if( playerHealth != null )
			{
				playerHealth.OnValueDepleted += OnPlayerLost;
			}	
		}

		public virtual void ObserveHordePlayer( LocalPlayer hordePlayer )
		{
		}

		public void SetSurvivorsInvincible()
		{
			List<LocalPlayer> allPlayers = GameMain.Players.GetAllPlayers();

			// iterate all players
			foreach( LocalPlayer player in allPlayers )
			{
				PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

				// Only living players are changed; dead ones keep their current state.
				if( playerHealth.Alive )
				{
					// if alive make him invincible
					playerHealth.EnableInvincible();

					PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
					playerMovement.DeactivateBoost();

					PlayerPhysics playerPhysics = player.GetComponent<PlayerPhysics>();
					// Gravity is forced back on one second later through LeanTween, not straight
					// away.
					LeanTween.delayedCall( 1, playerPhysics.ForceGravityOn );
				}
			}
			// disable map bounds
			GameMain.MapBounds.SetEnabled( false );
		}

		public virtual void FinishGame()
		{
			// Winners are recorded before survivors are made invincible, so any winner queries run
			// before that change.
			FindWinners();

			List<LocalPlayer> allPlayers = GameMain.Players.GetAllPlayers();

			// iterate all players
			foreach( LocalPlayer player in allPlayers )
			{
				PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

				if( playerHealth.Alive )
				{
					// if alive make him invincible
					playerHealth.EnableInvincible();

					PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
					playerMovement.DeactivateBoost();

					PlayerPhysics playerPhysics = player.GetComponent<PlayerPhysics>();
					LeanTween.delayedCall( 1, playerPhysics.ForceGravityOn );
				}
			}

			// disable map bounds
			GameMain.MapBounds.SetEnabled( false );
		}

		public virtual void FindWinners()
		{
		}

		public virtual void OnTimeUp()
		{
			GameMain.Interface.StartTimeUp();
			Debug.Log( "OnTimeUp" );
		}

		/// <summary>
		/// The base returns null rather than an empty list, so callers must handle null when no
		/// subclass overrides this.
		/// </summary>
		public virtual List<int> GetWinningTeams()
		{
			return null;
		}

		public virtual List<int> GetLivingTeams()
		{
			return null;
		}

		protected virtual bool IsGameFinished()
		{
			return false;
		}

		protected virtual void OnPlayerLost( PlayerHealth player )
		{
		}

		public virtual string GetEndGameMessage()
		{
			return baseEndGameMessage;
		}

		public virtual string GetEndRoundMessage()
		{
			return baseEndRoundMessage;
		}

		public virtual string GetPlayerDestroyedMessage()
		{
			return basePlayerDestroyedMessage;
		}

		public virtual string GetPlayerVictorMessage()
		{
			return basePlayerVictorMessage;
		}
	}
}
