using UnityEngine;

// Marks an explosion the AI runs from.
public class SlowExplosion : MonoBehaviour
{
}
