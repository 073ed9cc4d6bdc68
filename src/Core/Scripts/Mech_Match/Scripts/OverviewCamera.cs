/*
 * Plays a one-shot intro animation, then fades an overlay in and back out before reporting
 * completion through onOverviewFinished. Animate starts the clip and the skip message. Either
 * SkipOverview or OnAnimationFinish begins the fade. OnFadeIn hides this camera object and starts
 * the fade-out, and OnFadeOut hides the overlay and fires the callback. Instance holds whichever
 * instance ran Awake last.
 */
using UnityEngine;

public class OverviewCamera : MonoBehaviour
{

	public static OverviewCamera Instance;

	[Header("Fadeout")]
	public CanvasGroup overlay;

	public float fadeInDuration;

	[Header("Animation")]
	public Animator animator;

	public AnimationClip animationClip;

	[Header("Misc")]
	public CanvasGroupFX skipMessage;

	[HideInInspector]
	public bool isPlayingIntro;

	public System.Action onOverviewFinished;

	void Awake()
	{
		OverviewCamera.Instance = this;
	}

	public void Animate()
	{
		animator.Play(animationClip.name);
		isPlayingIntro = true;
		skipMessage.StartFX();

		// The clip has already been started, so skipping here stops it at once and goes straight
		// to the fade.
		if (Settings.SkipIntros || GameSession.Instance.autoSkip)
		{
			SkipOverview();
		}
	}

	public void SkipOverview()
	{
		animator.Stop();
		LeanTween.cancel(gameObject);
		skipMessage.StopFX();
		OnAnimationFinish();
	}

	public void OnAnimationFinish()
	{
		overlay.alpha = 0;
		overlay.gameObject.SetActive(true);
		LeanTween.alphaCanvas(overlay, 1, fadeInDuration).setOnComplete(OnFadeIn);
		isPlayingIntro = false;
		skipMessage.StopFX();
	}

	void OnFadeIn()
	{
		skipMessage.gameObject.SetActive(false);
		// This object is turned off while the overlay is fully opaque, which hides the switch.
		gameObject.SetActive(false);
		LeanTween.alphaCanvas(overlay, 0, fadeInDuration).setOnComplete(OnFadeOut);
	}

	void OnFadeOut()
	{
		overlay.gameObject.SetActive(false);
		if(onOverviewFinished != null){
			onOverviewFinished();
		}
	}
}
