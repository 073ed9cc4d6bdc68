/*
 * Fades a mesh's material colour from colorStart to colorEnd over duration seconds, then destroys
 * its GameObject. Update does nothing until Initialize has set up the material and started the
 * fade.
 */
using UnityEngine;

public class Afterimage : MonoBehaviour
{
    public Color colorStart;
    public Color colorEnd;
    public float duration = 0.3f;

    private Material material;
    private float elapsed;
    private bool fading;

    public void Initialize()
    {
        // Renderer.material gives this renderer its own copy, so other objects sharing the
        // material keep their colour.
        material = GetComponent<MeshRenderer>().material;
        material.color = colorStart;
        elapsed = 0;
        fading = true;
    }

    void Update()
    {
        if (!fading)
            return;

        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / duration);
        material.color = Color.Lerp(colorStart, colorEnd, t);

        if (t >= 1)
        {
            fading = false;
            Destroy(gameObject);
        }
    }
}
