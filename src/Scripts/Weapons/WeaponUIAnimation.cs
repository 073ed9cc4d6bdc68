/*
 * Plays flash and shake feedback on a weapon's UI. Trigger and TriggerAlt flash in the default
 * colour, while TriggerError uses the error colour and restarts the shake. Each flash cancels any
 * running tweens on the image and canvas before starting a new sequence, which ends by hiding the
 * image. Flash timings are derived from the shake duration.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class WeaponUIAnimation : MonoBehaviour
{
    public Image imageFlash;
    public CanvasGroup canvasFlash;

    [Header ("Shake")]
    public LeanShake animShake;

    [Header ("Color")]
    public Color colorDefault = new Color (1, 1, 1, 0.5f);
    public Color colorError = new Color (1, 0, 0, 0.5f);

    private Vector2 originalPosition = Vector2.zero;

    private void Start ()
    {
        StartCoroutine (LateStart ());
    }

    /// <summary>
    /// Reads the position only after the end of the first frame, once layout has been applied;
    /// every flash and Reset restore the image to this position.
    /// </summary>
    private IEnumerator LateStart ()
    {
        yield return new WaitForEndOfFrame ();

        originalPosition = imageFlash.rectTransform.anchoredPosition;
    }

    public void Trigger ()
    {
        imageFlash.color = colorDefault;
        AnimateFlash ();
    }

    public void TriggerAlt ()
    {
        imageFlash.color = colorDefault;
        AnimateFlashAlt ();
    }

    public void TriggerError ()
    {
        imageFlash.color = colorError;
        AnimateFlash ();
        animShake.StopUI ();
        animShake.AnimateUI ();
    }

    /// <summary>
    /// The image grows vertically from zero to full scale, then the canvas fades out. With a shake
    /// duration of 0.4, each step takes 0.2 seconds before Reset hides the image.
    /// </summary>
    private void AnimateFlash ()
    {
        imageFlash.gameObject.SetActive (true);
        imageFlash.rectTransform.anchoredPosition = originalPosition;
        imageFlash.rectTransform.localScale = new Vector3 (1, 0, 1);
        canvasFlash.alpha = 1;

        LeanTween.cancel (imageFlash.gameObject);
        LeanTween.cancel (canvasFlash.gameObject);

        LeanSequence seq = new LeanSequence ();
        seq.PushBack (LeanTween.scale (imageFlash.rectTransform, Vector3.one, animShake.duration * 0.5f));
        seq.PushBack (LeanTween.alphaCanvas (canvasFlash, 0, animShake.duration * 0.5f));
        seq.PushBack (Reset);
        seq.Run ();
    }

    /// <summary>
    /// Starts at full scale and only fades, taking the whole shake duration.
    /// </summary>
    private void AnimateFlashAlt ()
    {
        imageFlash.gameObject.SetActive (true);
        imageFlash.rectTransform.anchoredPosition = originalPosition;
        imageFlash.rectTransform.localScale = Vector3.one;
        canvasFlash.alpha = 1;

        LeanTween.cancel (imageFlash.gameObject);
        LeanTween.cancel (canvasFlash.gameObject);

        LeanSequence seq = new LeanSequence ();
        seq.PushBack (LeanTween.alphaCanvas (canvasFlash, 0, animShake.duration));
        seq.PushBack (Reset);
        seq.Run ();
    }

    private void Reset ()
    {
        imageFlash.rectTransform.anchoredPosition = originalPosition;
        imageFlash.gameObject.SetActive (false);
    }

}
