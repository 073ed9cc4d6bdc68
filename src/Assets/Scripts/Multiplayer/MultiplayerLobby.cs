/*
 * Holds a player slot prefab and the two team parent transforms; Start has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerLobby : MonoBehaviour 
{
	public GameObject playerSlotPrefab;

	public Transform teamOneRoot;
	public Transform teamTwoRoot;

	void Start () 
	{
	}
}
