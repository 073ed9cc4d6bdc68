/*
 * Counts a match's time limit down and ends the match when it runs out. Initialize reads the limit
 * and timed flag from GameSession; StartCountdown or RestartCountdown begins ticking after
 * initialDelay, and Update then lowers the time every frame and refreshes the text until isTimeUp
 * triggers FinishGame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
	
public class GameTimer : MonoBehaviour {

    [Header("Timer Values")]
    public float initialDelay;

    [Header("User Interface")]
    public Text     timeText;
    public Image    timeInfSprite;

    public GameObject timeUpPanel;
    public GameObject countdownPanel;

    [HideInInspector]
    public bool isTimed;
    public bool isTimeUp
    {
        get {
            // Time is up once less than 1 second remains, e.g. at 0.98 the text already shows 00
            // and FinishGame runs on the next tick; untimed matches never time out.
            return (isTimed && currentTime < 1);
        }
    }

    private bool isPlaying;

    private float maxTime;
    private float currentTime;

    public float redThreshold = 10;

    public void Initialize() {
        maxTime  = GameSession.Instance.timeLimit;
        isTimed  = GameSession.Instance.isTimed;

        currentTime = maxTime;
        // The first text is the unpadded floor, e.g. 90 or 5, while ticking later uses a two-digit
        // format such as 05.
        timeText.text = Mathf.Floor(maxTime).ToString();
        timeText.color = Color.cyan;

        if (!isTimed) {
            timeInfSprite.gameObject.SetActive (true);
            timeText.gameObject.SetActive (false);
        }
        else {
            timeInfSprite.gameObject.SetActive (false);
            timeText.gameObject.SetActive (true); 
        }
    }

    public void ForceTimerToInfinity() {
        isTimed = false;
        timeInfSprite.gameObject.SetActive(true);
        timeText.gameObject.SetActive(false);
    }

    public void Stop() {
        isPlaying = false;
        GameSession.Instance.matchEndTime = Time.time;
    }

    public void RestartCountdown() {
        // Same start as StartCountdown but without calling GameMain.StartGame.
        LeanTween.delayedCall (initialDelay, delegate() {
            isPlaying = true;
            GameSession.Instance.matchStartTime = Time.time;
        });
    }

    public void StartCountdown() {
        LeanTween.delayedCall (initialDelay, delegate() {
            GameMain.Instance.StartGame();
            isPlaying = true;
            GameSession.Instance.matchStartTime = Time.time;
        });
    }

    // Local
    private void Update() {
        if (isPlaying && isTimed) {
            TickMultiplayerLocal();
        }
    }

    private void TickMultiplayerLocal() {
        if (isTimeUp) {
            FinishGame();
        }
        else {
            currentTime -= Time.deltaTime;

            timeText.text = String.Format("{0:00}", Mathf.Floor(currentTime));
            // Once the time is at or below redThreshold the text stays red; only Initialize sets
            // it back to cyan.
            if (currentTime <= redThreshold) {
                timeText.color = Color.red;
            }
        }
    }

    private void FinishGame() {
        // Finish duel and wait for the killphase
        if (GameSession.Instance.gameMode == GameMode.Duel) {
            // Clearing isPlaying stops Update from calling FinishGame again on later frames.
            isPlaying = false;
            GameSession.Instance.matchEndTime = Time.time;
            GameMain.Logic.OnTimeUp();
        }
        // End game normally
        else {
            isPlaying = false;
            GameMain.Interface.StartTimeUp();
            GameMain.Logic.FinishGame();
            GameMain.Instance.FinishGameTimeUp();
            GameSession.Instance.matchEndTime = Time.time;
        }
    }
}
