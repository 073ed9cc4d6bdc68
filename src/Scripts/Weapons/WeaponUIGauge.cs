/*
 * Fill-bar element whose progress setter writes straight to the image's fill amount, so a progress
 * of 0.5 shows a half-filled bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUIGauge : WeaponUIElement
{
    float _progress = 0;

    public Image imageFill;

    public float progress
    {
        get { return _progress; }
        set {
            _progress = value;
            imageFill.fillAmount = _progress;
        }
    }

    public override void SetColor (Color color)
    {
        imageFill.color = color;
    }
}
