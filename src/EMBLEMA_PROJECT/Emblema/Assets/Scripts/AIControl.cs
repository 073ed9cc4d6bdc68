using UnityEngine;
using UnityEngine.Networking;

public class AIControl : MonoBehaviour
{
}
