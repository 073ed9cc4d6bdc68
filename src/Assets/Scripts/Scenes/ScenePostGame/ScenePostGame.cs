/*
 * Fills the results screen from GameSession and sends the player onward. Start shows the win
 * message. For Horde and Survival it adds a score line formatted from a localized template; other
 * modes leave it blank. Rematch clears the winner, marks the session started and reloads the same
 * map. Leave returns to the menu scene that matches the game type, and any type not listed goes to
 * the custom game scene.
 */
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
			// This template takes three values in order: score, kills and killed-by.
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

	// Arcade: the ladder goes on (a lost match is fought again); other games replay the map.
	public void Continue()
	{
		if(GameSession.Instance.gameType == GameType.Arcade)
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
