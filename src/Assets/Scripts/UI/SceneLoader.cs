/*
 * Wraps Preloader.Instance.LoadScene in a component method taking a scene name.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public void LoadScene( string sceneName )
	{
		Preloader.Instance.LoadScene( sceneName );
	}
}
