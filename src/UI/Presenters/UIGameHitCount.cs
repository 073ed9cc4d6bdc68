/*
 * Shows a running hit and damage tally that pops in with a scale tween on each hit and slides away
 * once no hit has come for hitBufferDuration seconds. ShowDamage adds to the totals and restarts
 * the idle timer, Update advances that timer while the panel is shown and not exiting, and the
 * exit slide's completion clears the totals and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameHitCount : MonoBehaviour {

	public string stringHit = "HIT";
	public string stringHitPlural = "HITS";

	public RectTransform panelRoot;
	public Text textHit;
	public Text textDmg;

	/// <summary>
	/// How long the panel stays after the last hit before it exits.
	/// </summary>
	public float hitBufferDuration = 1.0f;

	private int totalHits;
	private float totalDamage;

	private float timer;
	private string stringHitFormat;
	private string stringDmgFormat;

	private float originalScale = 1.0f;
	private float enlargedScale = 2.0f;
	private Vector3 originalPosition;

	private bool exiting;

	void Start() {
		panelRoot.gameObject.SetActive (false);
		// The texts' starting contents serve as format strings: the hit text receives the count
		// and the word as arguments 0 and 1, the damage text the damage as argument 0.
		stringHitFormat = textHit.text;
		stringDmgFormat = textDmg.text;

		originalPosition = (Vector3)panelRoot.anchoredPosition;
		originalScale = transform.localScale.x;
		enlargedScale = originalScale * 1.5f;
	}

	/// <summary>
	/// Shows the damage on the HUD (current sum of DMG / HITS)
	/// </summary>
	public void ShowDamage(float damage, int hitCount = 1) {
		totalDamage += damage;
		totalHits += hitCount;
		timer = 0;

		UpdateText ();
		Animate ();
	}

	private void Reset() {
		timer = 0.0f;
		totalHits = 0;
		totalDamage = 0.0f;
	}

	private void UpdateText() {
		// One hit uses stringHit, two or more use stringHitPlural; damage is rounded up, so a 12.2
		// total shows as 13.
		textHit.text = string.Format (stringHitFormat, totalHits, totalHits > 1 ? stringHitPlural : stringHit);
		textDmg.text = string.Format (stringDmgFormat, Mathf.CeilToInt(totalDamage));
		Animate ();
	}

	private void Animate() {
		exiting = false;

		panelRoot.gameObject.SetActive (true);
		panelRoot.anchoredPosition = originalPosition;
		// Cancelling stops a running exit slide, so a hit during the exit puts the panel back in
		// place and clears the exiting flag, letting the timer run again.
		LeanTween.cancel (panelRoot);
		panelRoot.localScale = Vector3.one * enlargedScale;
		LeanTween.scale (panelRoot, Vector3.one * originalScale, 0.1f);
	}

	/// <summary>
	/// UI Animation to slide hit panel off to the side.
	/// </summary>
	private void AnimateExit() {
		exiting = true;

		LeanTween.cancel (panelRoot);
		panelRoot.anchoredPosition = originalPosition;
		panelRoot.localScale = Vector3.one * originalScale;

		Vector3 targetHide = originalPosition;
		// The hidden spot sets x to the panel's width; the slide waits one second, then lasts 0.1
		// seconds.
		targetHide.x = panelRoot.sizeDelta.x;

		// Swipe off
		LeanTween.move (panelRoot, targetHide, 0.1f).setDelay(1.0f).setOnComplete (() => {
			Reset();
			panelRoot.gameObject.SetActive (false);
		});
	}

	private void Update() {
		if (panelRoot.gameObject.activeSelf) {
			if (!exiting) {
				timer += Time.deltaTime;

				if (timer >= hitBufferDuration) {
					// Totals clear as the exit starts, so a hit during the slide begins a fresh
					// tally from zero.
					Reset();
					AnimateExit();
				}
			}
		}
	}
}
