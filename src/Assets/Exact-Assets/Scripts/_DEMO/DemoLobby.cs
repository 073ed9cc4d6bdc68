/*
 * Keeps the demo lobby's server address and port, restores them from PlayerPrefs at start and
 * shows a status line while connecting. A failed or dropped connection enables the P key, which
 * opens a panel where SaveIp stores new values and reconnects. Joining a room starts a timed wait
 * for another player.
 */
using UnityEngine;
using UnityEngine.UI;

//Exposed IP address settings for the demo lobby.
public class DemoLobby : MonoBehaviour
{
    [Header("IP Settings")]
    public string ipAddress;
    public string appId;
    public int port;
    public string gameVersion;

    [Header("Lobby")]
    public Text textMessage;

    [Header("IP Input Panel")]
    public GameObject panelIp;
    public InputField inputIp;
    public InputField inputPort;

    /// <summary>
    /// Set only by the failure and disconnect handlers and cleared by Connect, so the settings
    /// panel can open only after a connection problem.
    /// </summary>
    bool canOpenSettings;
    bool waitingForPlayer;
    float findTimer;
    public float findPlayerFrequency = 2f;

    void Start()
    {
        // Settings must load before the input boxes are filled, or the boxes would show inspector
        // defaults instead of saved values.
        LoadSettings();
        inputIp.text = ipAddress;
        inputPort.text = port.ToString();
        Connect();
    }

    void Update()
    {
        if (canOpenSettings && Input.GetKeyUp(KeyCode.P))
        {
            panelIp.SetActive(true);
            inputIp.text = ipAddress;
        }

        // With findPlayerFrequency 2, findTimer reaches 2 seconds, resets to 0 and calls
        // FindPlayer. That clears waitingForPlayer, so each OnJoinedRoom leads to a single check.
        if (waitingForPlayer)
        {
            findTimer += Time.deltaTime;
            if (findTimer >= findPlayerFrequency)
            {
                findTimer = 0f;
                FindPlayer();
            }
        }
    }

    public void SaveIp()
    {
        ipAddress = inputIp.text;
        int parsedPort;
        // Port text that does not parse as an integer keeps the previous port; the address is
        // stored as typed.
        if (int.TryParse(inputPort.text, out parsedPort))
        {
            port = parsedPort;
        }
        panelIp.SetActive(false);
        SaveSettings();
        Connect();
    }

    /// <summary>
    /// Only blocks the settings key and shows the connecting message; the status changes again
    /// through the connection handlers below.
    /// </summary>
    void Connect()
    {
        canOpenSettings = false;
        textMessage.text = "Connecting to server...";
    }

    void JoinRoom()
    {
    }

    void CreateRoom()
    {
    }

    void FindPlayer()
    {
        waitingForPlayer = false;
    }

    void StartGame()
    {
    }

    void SaveSettings()
    {
        PlayerPrefs.SetString("demoIpAddress", ipAddress);
        PlayerPrefs.SetInt("demoPort", port);
    }

    void LoadSettings()
    {
        // The current field values, set in the inspector, act as defaults when nothing has been
        // saved.
        ipAddress = PlayerPrefs.GetString("demoIpAddress", ipAddress);
        port = PlayerPrefs.GetInt("demoPort", port);
    }

    void OnConnectedToMaster()
    {
        Debug.Log("Connected to server.");
        JoinRoom();
    }

    void OnFailedToConnectToPhoton()
    {
        textMessage.text = "Failed to connect to server!\nPress 'P' to configure settings.";
        canOpenSettings = true;
    }

    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // When joining a random room fails, a new room is created.
        CreateRoom();
    }

    void OnDisconnectedFromPhoton()
    {
        textMessage.text = "Failed to connect to server!\nPress 'P' to configure settings.";
        canOpenSettings = true;
    }

    void OnJoinedRoom()
    {
        textMessage.text = "Waiting for other player...";
        waitingForPlayer = true;
    }
}
