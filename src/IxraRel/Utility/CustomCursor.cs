/*
 * Replaces the hardware cursor with the configured texture, hotspot and mode when the component
 * starts.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour
{
	public Texture2D cursorTexture;
	public Vector2 cursorHotspot;
	public CursorMode cursorMode;

	void Start()
	{
		Cursor.SetCursor(cursorTexture, cursorHotspot, cursorMode);
	}
}
