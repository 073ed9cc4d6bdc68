using UnityEngine;

public class DeletePlayerPrefs :MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Wipes every saved preference as soon as this object starts in a scene.
		PlayerPrefs.DeleteAll();
		return;
	}
}
