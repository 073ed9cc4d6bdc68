using UnityEngine;

/// <summary>
/// Sets a camera's viewport from a UI RectTransform so the camera renders only inside that rect.
/// </summary>
public static class CameraExtension
{
	//Sets camera viewport based on a RectTransform
	public static void SetViewportRect (this Camera cam, RectTransform previewRect)
	{
		cam.rect = GetRectTransformViewportRect (previewRect);
	}
	static Rect GetRectTransformViewportRect (RectTransform rectTransform)
	{
		// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right; below, 0 is the
		// origin, 2 gives width and 1 gives height.
		Vector3[] v = new Vector3[4];
		rectTransform.GetWorldCorners (v);
		// Needs a Canvas above the rect; in Overlay mode the world corners are already screen
		// pixels.
		Canvas rootCanvas = rectTransform.GetComponentInParent<Canvas> ();
		// If we're in Screen Space - Camera mode, then we need to use the corners that are relative to the screen.
		if (rootCanvas.renderMode == RenderMode.ScreenSpaceCamera)
		{
			Camera uiCamera = rootCanvas.worldCamera;
			for (var i = 0; i < v.Length; i++)
			{
				v[i] = uiCamera.WorldToScreenPoint(v[i]);
			}
		}
		// Normalises to 0..1 viewport units: a 960 px wide rect at x = 480 on a 1920 px screen
		// gives x = 0.25, w = 0.5.
		float x = v[0].x / Screen.width;
		float y = v[0].y / Screen.height;
		float w = (v[2].x - v[0].x) / Screen.width;
		float h = (v[1].y - v[0].y) / Screen.height;
		Debug.Log (v [1].y);
		Debug.Log (v [0].y);
		Debug.Log (Screen.height);
		Debug.Log (v [1].y - v [0].y);
		Debug.Log (h);
		return new Rect (x, y, w, h);
	}
}
