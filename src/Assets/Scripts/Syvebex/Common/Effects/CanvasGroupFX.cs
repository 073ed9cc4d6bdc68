/*
 * Runs looping or one-shot LeanTween effects on a canvas group or on a set of UI images. StartFX
 * picks a loop by fadeMode. In Alpha mode the group's alpha ping-pongs between 1 and 0. In Color
 * mode every image ping-pongs between startCol and endCol. Each half of a loop takes timeInterval
 * seconds and schedules the other half when it finishes. StopFX cancels the tweens LeanTween
 * tracks for this GameObject, including the color loop's delayed calls.
 */
using UnityEngine;

public class CanvasGroupFX : MonoBehaviour
{

	[SerializeField] private CanvasGroup cg;
	[SerializeField] private RectTransform[] images;
	[SerializeField] private float timeInterval;

	[SerializeField] private Color startCol;
	[SerializeField] private Color endCol;

	public FadeMode fadeMode;

	public enum FadeMode
	{
		Color,
		Alpha
	}
		
	public void StartFX ()
	{
		switch (fadeMode)
		{
		case FadeMode.Alpha:
			FadeCGIn ();
			break;
		case FadeMode.Color:
			LerpColors_Start ();
			break;
		}
	}

	public void StopFX ()
	{
		LeanTween.cancel (gameObject);
	}

	void FadeCGIn ()
	{
		LeanTween.alphaCanvas (cg, 1f, timeInterval).setOnComplete (FadeCGOut);
	}

	void FadeCGOut ()
	{
		LeanTween.alphaCanvas (cg, 0f, timeInterval).setOnComplete (FadeCGIn);
	}

	void LerpColors_End ()
	{
		for (int i = 0; i < images.Length; i++)
		{
			LeanTween.color (images [i], endCol, timeInterval);
		}
		LeanTween.delayedCall (gameObject, timeInterval, LerpColors_Start);
	}

	void LerpColors_Start ()
	{
		for (int i = 0; i < images.Length; i++)
		{
			LeanTween.color (images [i], startCol, timeInterval);
		}
		LeanTween.delayedCall (gameObject, timeInterval, LerpColors_End);
	}

	public void FadeCGIn_Once ()
	{
		// The one-shot fades first activate the object so the fade is visible if it was hidden.
		if (!gameObject.activeSelf) gameObject.SetActive (true);
		LeanTween.alphaCanvas (cg, 1f, timeInterval);
	}

	public void FadeCGOut_Once ()
	{
		if (!gameObject.activeSelf) gameObject.SetActive (true);
		LeanTween.alphaCanvas (cg, 0f, timeInterval);
	}

}
