/*
 * Shows one weapon's details and tints its numbers against a recorded reference weapon.
 * SetEquipped records that reference. SetEquippable then writes the name, description, ranges and
 * weight, and colours damage, ammo, durability and weight relative to the reference, or neutral
 * when none is recorded. Reset redisplays the reference weapon itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsWeapon : MonoBehaviour
{
    [Header("User Interface")]
    public Text textName;
    public Text textDescription;
    public Text textDamage;
    public Text textAmmo;
    public Text textDurability;
    public Text textWeight;

    /// <summary>
    /// Reference weapon for the comparison; null means the values are shown without comparison
    /// colours.
    /// </summary>
    EquippableWeapon equipped;

    [Header("Colors")]
    public Color colorBetter = Color.green;
    public Color colorNeutral = Color.white;
    public Color colorWorse = Color.red;

    /// <summary>
    /// Stores the baseline only; nothing is redrawn until SetEquippable or Reset runs.
    /// </summary>
    public void SetEquipped(EquippableWeapon equippable)
    {
        equipped = equippable;
    }

    public void SetEquippable(EquippableWeapon equippable)
    {
        textName.text = equippable.displayName.ToUpper();
        textDescription.text = equippable.flavorText.ToUpper();
        textDamage.text = equippable.GetDamageRange().ToString();
        textAmmo.text = equippable.GetAmmunitionRange().ToString();
        textDurability.text = equippable.GetDurabilityRange().ToString();
        // A weight of zero or less is shown as two dashes instead of a number.
        textWeight.text = equippable.weight > 0 ? equippable.weight.ToString() : "--";

        if (equipped != null)
        {
            // Ranges are compared by their Max only, so a candidate with damage 5–20 beats an
            // equipped weapon with 10–15.
            Compare(textDamage, equipped.GetDamageRange().Max, equippable.GetDamageRange().Max);
            Compare(textAmmo, equipped.GetAmmunitionRange().Max, equippable.GetAmmunitionRange().Max);
            Compare(textDurability, equipped.GetDurabilityRange().Max, equippable.GetDurabilityRange().Max);
            // The arguments are swapped so a lighter candidate is green: a candidate of 3 against
            // an equipped 5 gives val2 5 > val1 3, hence colorBetter.
            Compare(textWeight, equippable.weight, equipped.weight);
        }
        else
        {
            textDamage.color = colorNeutral;
            textAmmo.color = colorNeutral;
            textDurability.color = colorNeutral;
            textWeight.color = colorNeutral;
        }
    }

    /// <summary>
    /// Showing the equipped weapon compares it with itself, so every value comes out neutral. Unity
    /// also calls a MonoBehaviour method named Reset in the editor when the component is reset.
    /// </summary>
    public void Reset()
    {
        if (equipped != null)
        {
            SetEquippable(equipped);
        }
    }

    /// <summary>
    /// val1 is the baseline and val2 the candidate. A higher candidate gives colorBetter, a lower
    /// one colorWorse, and exact equality is neutral.
    /// </summary>
    private void Compare(Text text, float val1, float val2)
    {
        if (val2 > val1)
        {
            text.color = colorBetter;
        }
        else if (val2 < val1)
        {
            text.color = colorWorse;
        }
        else
        {
            text.color = colorNeutral;
        }
    }

}
