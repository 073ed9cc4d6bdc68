/*
 * Shows and frees the cursor on activation; otherwise hides and locks it.
 */
using UnityEngine;

public static class CursorControl
{
	public static bool IsActivated { get; private set; }

	public static void Activate( bool activate = true )
	{
		IsActivated = activate;
		Cursor.visible = activate;
		Cursor.lockState = activate ? CursorLockMode.None : CursorLockMode.Locked;
	}
}
