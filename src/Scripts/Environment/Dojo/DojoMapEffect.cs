/*
 * Picks one color at random when the object wakes and applies it to the render settings' skybox
 * tint, the floor glow and each listed particle system, while fog, ambient light and the
 * directional light are reset to white.
 */
using UnityEngine;

public class DojoMapEffect : MapEffect
{
    [SerializeField] Color[] possibleColors;
    [SerializeField] Light directionalLight;
    [SerializeField] Renderer dojoFloor;
    [SerializeField] ParticleSystem[] particles;
    [SerializeField] Material skybox;
    [SerializeField] float subSaturation = 0.75f;

    private void Awake()
    {
        ApplyMapEffects();
    }

    public override void ApplyMapEffects()
    {
        ChangeMapColor();
    }

    private void ChangeMapColor()
    {
        // Integer Range excludes the upper bound, so the index runs from 0 to Length - 1; an empty
        // array fails on indexing.
        int randomIndex = Random.Range(0, possibleColors.Length);

        Color chosenColor = possibleColors[randomIndex];

        float H, S, V;
        Color.RGBToHSV(chosenColor, out H, out S, out V);

        S *= subSaturation;

        Color min = Color.HSVToRGB(H, S, V);

        RenderSettings.fogColor = Color.white;
        RenderSettings.skybox.SetColor("_Tint", chosenColor);
        RenderSettings.ambientLight = Color.white;
        directionalLight.color = Color.white;
        dojoFloor.material.SetColor("_MKGlowColor", chosenColor);

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startColor = chosenColor;
        }
    }
}
