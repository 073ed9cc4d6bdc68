/*
 * Shakes this object for a set duration by moving its world position, or a UI element's anchored
 * position, a random amount within the strength on each update of a 0-to-1 LeanTween value tween.
 * The starting position is stored when a shake begins and restored on completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeanShake : MonoBehaviour {
	public Vector2 shakeStrength = Vector2.one;
	public float duration = 0.2f;

	Vector3 initialPosition;

	public void Animate()
	{
		Animate(shakeStrength.x, shakeStrength.y, duration);
	}

	public void Animate(float strengthX, float strengthY, float duration)
    {
        initialPosition = transform.position;

        LTDescr tween = LeanTween.value(this.gameObject, 0f, 1f, duration);
        tween.setOnUpdate((float val) => {
            if (Time.timeScale > 0)
            {
	            // Offsets add to the current position, so the jitter accumulates across updates
	            // rather than centering on the start.
	            float offsetX = Random.Range(-strengthX, strengthX);
	            float offsetY = Random.Range(-strengthY, strengthY);
	            Vector3 newPos = transform.position;
	            newPos.x += offsetX;
	            newPos.y += offsetY;            
	            transform.position = newPos;
            }
            else
            {
                // While time is stopped, the object is held at its starting position instead of
                // moving.
                Stop();
            }
            
        });
        tween.setOnComplete(Stop);
    }

	public void AnimateUI()
	{
		AnimateUI(shakeStrength.x, shakeStrength.y, duration);
	}

	public void AnimateUI(float strengthX, float strengthY, float duration)
	{
		RectTransform rt = this.transform as RectTransform;
		// The anchored position is stored in the Vector3 field with a z of 0, and StopUI converts
		// it back to a Vector2.
		initialPosition = rt.anchoredPosition;

		LTDescr tween = LeanTween.value(this.gameObject, 0f, 1f, duration);
		tween.setOnUpdate((float val) => {
			if (Time.timeScale > 0)
			{
				float offsetX = Random.Range(-strengthX, strengthX);
				float offsetY = Random.Range(-strengthY, strengthY);
				Vector2 newPos = rt.anchoredPosition;
				newPos.x += offsetX;
				newPos.y += offsetY;            
				rt.anchoredPosition = newPos;
			}
			else
			{
				StopUI();
			}
			
		});
		tween.setOnComplete(StopUI);
	}

    public void Stop() {
        transform.position = initialPosition;
    }

	public void StopUI() {
		RectTransform rt = this.transform as RectTransform;
		rt.anchoredPosition = initialPosition;
	}
}
