/*
 * Deactivates this object at start when the game session hides the UI.
 */
using UnityEngine;

public class AutohideOnAttract : MonoBehaviour
{

    void Start()
    {
        if(GameSession.Instance.hideUI)
        {
            gameObject.SetActive(false);
        }
    }

}
