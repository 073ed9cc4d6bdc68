/*
 * Holds the four text labels of one row in the room list.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomListItem : MonoBehaviour 
{
	public Text textGameName;
	public Text textGameMode;
	public Text textMapName;
	public Text textPlayerCount;
}
