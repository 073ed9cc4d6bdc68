/*
 * Holds a ping Text field and an Update hook for a network details display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINetworkDetails : MonoBehaviour
{
    public Text displayPing;

    void Update()
    {
    }
}
