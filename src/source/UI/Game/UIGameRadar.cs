/*
 * Radar data: bleeps pairing an owner with an icon, a static player transform, and a map scale.
 */
using UnityEngine;

internal class Bleep
{
    public GameObject owner;
    public UnityEngine.UI.Image icon;
}

public class UIGameRadar : MonoBehaviour
{
    public static Transform playerPos;
    public float mapScale = 0.3f;
}
