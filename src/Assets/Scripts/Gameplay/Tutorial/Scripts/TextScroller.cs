/*
 * Types a message into a Text at charactersPerSecond after an optional delay, using a coroutine.
 * Starting a new message stops the one in progress. The text is cleared before the delay starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextScroller : MonoBehaviour
{
    public Text textDisplay;
    public float charactersPerSecond = 60f;

    private IEnumerator scrolling;

    public void ScrollWithString(string message, float delay)
    {
        if (scrolling != null)
            StopCoroutine(scrolling);

        scrolling = Scroll(message, delay);
        StartCoroutine(scrolling);
    }

    private IEnumerator Scroll(string message, float delay)
    {
        textDisplay.text = string.Empty;

        if (delay > 0)
            yield return new WaitForSeconds(delay);

        float shown = 0;
        while (shown < message.Length)
        {
            shown += charactersPerSecond * Time.deltaTime;
            // The fractional count is truncated, and Min keeps Substring in range when the final
            // frame overshoots the message length.
            textDisplay.text = message.Substring(0, Mathf.Min(message.Length, (int)shown));
            yield return null;
        }

        scrolling = null;
    }
}
