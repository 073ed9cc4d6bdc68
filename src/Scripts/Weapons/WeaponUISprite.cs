/*
 * Shows the weapon's icon, resized so the icon keeps its aspect ratio at the image's current
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUISprite : WeaponUIElement
{
    public Image image;

    public override void Initialize (WeaponUI weaponUI)
    {
        base.Initialize (weaponUI);

        // For example, an image height of 64 and an icon of 128 by 256 give a factor of 0.25 and a
        // size of 32 by 64.
        float sizeMult = image.rectTransform.sizeDelta.y / baseWeaponUI.baseWeapon.icon.rect.size.y;
        Vector2 sizeDelta = Vector2.zero;
        sizeDelta.x = baseWeaponUI.baseWeapon.icon.rect.size.x * sizeMult;
        sizeDelta.y = baseWeaponUI.baseWeapon.icon.rect.size.y * sizeMult;

        image.sprite = baseWeaponUI.baseWeapon.icon;
        image.rectTransform.sizeDelta = sizeDelta;
    }

    public override void SetColor (Color color)
    {
        image.color = color;
    }
}
