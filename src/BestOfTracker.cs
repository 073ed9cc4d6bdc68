/*
 * Tracks round wins in a two-player best-of match. A round is awarded either on time-up, to the
 * player with the higher health percent, or on a death, to the other player. Each award increments
 * a win counter, lights the matching orb through BestOfUI.ActivateOrb, records the winner for the
 * banner text, and half a second later fires victory and defeat animator triggers. RegisterPlayers
 * and RegisterUI must run before any round-ending call, because those calls dereference p1, p2 and
 * bestOfUI. A time-up tie awards nothing; IsTiebreakerNeeded detects it and Overtime starts sudden
 * death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BestOfTracker : MonoBehaviour
{
    
	/// <summary>
	/// Holds "1" or "2" after a round has been awarded; before that it is null, which string
	/// concatenation renders as empty text.
	/// </summary>
	private string lastKnownWinner;
	public int p1_wins;
	public int p2_wins;

	private PlayerNetwork p1;
	private PlayerNetwork p2;

	private BestOfUI bestOfUI;

	public void RegisterPlayers()
	{
		// GameObject.Find matches by exact name, so the scene objects must be named "Player1" and
		// "Player2" and carry a PlayerNetwork.
		PlayerNetwork player1 = GameObject.Find ("Player1").GetComponent<PlayerNetwork> ();
		PlayerNetwork player2 = GameObject.Find ("Player2").GetComponent<PlayerNetwork> ();

		p1 = player1;
		p2 = player2;
	}

	public void RegisterUI(BestOfUI bestOfUI)
	{
		this.bestOfUI = bestOfUI;
	}

	// Evaluates who is the player with highest percent and awards as round winner
	public void OnTimeUp()
	{
		if(GameMain.State != GameMain.GameState.InGame)
			return;
		
		PlayerHealth hpPlayer1 = p1.GetComponent<PlayerHealth> ();
		PlayerHealth hpPlayer2 = p2.GetComponent<PlayerHealth> ();


		if(hpPlayer1.CurrentPercent > hpPlayer2.CurrentPercent)
		{
			p1_wins++;
			LeanTween.delayedCall (0.5f, PoseWinnerP1);
			// Orb indices are zero-based, so the first win (p1_wins becomes 1) lights orb 0.
			bestOfUI.ActivateOrb (p1_wins-1 , 1);
			lastKnownWinner = "1";
		}
		else if(hpPlayer1.CurrentPercent < hpPlayer2.CurrentPercent)
		{
			p2_wins++;
			LeanTween.delayedCall (0.5f, PoseWinnerP2);
			bestOfUI.ActivateOrb (p2_wins-1 , 2);
			lastKnownWinner = "2";
		}
		else
		{
		}
	}

	public void OnPlayerDied(PlayerNetwork whichPlayer)
	{
		if(GameMain.State != GameMain.GameState.InGame)
			return;
		
		// Once either side has reached the requirement, later deaths no longer change the score.
		if(DidAnyoneWin () == true)
			return;
		
		// Any player other than p1 is treated as player 2 here, so only an exact p1 match gives
		// the round to player 2.
		if(whichPlayer == p1)
		{
			p2_wins++;
			bestOfUI.ActivateOrb (p2_wins-1, 2);
			LeanTween.delayedCall (0.5f, PoseWinnerP2);
			lastKnownWinner = "2";
		}
		else
		{
			p1_wins++;
			bestOfUI.ActivateOrb (p1_wins-1, 1);
			LeanTween.delayedCall (0.5f, PoseWinnerP1);
			lastKnownWinner = "1";
		}
	}

	public bool DidAnyoneWin()
	{
		// Uses equality, so a counter that went past the requirement would not count as a match
		// win.
		if(p1_wins == GameSession.Instance.currentWinRequirements || p2_wins == GameSession.Instance.currentWinRequirements)
			return true;
		else
			return false;
		
	}

	public bool IsTiebreakerNeeded()
	{
		PlayerHealth hpPlayer1 = p1.GetComponent<PlayerHealth> ();
		PlayerHealth hpPlayer2 = p2.GetComponent<PlayerHealth> ();


		if(hpPlayer1.CurrentPercent == hpPlayer2.CurrentPercent)
			return true;
		else
			return false;
	}
		
	public void Overtime()
	{
		StartCoroutine (OvertimeCoroutine ());
	}

	IEnumerator OvertimeCoroutine()
	{
		GameMain.Interface.OnOvertime ();

		GameMain.Timer.ForceTimerToInfinity ();


		// Everyone is made instagib and invincible with controls off for 2.5 s; afterwards
		// invincibility is removed but instagib is not, so the next hit decides the round.
		GameMain.Players.MakeEveryoneInstagib ();
		GameMain.Players.MakeEveryoneInvincible ();
		GameMain.Players.SetControlsEnabled (false);

		yield return new WaitForSeconds (2.5f);

		GameMain.Players.SetControlsEnabled (true);
		GameMain.Players.MakeEveryoneVulnerable ();

		GameMain.Interface.HideAllPanel ();
	}
	void PoseWinnerP1()
	{
		p1.GetComponent<PlayerAnimation> ().animator.SetTrigger("victorious");
		p2.GetComponent<PlayerAnimation> ().animator.SetTrigger("defeated");
	}

	void PoseWinnerP2()
	{
		p2.GetComponent<PlayerAnimation> ().animator.SetTrigger("victorious");
		p1.GetComponent<PlayerAnimation> ().animator.SetTrigger("defeated");
	}

	public string GetPlayerWinnerString()
	{
		return "PLAYER " + this.lastKnownWinner + " WINS";
	}

	public string GetMatchNumberString()
	{
		// Counts the rounds already won plus the one about to start; after a 2–1 score this gives
		// "ROUND 4".
		return "ROUND " + (p1_wins + p2_wins + 1).ToString ();
	}
}
