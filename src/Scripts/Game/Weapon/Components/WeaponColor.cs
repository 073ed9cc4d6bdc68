/*
 * Applies a player color scheme to a weapon's materials, particles, additive renderers and trails,
 * and flashes its main renderers when hit. Colorize stores the scheme and writes indices 0 to 3 to
 * the primary, secondary, tertiary and accent slots. Index 4 becomes both the glow and the
 * particle color, and the shader switches to alpha blending when that color is too dark and the
 * matching limit flag is on. Hit starts a coroutine that fades _pwrFlash from 1 to 0 over a
 * duration, restarting it if a flash is already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponColor : WeaponComponent
{
    [Header("Renderers")]
    public List<Renderer> renderers;
    public List<ParticleSystem> particles;
    public List<Renderer> addAccent;
    public List<Renderer> addGlow;
    public List<MeleeWeaponTrail> trails;
    /// <summary>
    /// Set by Colorize when the glow color's luminosity is below 0.25. The glow-renderer and trail
    /// loops read it to decide whether to swap shaders.
    /// </summary>
    private bool glowIsDark = false;
    private bool particleIsDark = false;
    private bool isHit = false;
    /// <summary>
    /// Holds the running flash so StopHit can cancel it. FlashRenderers clears it when it finishes.
    /// </summary>
    private IEnumerator hitCoroutine = null;
    [HideInInspector]
    public Color[] colorScheme;
    [Header("Misc")]
    public bool limitGlowLuminosity = true;
    public bool limitParticleLuminosity = true;

    /// <summary>
    /// Index 0 gives a white outline, 1 a black one, and 2 no outline with zero width. Any other
    /// index leaves the material unchanged.
    /// </summary>
    private void ApplyOutlineMod(Material mat)
    {
        switch (Settings.OutlineTypeIndex)
        {
            case 0:
                mat.SetColor("_colOutline", Color.white);
                mat.SetFloat("_widthOutline", 0.0125f);
                break;

            case 1:
                mat.SetColor("_colOutline", Color.black);
                mat.SetFloat("_widthOutline", 0.0125f);
                break;

            // No outline
            case 2:
                mat.SetColor("_colOutline", Color.clear);
                mat.SetFloat("_widthOutline", 0);
                break;
        }
    }

    public virtual void Colorize(Color[] colorArray)
    {
        // Bail if array null or empty
        if (colorArray == null || colorArray.Length <= 0)
        {
            return;
        }

        // Past the check above, the array needs at least five entries, since index 4 is read
        // below.
        colorScheme = colorArray;

        if (renderers == null)
        {
            renderers = new List<Renderer>();
        }
        if (particles == null)
        {
            particles = new List<ParticleSystem>();
        }
        
        // Check luminosity of glow color
        Color glowColor = colorArray[4];
        // When limitGlowLuminosity is off, glowIsDark keeps whatever a previous call set. For
        // example, a glow color with HSL luminosity 0.2 is below 0.25, so glowIsDark becomes true.
        if (limitGlowLuminosity)
        {
            ColorHSL glowHsl = ColorHSL.FromRGB(glowColor);
            if (glowHsl.luminosity < 0.25f)
            {
                glowIsDark = true;
            }
            else
            {
                glowIsDark = false;
            }
        }

        // Check luminosity of particle effects
        Color particleColor = colorArray[4];
        // Particles read the same index 4 as the glow, but the test is made separately against
        // their own limit flag.
        if (limitParticleLuminosity)
        {
            ColorHSL particleHsl = ColorHSL.FromRGB(particleColor);
            if (particleHsl.luminosity < 0.25f)
            {
                particleIsDark = true;
            }
            else
            {
                particleIsDark = false;
            }
        }

        // Color main renderers
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
            {
                continue;
            }
            
            for (int j = 0; j < renderers[i].materials.Length; j++)
            {
                // Renderer.materials returns per-renderer material instances, so these writes
                // affect only this weapon's renderers.
                Material mat = renderers[i].materials[j];
                mat.SetColor("_colPrimary", colorArray[0]);
                mat.SetColor("_colSecondary", colorArray[1]);
                mat.SetColor("_colTertiary", colorArray[2]);
                mat.SetColor("_colAccent", colorArray[3]);
                mat.SetColor("_colGlow", glowColor);
            }
        }

        // Color particles
        for (int i = 0; i < particles.Count; i++)
        {
            if (particleIsDark)
            {
                // A dark particle color switches the particle renderer's material to the
                // alpha-blended shader before the start color is set.
                particles[i].GetComponent<ParticleSystemRenderer>().material.shader = Shader.Find("Particles/Alpha Blended");
            }
            particles[i].startColor = particleColor;
        }

        // Color add/accent renderers
        for (int i = 0; i < addAccent.Count; i++)
        {
            for (int j = 0; j < addAccent[i].materials.Length; j++)
            {
                // Both tint properties, _Color and _TintColor, receive the accent color.
                addAccent[i].materials[j].SetColor("_Color", colorArray[3]);
                addAccent[i].materials[j].SetColor("_TintColor", colorArray[3]);
            }
        }

        // Color add/glow renderers
        for (int i = 0; i < addGlow.Count; i++)
        {
            for (int j = 0; j < addGlow[i].materials.Length; j++)
            {
                if (glowIsDark)
                {
                    addGlow[i].materials[j].shader = Shader.Find("Particles/Alpha Blended");
                }
                addGlow[i].materials[j].SetColor("_Color", glowColor);
                addGlow[i].materials[j].SetColor("_TintColor", glowColor);
            }
        }

        // Color trails
        for (int i = 0; i < trails.Count; i++)
        {
            if (glowIsDark)
            {
                // A dark glow replaces the trail material with a new alpha-blended one that keeps
                // the old main texture.
                Material newMat = new Material(Shader.Find("Particles/Alpha Blended"));
                newMat.SetTexture("_MainTex", trails[i]._material.mainTexture);
                trails[i]._material = newMat;
            }

            // The first color's alpha is saved and restored. Every trail color becomes the glow
            // color, while the trail's starting opacity stays as it was.
            float alpha = trails[i]._colors[0].a;
            for (int j = 0; j < trails[i]._colors.Length; j++)
            {
                trails[i]._colors[j] = glowColor;
            }
            trails[i]._colors[0].a = alpha;
        }
    }

    public virtual void ToggleRenderers(bool val)
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] != null)
            {
                renderers[i].gameObject.SetActive(val);
            }
        }
    }

    public void Hit()
    {
        float duration = 0.25f;
        Hit(duration);
    }

    public void Hit(float duration)
    {
        // A flash already in progress is cancelled, so the new one starts again from full power.
        if (isHit)
        {
            StopHit();
        }

        hitCoroutine = FlashRenderers(duration);
        StartCoroutine(hitCoroutine);
    }

    public void StopHit()
    {
        if (hitCoroutine != null)
        {
            StopCoroutine(hitCoroutine);
        }
    }

    /// <summary>
    /// Sets _pwrFlash to 0 on all main renderer materials. StopHit alone leaves whatever value the
    /// cancelled flash last wrote.
    /// </summary>
    public void ResetFlash()
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
            {
                continue;
            }
            for (int j = 0; j < renderers[i].materials.Length; j++)
            {
                Material mat = renderers[i].materials[j];
                mat.SetFloat("_pwrFlash", 0);
            }
        }
    }

    IEnumerator FlashRenderers(float duration)
    {
        isHit = true;
        
        float time = duration;
        float elapsedTime = 0.0f;
        float startPower = 1f;
        float endPower = 0f;
        float currentPower = startPower;

        while (elapsedTime < time)
        {
            // The fade is linear: with the default 0.25 s duration, after 0.125 s the power is
            // 0.5.
            currentPower = Mathf.Lerp(startPower, endPower, (elapsedTime / time));
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < renderers[i].materials.Length; j++)
                {
                    Material mat = renderers[i].materials[j];
                    mat.SetFloat("_pwrFlash", currentPower);
                }
            }
            elapsedTime += Time.deltaTime;
            // The loop advances once per frame and can end before reaching exactly 0, so the write
            // after the loop sets the final value to 0.
            yield return new WaitForEndOfFrame();
        }

        currentPower = endPower;
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] == null)
            {
                continue;
            }
            for (int j = 0; j < renderers[i].materials.Length; j++)
            {
                Material mat = renderers[i].materials[j];
                mat.SetFloat("_pwrFlash", currentPower);
            }
        }

        isHit = false;
        hitCoroutine = null;
    }
}
