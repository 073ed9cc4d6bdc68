/*
 * Lights one of four edge panels for one second each time the split-screen player's poise changes,
 * picking the side from the hit direction relative to that player. Initialize subscribes only in
 * split-screen mode, so in other modes no panel is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameHitPanel : MonoBehaviour {

	public GameObject panelLeft;
	public GameObject panelRight;
	public GameObject panelUp;
	public GameObject panelDown;
	public Canvas rootCanvas;

	private PlayerPoise playerPoise;
	private GameObject targetGameObject;

	public void Initialize(int playerNumber) {
		GameObject target = null;

		if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen) {
			target = GameMain.Players.GetPlayer (playerNumber).gameObject;
		}

		if (target != null) {
			targetGameObject = target;
			playerPoise = target.GetComponent<PlayerPoise> ();
			playerPoise.OnValueChangedWithDirection += OnPoiseChanged;
		}
	}

	private void OnPoiseChanged(float value, Vector3 direction) {
		EnableHitPanel(direction);
	}

	private void EnableHitPanel(Vector3 direction) {
		if (!rootCanvas.isActiveAndEnabled)
			return;
		
		Vector3 localDirection = targetGameObject.transform.InverseTransformDirection (direction);
		// Atan2 of local z over x gives the angle from the player's right, wrapped into 0 to 360:
		// a local direction of (0, 0, 1) gives 90 and lights the up panel, (-1, 0, 0) gives 180
		// and lights the left one. At exactly 45, 135, 225 or 315 the earlier branch wins.
		float angle = Mathf.Repeat (Mathf.Atan2 (localDirection.z, localDirection.x) * Mathf.Rad2Deg, 360.000f);

		// If we get a value between 315 and 360, and from 0 to 45, display right.
		if ((angle >= 315.000f && angle <= 360.000f) || (angle >= 0.000f && angle <= 45.000f)) { // Right
			StartCoroutine (FadePanel (panelRight, 1.0f));
		} else if (angle >= 45.000f && angle <= 135.000f) { // Top
			StartCoroutine (FadePanel (panelUp, 1.0f));
		} else if (angle >= 135.000f && angle <= 225.000f) { // Left
			StartCoroutine (FadePanel (panelLeft, 1.0f));
		} else if (angle >= 225.000f && angle <= 315.000f) { // Bottom
			StartCoroutine (FadePanel (panelDown, 1.0f));
		}
	}

	private IEnumerator FadePanel(GameObject panel, float duration) {
		panel.SetActive (true);

		yield return new WaitForSeconds (duration);

		panel.SetActive (false);
	}
}
