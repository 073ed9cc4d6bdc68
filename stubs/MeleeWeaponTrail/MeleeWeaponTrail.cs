// Stand-in for the Melee Weapon Trail asset (MeleeWeaponTrail): holds the swing trail's colours and material; nothing is drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public Material _material;
    public Color[] _colors = { Color.white };

    public void SetToOpaque()
    {
        SetAlpha(1f);
    }

    public void SetToClear()
    {
        SetAlpha(0f);
    }

    private void SetAlpha(float alpha)
    {
        for (int i = 0; i < _colors.Length; i++) _colors[i].a = alpha;
    }
}
