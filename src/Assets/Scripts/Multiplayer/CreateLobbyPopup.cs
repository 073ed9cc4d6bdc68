/*
 * Collects the settings for a new lobby from three drop-downs and a name field, then hands them to
 * MultiplayerRoomList.CreateRoom. Each Open method shows the shared root plus one list. Each
 * Select method stores the chosen value, copies it to its label and then closes every list. A
 * value that is never chosen keeps its default, null for the strings and 0 for maxPlayers.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateLobbyPopup : MonoBehaviour
{ 
	[Header("Drop Down")]
	public GameObject dropDownRoot;
	public GameObject dropDownGameMode;
	public GameObject dropDownMap;
	public GameObject dropDownPlayers;

	[Header("Labels")]
	public InputField textGameName;
	public Text textGameMode;
	public Text textMapName;
	public Text textMaxPlayers;

	[Header("Misc")]
	public MultiplayerRoomList multiplayerRoomList;

	private string gameName;
	private string gameMode;
	private string mapName;
	private int maxPlayers;

	public void SelectGameMode( string key )
	{
		gameMode = key;
		textGameMode.text = gameMode;
		CloseDropDown();
	}

	public void SelectMap( string key )
	{
		mapName = key;
		textMapName.text = mapName;
		CloseDropDown();
	}

	public void SelectPlayerCount( int count )
	{
		maxPlayers = count;
		textMaxPlayers.text = maxPlayers.ToString();
		CloseDropDown();
	}

	public void OpenGameModeDropDown()
	{
		dropDownRoot.SetActive( true );
		dropDownGameMode.SetActive( true );
	}

	public void OpenMapDropDown()
	{
		dropDownRoot.SetActive( true );
		dropDownMap.SetActive( true );
	}

	public void OpenPlayersDropDown()
	{
		dropDownRoot.SetActive( true );
		dropDownPlayers.SetActive( true );
	}

	/// <summary>
	/// Hides all three lists rather than the open one only, so the popup closes no matter which
	/// list was shown.
	/// </summary>
	public void CloseDropDown()
	{
		dropDownGameMode.SetActive( false );
		dropDownMap.SetActive( false );
		dropDownPlayers.SetActive( false );
		dropDownRoot.SetActive( false );
	}

	public void DoCreateRoom()
	{
		// The name is read from the field only at this point, so edits made after this call are
		// not sent.
		gameName = textGameName.text;
		multiplayerRoomList.CreateRoom( gameName, gameMode, mapName, maxPlayers );
	}
}
