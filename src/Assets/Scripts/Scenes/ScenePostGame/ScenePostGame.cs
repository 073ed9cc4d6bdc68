using UnityEngine;
using UnityEngine.UI;

public class ScenePostGame : MonoBehaviour
{
	[Header("Results")]
	public Text textResult;
	public Text textScore;

	void Start()
	{
		GameSession session = GameSession.Instance;

		CursorControl.Activate();

		textResult.text = session.endGame.winMessage;

		if(session.gameMode == GameMode.Horde)
		{
			textScore.text = string.Format(L.LString("postgame_HordeScore").value, session.hordeScore);
		}
		else if(session.gameMode == GameMode.Survival)
		{
			textScore.text = string.Format(L.LString("postgame_SurvivalScore").value, session.survivalScore, session.survivalKills, session.survivalKilledBy);
		}
		else
		{
			textScore.text = string.Empty;
		}

		Debug.Log("Results: " + textResult.text + " " + textScore.text);
	}

	public void Rematch()
	{
		GameSession.Instance.ResetWinner();
		GameSession.Instance.SetSessionStarted();
		Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
	}

	// Arcade: a won match goes on to the next opponent, a lost one is fought again.
	public void Continue()
	{
		if(GameSession.Instance.gameType == GameType.Arcade && GameArcadeSession.Instance.isWinner)
		{
			GameArcadeSession.Instance.NextMatch();
			Preloader.Instance.LoadScene("ScenePreGame");
		}
		else
		{
			Rematch();
		}
	}

	public void Leave()
	{
		GameType gameType = GameSession.Instance.gameType;

		if(gameType == GameType.Arcade)
		{
			Preloader.Instance.LoadScene("SceneArcade");
		}
		else if(gameType == GameType.TestRun)
		{
			Preloader.Instance.LoadScene("SceneGarage");
		}
		else if(gameType == GameType.Tutorial || gameType == GameType.Attract)
		{
			Preloader.Instance.LoadScene("SceneTitle");
		}
		else
		{
			Preloader.Instance.LoadScene("SceneCustomGame");
		}
	}
}
