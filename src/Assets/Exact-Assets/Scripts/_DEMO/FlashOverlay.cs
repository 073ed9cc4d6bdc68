/*
 * Plays a timed flash on an Image. After waitDuration it fades from startCol to flashCol, then
 * from flashCol to endCol, raising onStartFlash before the first fade and onFinishFlash after the
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlashOverlay : MonoBehaviour
{
    public System.Action onFinishFlash;
    public System.Action onStartFlash;

    [SerializeField] Image flashImage;
    [SerializeField] float waitDuration;
    [SerializeField] float flashDuration;
    [SerializeField] float fadeoutDuration;
    [SerializeField] Color startCol;
    [SerializeField] Color flashCol;
    [SerializeField] Color endCol;

    public void PlayFlash()
    {
        // Each call starts its own coroutine, so overlapping calls both write flashImage.color.
        StartCoroutine(FlashCoroutine());
    }

    IEnumerator FlashCoroutine()
    {
        yield return new WaitForSeconds(waitDuration);
        if(onStartFlash != null)
        {
            onStartFlash();
        }

        float lerpStep = 0f;
        float lerpTime = 0f;
        while(lerpStep < 1f)
        {
            lerpTime += Time.deltaTime;
            // lerpStep is elapsed time over the duration. With flashDuration 0.5, 0.25 seconds
            // gives 0.5, a color halfway between. Color.Lerp clamps its factor, so the step that
            // passes 1 sets exactly flashCol.
            lerpStep = lerpTime / flashDuration;
            flashImage.color = Color.Lerp(startCol, flashCol, lerpStep);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        lerpStep = 0f;
        lerpTime = 0f;
        while (lerpStep< 1f)
        {
            lerpTime += Time.deltaTime;
            lerpStep = lerpTime / fadeoutDuration;
            flashImage.color = Color.Lerp(flashCol, endCol, lerpStep);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        if (onFinishFlash != null)
        {
            onFinishFlash();
        }
    }
}
