/*
 * Shows the horde-mode wave, progress, kill and score readouts, and places their holder at one of
 * two preset anchors by human player count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameHordeStatusTracker : MonoBehaviour {
	public GameObject uiHolder;
	public RectTransform twoPlayerPosition;
	public RectTransform threePlayerPosition;
	public Text progressCounter;
	public Text killCounter;
	public Text waveCounter;
	public Text scoreCounter;

	public void ToggleHordeStatusTracker(bool val, int players) {
		Debug.Log ("Human Players: " + players);

		// Zero, one or two players use the two-player anchor; the anchor's world position is
		// copied before the holder is shown or hidden.
		if (players < 3) {
			uiHolder.transform.position = twoPlayerPosition.position;
		} else {
			uiHolder.transform.position = threePlayerPosition.position;
		}

		uiHolder.SetActive (val);
	}

	public void UpdateWaveCounter(int currentWave) {
		waveCounter.text = currentWave.ToString();
	}

	public void UpdateWaveProgressCounter(int killsThisWave, int neededKills) {
		progressCounter.text = "Remaining: ";
		progressCounter.text += killsThisWave.ToString();
		progressCounter.text += "/";
		// For 3 and 10 this reads "Remaining: 3/10".
		progressCounter.text += neededKills.ToString();
	}

	public void UpdateScoreCounter(float newScore) {
		// The cast truncates toward zero, so 12.9 shows as 12.
		scoreCounter.text = ((int)newScore).ToString();
	}

	public void UpdateKillCounter(int totalKills) {
		killCounter.text = totalKills.ToString();
	}
}
