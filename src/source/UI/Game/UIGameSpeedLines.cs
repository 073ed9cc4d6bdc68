/*
 * Turns speed-line particle emission on while the tracked BoosterParticle reports boosting, and
 * off otherwise.
 */
using UnityEngine;

public class UIGameSpeedLines : MonoBehaviour
{
    public UIGameCamera gameCamera;
    public ParticleSystem particleSystem;
    ParticleSystem.EmissionModule particleSystemEmission;

    BoosterParticle boosterParticle;

    void Start()
    {
        // The emission module is cached once. Setting enabled on it still drives the particle
        // system's emission.
        particleSystemEmission = particleSystem.emission;
    }

    public void Initialize(GameObject rootTarget)
    {
        boosterParticle = rootTarget.GetComponent<BoosterParticle>();
        if (boosterParticle == null)
            Debug.LogError("boosterParticle cannot be null.");
    }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so this reads the boosting flag as set this
    /// frame. Without a BoosterParticle it does nothing.
    /// </summary>
    void LateUpdate()
    {
        if (boosterParticle == null)
        {
            return;
        }


        if (boosterParticle.boosting)
        {
            // Toggle on/off emission
            particleSystemEmission.enabled = true;
        }
        else
        {
            particleSystemEmission.enabled = false;
        }
    }
}
