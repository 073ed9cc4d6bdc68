/*
 * Holds per-direction damage settings for a weapon: five Damage records, each tagged with its
 * DamageType by the constructor so a record knows which attack it describes.
 */
using UnityEngine;

public class WeaponDamage : WeaponComponent
{
    public enum DamageType {None, NeutralAttack, LeftAttack, RightAttack, ForwardAttack, BackAttack};

    [System.Serializable]
    public struct Damage
    {
        public DamageType damageType;

        [Header("Damage Values")]
        public string[] attackAnims;
        public float healthDamage;
        public float stabilityDamage;

        [Header("Knockback")]
        public float knockback;
        public bool kockbackIsDirectional;
        public Vector3 knockbackDirection;

        [Header("Misc")]
        public float hitLag;
        public bool isPowerAttack;

        /// <summary>
        /// Both helpers read attackAnims directly: attackAnim throws when the array is empty, and
        /// both throw when it is null.
        /// </summary>
        public int attackAnimCount { get { return attackAnims.Length; } }

        public string attackAnim { get { return attackAnims[0]; } }
    }

    public Damage neutralAttack;
    public Damage forwardAttack;
    public Damage backAttack;
    public Damage leftAttack;
    public Damage rightAttack;

    public WeaponDamage()
    {
        neutralAttack.damageType = DamageType.NeutralAttack;
        forwardAttack.damageType = DamageType.ForwardAttack;
        backAttack.damageType = DamageType.BackAttack;
        leftAttack.damageType = DamageType.LeftAttack;
        rightAttack.damageType = DamageType.RightAttack;
    }
}
