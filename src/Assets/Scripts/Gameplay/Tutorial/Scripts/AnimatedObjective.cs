/*
 * Slides a UI element in from an offset while fading it in. Initalize must run first. It cancels
 * any running tween and caches the resting position only once, so a repeat call can't capture an
 * offset position. It then hides the group and moves it to the offset. PlayEnterAnimation tweens
 * it back to rest over duration.
 */
using UnityEngine;

public class AnimatedObjective : MonoBehaviour
{
    public Vector3 enterOffset = new Vector3(-60, 0, 0);
    public float duration = 0.25f;

    private CanvasGroup canvasGroup;
    private Vector3 restPosition;
    private bool hasRestPosition;

    public void Initalize()
    {
        LeanTween.cancel(gameObject);

        if (!hasRestPosition)
        {
            restPosition = transform.localPosition;
            hasRestPosition = true;
        }

        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        transform.localPosition = restPosition + enterOffset;
    }

    public void PlayEnterAnimation()
    {
        Vector3 start = transform.localPosition;
        LeanTween.value(gameObject, 0f, 1f, duration).setOnUpdate((float t) =>
        {
            transform.localPosition = Vector3.Lerp(start, restPosition, t);
            canvasGroup.alpha = t;
        });
    }
}
