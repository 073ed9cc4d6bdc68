/*
 * Flickers a CanvasGroup during a LeanTween value tween. While steady, it rolls flickerChance
 * every flickerFrequency seconds of scaled time. On success it dims alpha to flickerAlpha for 0.05
 * to 0.1 seconds, then restores full alpha. Completion resets alpha to 1.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class LeanFlicker : MonoBehaviour {
	public float flickerFrequency = 0.1f;
	[Range(0, 1)]
	public float flickerChance = 0.40f;
	[Range(0, 1)]
	public float flickerAlpha = 0.20f;
    public float animationDuration = 0.2f;

    private CanvasGroup canvasGroup;

	private bool flickering = false;
	private float flickerDuration = 0f;
	private float flickerTimer = 0f;
	private float flickerFrequencyTimer = 0f;

    private void Start() {
        // The CanvasGroup is fetched here, so Animate must not run before Start.
        canvasGroup = GetComponent<CanvasGroup>();
    }

	public void Animate()
	{
		Animate(flickerFrequency, animationDuration);
	}

    public void Animate(float frequency, float duration) {
        canvasGroup.alpha = 1f;
		// Overwrites the field, so a later parameterless Animate reuses this frequency.
		flickerFrequency = frequency;
        flickerTimer = 0f;
        flickerFrequencyTimer = 0f;

		LTDescr tween = LeanTween.value(this.gameObject, 0f, 1f, duration);
        tween.setOnUpdate((float val) => {

			if (!flickering) {
				flickerFrequencyTimer += Time.deltaTime;
				if (flickerFrequencyTimer >= flickerFrequency) {
					float rand = Random.Range(0f, 1f);
					if (rand <= flickerChance) {
						flickering = true;
						flickerDuration = Random.Range(0.05f, 0.1f);
						canvasGroup.alpha = flickerAlpha;
					}
					// The wait restarts after every roll, hit or miss: with 0.1 s and 0.4, a roll
					// comes about every 0.1 s and about four in ten dim.
					flickerFrequencyTimer = 0f;
				}
			}
			else {
				flickerTimer += Time.deltaTime;
				if (flickerTimer >= flickerDuration) {
					flickering = false;
					flickerTimer = 0f;
					flickerDuration = 0f;
					canvasGroup.alpha = 1f;
				}
			}
        });
        tween.setOnComplete(Stop);
    }

    public void Stop() {
        canvasGroup.alpha = 1f;
    }
}
