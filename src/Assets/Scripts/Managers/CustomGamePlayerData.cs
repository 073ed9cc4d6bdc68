/*
 * Plain per-slot record of a custom game player's control, team, mech and ready state.
 */
using UnityEngine;
using Rewired;

public class CustomGamePlayerData
{
	public int playerId;
	public int controlId;
	public int teamId;
	public int computerLevel;
	public bool isHuman;
	public bool isReady;
	public bool isJoined;
	public string controlLayout = "Keyboard";
	public MechProfile mechProfile;
	public Player rewiredPlayer;
	
	public void SetRewiredPlayer(Player player)
	{
		//Keyboard
		if(player == null)
		{
			// A null player stands for keyboard control, marked by controlId -1.
			controlId = -1;
			rewiredPlayer = null;
		}
		else
		{
			controlId = player.id;
			rewiredPlayer = player;
		}
	}
	
	/// <summary>
	/// Leaves playerId, controlId and controlLayout untouched.
	/// </summary>
	public void Reset()
	{
		teamId = 0;
		computerLevel = 0;
		isHuman = false;
		isReady = false;
		isJoined = false;
		mechProfile = null;
		rewiredPlayer = null;
	}
}
