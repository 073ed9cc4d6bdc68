/*
 * Drives three banner objects for incoming mooks, an incoming boss and a cleared wave, each filled
 * with its configured message when flashed. Flashing one does not hide the others, so several can
 * be visible at once until RemoveFlash hides all three.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This takes care of incoming mook/boss messages and those small
/// text flashes. These are not UI meters.
/// </summary>
public class UIGameHordeWaveOverlay : MonoBehaviour {

	[Header("Incoming Message")]
	public string mookWaveMessage;
	public string bossWaveMessage;
	public string waveClearedMessage;

	[Header("UI Elements")]
	public GameObject waveClearMesage;
	public GameObject bossIncomingMessage;
	public GameObject incomingMessage;
	public Text incomingText;
	public Text bossIncomingText;
	public Text waveClearText;

	private float timeOut;
	private float timeOutTimer;
	private bool runTimer;

	public void FlashIncomingMooks() {
		// The text is rewritten on every flash, so a message string changed at runtime appears on
		// the next call.
		incomingText.text = mookWaveMessage;
		incomingMessage.SetActive (true);
	}

	public void FlashIncomingBoss() {
		bossIncomingText.text = bossWaveMessage;
		bossIncomingMessage.SetActive (true);
	}

	public void FlashWaveClear() {
		waveClearText.text = waveClearedMessage;
		waveClearMesage.SetActive (true);
	}

	public void RemoveFlash() {
		waveClearMesage.SetActive (false);
		incomingMessage.SetActive (false);
		bossIncomingMessage.SetActive (false);
	}
}
