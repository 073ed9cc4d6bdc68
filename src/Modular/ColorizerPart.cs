/*
 * Tints the renderers on the same GameObject with one player color. Colorize first calls
 * InitRenderers, which finds each supported component and, for a mesh, picks out materials by
 * name. It then writes the color into each component that was found.
 */
using UnityEngine;

public class ColorizerPart : MonoBehaviour
{
    TrailRenderer trail;
    MeleeWeaponTrail weaponTrail;
    MeshRenderer meshRenderer;
    ParticleSystem particleColor;
    LineRenderer lineRenderer;
    Material glowBit;
    Material armorBit;
    Color playerColor;

    public void Colorize(Color playerColor)
    {
        InitRenderers();

        this.playerColor = playerColor;

        if (particleColor != null)
        {
            // Multiplying a Color scales every channel, alpha included, so (0.4, 0.2, 0.1, 1)
            // becomes (0.8, 0.4, 0.2, 2), which is brighter than the base color.
            particleColor.startColor = playerColor * 2;
        }
        else if (trail != null)
        {
            // The trail is colored only when no particle system was found on this object.
            trail.material.color = playerColor;
        }

        if (weaponTrail != null)
        {
        }

        if (meshRenderer != null)
        {
            glowBit.color = playerColor * 2;
            armorBit.color = playerColor;
        }
        if(lineRenderer != null)
        {
            lineRenderer.SetColors(playerColor, playerColor);
        }
    }

    void InitRenderers()
    {
        // Each field is assigned only when its component is found, so a reference set on an
        // earlier Colorize call is kept if that component is later absent.
        if (GetComponent<TrailRenderer>() != null)
        {
            trail = GetComponent<TrailRenderer>();
        }

        if (GetComponent<MeleeWeaponTrail>() != null)
        {
            weaponTrail = GetComponent<MeleeWeaponTrail>();
        }

        if (GetComponent<MeshRenderer>() != null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
            for (int i = 0; i < meshRenderer.materials.Length; i++)
            {
                // Glow is tested before Armor, so a material whose name contains both becomes
                // glowBit. When several materials match, the last one in the array wins.
                if (meshRenderer.materials[i].name.Contains("Glow"))
                {
                    glowBit = meshRenderer.materials[i];
                }
                else if (meshRenderer.materials[i].name.Contains("Armor"))
                {
                    armorBit = meshRenderer.materials[i];
                }
            }
        }

        if (GetComponent<ParticleSystem>() != null)
        {
            particleColor = GetComponent<ParticleSystem>();
        }

        if (GetComponent<LineRenderer>() != null)
        {
            lineRenderer = GetComponent<LineRenderer>();
        }
        else
        {
        }
    }
}
