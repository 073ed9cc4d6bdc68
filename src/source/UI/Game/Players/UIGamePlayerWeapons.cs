/*
 * Exposes a weapon UI root and an Initialize entry that receives a PlayerWeapon.
 */
using UnityEngine;

public class UIGamePlayerWeapons : MonoBehaviour
{
    public RectTransform weaponUIRoot;

    public void Initialize(PlayerWeapon playerWeapon)
    {
    }
}
