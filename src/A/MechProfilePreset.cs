/*
 * Asset describing a complete mech: a display name, AI delay and distance settings, body parts and
 * weapons each with a color, and internal weapons. Init fills the asset from a MechProfile and
 * ToMechProfile builds a new MechProfile from it, so presets and profiles convert both ways.
 * Neither conversion carries overallColor or the AI fields. The weapon id properties give -1 for
 * an empty slot.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Mech Preset")]
public class MechProfilePreset : ScriptableObject
{
    public string displayName;

    [Header("AI")]
    public float delayBeforeActions;
    public float preferredMeleeDistance;
    public float perferredRangedDistance;
    public float preferredMissileDistance;

    [Header("Body Parts")]
    public ColorProfile overallColor;
    public EquippableBody head;
    public ColorProfile headColor;
    public EquippableBody torso;
    public ColorProfile torsoColor;
    public EquippableBody arms;
    public ColorProfile armsColor;
    public EquippableBody legs;
    public ColorProfile legsColor;

    [Header("Weapons")]
    public EquippableWeapon leftWeapon;
    public ColorProfile leftWeaponColor;
    public EquippableWeapon rightWeapon;
    public ColorProfile rightWeaponColor;
    public EquippableWeapon backWeapon;
    public ColorProfile backWeaponColor;
    public EquippableWeapon shoulderWeapon;
    public ColorProfile shoulderWeaponColor;
    public EquippableWeapon[] internalWeapon;

	/// <summary>
	/// Each id property reads -1 for an empty slot, so the id can be taken without a separate null
	/// check.
	/// </summary>
	public int leftWeaponId
	{ 
		get { return (leftWeapon!=null?leftWeapon.id:-1); } 
	}

	public int rightWeaponId
	{ 
		get { return (rightWeapon!=null?rightWeapon.id:-1); } 
	}

	public int backWeaponId
	{ 
		get { return (backWeapon!=null?backWeapon.id:-1); } 
	}

	public int shoulderWeaponId
	{ 
		get { return (shoulderWeapon!=null?shoulderWeapon.id:-1); } 
	}

    /// <summary>
    /// Overwrites this asset's fields from the profile and returns the same instance, so the call
    /// can be chained. Fields the profile lacks, such as the AI settings and overallColor, keep
    /// their previous values.
    /// </summary>
    public MechProfilePreset Init(MechProfile profile)
    {
        // Sets the Unity object name with the GARAGE_PRESET_ prefix, while displayName keeps the
        // plain profile name.
        name = "GARAGE_PRESET_" + profile.name;
        displayName = profile.name;

        head = profile.body.head;
        headColor = profile.body.headColor;

        torso = profile.body.torso;
        torsoColor = profile.body.torsoColor;

        arms = profile.body.arms;
        armsColor = profile.body.armsColor;

        legs = profile.body.legs;
        legsColor = profile.body.legsColor;

        leftWeapon = profile.weapons.left;
        leftWeaponColor = profile.weapons.leftColor;

        rightWeapon = profile.weapons.right;
        rightWeaponColor = profile.weapons.rightColor;

        backWeapon = profile.weapons.back;
        backWeaponColor = profile.weapons.backColor;

        shoulderWeapon = profile.weapons.shoulder;
        shoulderWeaponColor = profile.weapons.shoulderColor;

        internalWeapon = profile.weapons.internals.ToArray();

        return this;
    }

    /// <summary>
    /// Writes straight into tempProfileData.body and tempProfileData.weapons, so these must already
    /// be usable right after the MechProfile constructor runs.
    /// </summary>
    public MechProfile ToMechProfile()
    {
        MechProfile tempProfileData = new MechProfile();

        tempProfileData.name = displayName;

        tempProfileData.body.head = head;
        tempProfileData.body.headColor = headColor;

        tempProfileData.body.torso = torso;
        tempProfileData.body.torsoColor = torsoColor;

        tempProfileData.body.arms = arms;
        tempProfileData.body.armsColor = armsColor;

        tempProfileData.body.legs = legs;
        tempProfileData.body.legsColor = legsColor;

        tempProfileData.weapons.left = leftWeapon;
        tempProfileData.weapons.leftColor = leftWeaponColor;

        tempProfileData.weapons.right = rightWeapon;
        tempProfileData.weapons.rightColor = rightWeaponColor;

        tempProfileData.weapons.back = backWeapon;
        tempProfileData.weapons.backColor = backWeaponColor;

        tempProfileData.weapons.shoulder = shoulderWeapon;
        tempProfileData.weapons.shoulderColor = shoulderWeaponColor;

        // Entries go to AddInternal one at a time, in array order.
        foreach (EquippableWeapon internalWeap in internalWeapon)
        {
            tempProfileData.weapons.AddInternal(internalWeap);
        }

        return tempProfileData;
    }
}
