/*
 * Exposes parameterless methods that play the announcer's ready and go callouts.
 */
using UnityEngine;

public class ReadyGoEvents : MonoBehaviour
{
	public void PlayReadyVO()
	{
		GameMain.Announcer.CalloutReady();
	}

	public void PlayGoVO()
	{
		GameMain.Announcer.CalloutGo();
	}
}
