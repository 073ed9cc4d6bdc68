/*
 * Tells a quick tap of the "Boost" action apart from a held boost using Rewired input events for
 * one player, and only logs the result. A press fires OnQuickboost at once, and holding for 0.1 s
 * also fires OnBoostStart, which sets boosting. So the press after a held boost logs "Boost End"
 * instead of "Quickboost".
 */
using UnityEngine;
using Rewired;

public class CameraTest : MonoBehaviour {
	public int playerId = 1;

	private Player player;
	private bool boosting = false;

	void Awake()
	{
		// The player lookup has to come first, because both delegates below are registered on this
		// player.
		player = ReInput.players.GetPlayer( playerId );

		player.AddInputEventDelegate( OnQuickboost, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Boost" );
		float boostPressTime = .1f;
		player.AddInputEventDelegate( OnBoostStart, UpdateLoopType.Update, InputActionEventType.ButtonPressedForTime, "Boost", boostPressTime ); 
	}

	void OnQuickboost( InputActionEventData data )
	{
		if( boosting )
		{
			Debug.Log("Boost End");
			boosting = false;
		}
		else
		{
			Debug.Log("Quickboost");
		}
	}

	void OnBoostStart( InputActionEventData data )
	{
		Debug.Log("Boost Start");

		boosting = true;
	}
}
