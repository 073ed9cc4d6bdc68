/*
 * Shows the cursor, then loads the title scene after duration seconds.
 */
using UnityEngine;

public class SceneEndGame : MonoBehaviour
{
	public float duration = 8f;

	void Start()
	{
		CursorControl.Activate();
		Invoke("Continue", duration);
	}

	public void Continue()
	{
		Preloader.Instance.LoadScene("SceneTitle");
	}
}
