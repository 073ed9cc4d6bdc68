/*
 * Fills a row of swatches with colors blended from colorA toward colorB, and clears their
 * selection marks on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSwatchRow : MonoBehaviour
{
    [SerializeField] Color colorA;
    [SerializeField] Color colorB;
    [SerializeField] ColorSwatch[] subSwatches;

    public void Start()
    {
        for (int i = 0; i < subSwatches.Length; i++)
        {
            // The factor is index over count, so four swatches get 0, 0.25, 0.5 and 0.75.
            float colorLerpVal = (float)i / (float)subSwatches.Length;
            subSwatches[i].Initialize(Color.Lerp(colorA, colorB, colorLerpVal));
        }
    }

    public void OnSwatchClicked()
    {
        for (int i = 0; i < subSwatches.Length; i++)
        {
            subSwatches[i].Deselect();
        }
    }
}
