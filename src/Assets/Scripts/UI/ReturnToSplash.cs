/*
 * Loads the initialization scene when no Profile instance exists, then removes this component in
 * both cases.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToSplash : MonoBehaviour 
{
	const string DEFAULT_SCENE = "SceneInitialization";

	private void Start()
	{
		if( Profile.Instance == null )
		{
			SceneManager.LoadScene( DEFAULT_SCENE );
		}

		Destroy( this );
	}
}
