/*
 * Watches typing on the title screen for a code made of two serialized parts. Once the whole code
 * is typed, it turns on SD mode and reloads the title scene. ListenForPassword_SD checks one
 * character per keypress, advancing pwIndex on a match and resetting after a mistake that follows
 * progress. Completion goes through onPasswordCompleted_SD, which Start links to the handler that
 * sets CheatSettings.SDMode, and Update stops listening once that flag is set.
 */
using UnityEngine;

public class TitlePasswordListener : MonoBehaviour
{
    public enum ActivePasswordMode
    {
        None,
        BeatableBabby,
        SDMode,
    }
    public ActivePasswordMode activePasswordMode;

    public SceneLoader sceneLoader;

    [SerializeField] string passwordSDPart1 = "47";
    [SerializeField] string passwordSDPart2 = "rivers";

    [SerializeField] string currentPassword;
    [SerializeField] int pwIndex;

    public GameplaySettingsIndex tempSettings;

    public System.Action onPasswordCompleted_SD;
    public System.Action onPasswordCompleted_BABBY;

    AudioSource audioSource;

    void ListenForPassword_SD()
    {
        // After the whole code has been typed, the listener does nothing more.
        if(pwIndex >= (passwordSDPart1 + passwordSDPart2).Length){
            return; 
        }

        if (Input.anyKeyDown)
        {
            // Input.inputString holds every character typed this frame, so a match needs exactly
            // the expected single character. Keys that type no character give an empty string and
            // count as a miss.
            string nextInput = Input.inputString;
            string targetPassword = string.Empty ;
            targetPassword += (passwordSDPart1 + passwordSDPart2)[pwIndex];
            if (nextInput == targetPassword)
            {
                Debug.Log("Set To SD Mode");
                activePasswordMode = ActivePasswordMode.SDMode;
                pwIndex++;
                currentPassword += nextInput;
                // With the default parts the code has eight characters, so the eighth match raises
                // the completion event.
                if (pwIndex >= (passwordSDPart1 + passwordSDPart2).Length)
                {
                    if (onPasswordCompleted_SD != null)
                    {
                        onPasswordCompleted_SD();
                    }
                }
            }
            else
            {
                // A miss resets progress and plays the error sound only after at least one
                // character has matched; wrong keys before that are ignored.
                if (activePasswordMode == ActivePasswordMode.SDMode)
                {
                    Debug.Log("Set To Null listener");
                    activePasswordMode = ActivePasswordMode.None;
                    pwIndex = 0;
                    currentPassword = string.Empty;
                    audioSource.Play();
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Creates a new GameplaySettingsIndex in memory and fills it from saved preferences.
        tempSettings = ScriptableObject.CreateInstance<GameplaySettingsIndex>();
        tempSettings.LoadFromPrefs();
        onPasswordCompleted_SD += OnPasswordCompleted_SD;
        // The error sound needs an AudioSource on this object; Start runs before the first Update,
        // so it is present before any miss.
        audioSource = GetComponent<AudioSource>();
       
    }

    void Update()
    {
        //if you are already in SD then do nothing
        if (CheatSettings.SDMode)
        {
            return; //since we are in SD already then do nothing on update
        }

        ListenForPassword_SD();
    }

    void OnPasswordCompleted_SD()
    {
        Debug.Log("SD PASSWORD COMPLETED");
        CheatSettings.SDMode = true;
        sceneLoader.LoadScene("SceneTitle");
    }
}
