using UnityEngine;

// A script that runs once to create an alpha disclaimer that stays around until the player restarts the game (quits out).

public class AlphaDisclaimer : MonoBehaviour
{
    private static AlphaDisclaimer Instance;

    // Use this for initialization
    void Awake()
    {
        // The first instance survives scene loads; any later copy, such as one from reloading the
        // same scene, is destroyed so only one disclaimer exists.
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
