/*
 * Base component with an empty virtual ApplyMapEffects for map-specific subclasses to override.
 */
using UnityEngine;

public class MapEffect : MonoBehaviour
{
    public virtual void ApplyMapEffects()
    {

    }
}
