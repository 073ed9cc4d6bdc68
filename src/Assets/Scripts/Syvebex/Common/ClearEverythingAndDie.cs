/*
 * Button handler that erases all saved PlayerPrefs and then quits the application.
 */
using UnityEngine;

public class ClearEverythingAndDie : MonoBehaviour
{

	public void OnButtonPress()
	{
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
}
