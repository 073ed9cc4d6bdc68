/*
 * Drives the online menu's popups. It shows the connecting popup while a connect, create or quick
 * match is in progress. The event methods named after connection, lobby, room and join results
 * hide that popup and show a success or failure state. Nothing in this class calls those event
 * methods; they only switch popups or log. The create and find popups are shown one at a time:
 * opening either one hides the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerRoomList : MonoBehaviour 
{
	[Header("Server Settings")]
	public string ipAddress;
	public string appId;
	public int port;
	public string gameVersion;

	[Header("Room List")]
	public Transform roomList;
	public GameObject roomListItemPrefab;
	public GameObject roomListEmptyItemPrefab;

	[Header("Popups")]
	public GameObject popupCreateLobby;
	public GameObject popupFindLobby;
	public GameObject popupConnecting;
	public GameObject popupFailedToConnect;
	public GameObject popupFailedQuickMatch;

	List<GameObject> roomListItems;

	private void Start()
	{
		// The list is created before Connect so that it exists before any room list update can
		// arrive.
		roomListItems = new List<GameObject>();
		Connect();
	}

	void Connect()
	{
		popupConnecting.SetActive(true);
	}

	void PopulateList()
	{
	}

	public void CreateRoom( string name, string mode, string map, int maxPlayers )
	{
		// The name, mode, map and player count are not used here; the method only swaps the create
		// popup for the connecting popup.
		popupCreateLobby.SetActive(false);
		popupConnecting.SetActive(true);
	}

	#region CONNECTION EVENTS
	 
	void OnJoinedLobby()
	{
		popupConnecting.SetActive(false);
	}

	/// <summary>
	/// Swaps the connecting popup for the failure popup, which offers RetryConnect.
	/// </summary>
	void OnFailedToConnectToPhoton()
	{
		popupConnecting.SetActive(false);
		popupFailedToConnect.SetActive(true);
	}

	#endregion

	#region BUTTON EVENTS

	public void OpenPopupCreateLobby()
	{
		popupCreateLobby.SetActive(true);
		popupFindLobby.SetActive(false);
	}

	public void ClosePopupCreateLobby()
	{
		popupCreateLobby.SetActive(false);
	}

	public void OpenPopupFindLobby()
	{
		popupFindLobby.SetActive(true);
		popupCreateLobby.SetActive(false);
	}

	public void ClosePopupFindLobby()
	{
		popupFindLobby.SetActive(false);
	}

	/// <summary>
	/// Hides the failure popup before connecting again, so only the connecting popup shows during
	/// the retry.
	/// </summary>
	public void RetryConnect()
	{
		popupFailedToConnect.SetActive(false);
		Connect();
	}

	public void QuickMatch()
	{
		popupConnecting.SetActive(true);
	}

	#endregion

	#region PHOTON NETWORK SERVER

	/// <summary>
	/// Forwards to PopulateList, whose body is empty.
	/// </summary>
	void OnReceivedRoomListUpdate()
	{
		PopulateList();
	}

	/// <summary>
	/// The code and message are ignored; any failed random join shows the same quick match failure
	/// popup.
	/// </summary>
	void OnPhotonRandomJoinFailed( object[] codeAndMsg )
	{
		popupConnecting.SetActive( false );
		popupFailedQuickMatch.SetActive( true );
	}

	#endregion

	#region PHOTON NETWORK CLIENT

	void OnDisconnectedFromPhoton()
	{
		Debug.Log("Disconnected from server.");
	}

	void OnJoinedRoom()
	{
		popupConnecting.SetActive(false);
	}

	#endregion
}
