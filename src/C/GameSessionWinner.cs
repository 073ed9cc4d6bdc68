/*
 * Holds the list of winners for a session and a result message. Horde and Survival modes always
 * set RESULTS instead of naming a winner.
 */
using System.Collections.Generic;

public class GameSessionWinner
{
	public List<int> winners;
	public string winMessage;

	public GameSessionWinner() 
	{
		winners = new List<int>();
	}

	/// <summary>
	/// Team numbers 1 to 4 give TEAM A to D WINS; in other modes any other number leaves winMessage
	/// unchanged. Neither method adds to winners.
	/// </summary>
	public void SetWinnerTeam(int teamNumber)
	{
		if (GameSession.Instance.gameMode==GameMode.Horde)
		{
			winMessage = "RESULTS";
		}
		else if (GameSession.Instance.gameMode==GameMode.Survival)
		{
			winMessage = "RESULTS";
		}
		else if (teamNumber==1)
		{
			winMessage = "TEAM A WINS!";
		}
		else if (teamNumber==2)
		{
			winMessage = "TEAM B WINS!";
		}
		else if (teamNumber==3)
		{
			winMessage = "TEAM C WINS!";
		}
		else if (teamNumber==4)
		{
			winMessage = "TEAM D WINS!";
		}
	}

	public void SetWinnerPlayer(int playerNumber)
	{
		if (GameSession.Instance.gameMode==GameMode.Horde)
		{
			winMessage = "RESULTS";
		}
		else if (GameSession.Instance.gameMode==GameMode.Survival)
		{
			winMessage = "RESULTS";
		}
		else
		{
			winMessage = "PLAYER "+playerNumber+" WINS!";
		}
	}
}
