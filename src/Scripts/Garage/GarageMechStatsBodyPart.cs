/*
 * Fills a body-part stat card with an item's name, description and base strength, armor and speed,
 * and colors each value against the currently equipped part: higher is better, lower is worse.
 * SetEquipped has to be called first for the comparison to happen; otherwise all values stay
 * neutral.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageMechStatsBodyPart : MonoBehaviour
{
    [Header("User Interface")]
    public Text textName;
    public Text textDescription;
    public Text textStrength;
    public Text textArmor;
    public Text textSpeed;

    [Header("Colors")]
    public Color colorBetter = Color.green;
    public Color colorNeutral = Color.white;
    public Color colorWorse = Color.red;

    private EquippableBody equipped;

    public void SetEquipped(EquippableBody equippable)
    {
        equipped = equippable;
    }

    public void SetEquippable(EquippableBody equippable)
    {
        textName.text = equippable.displayName.ToUpper();
        textDescription.text = equippable.flavorText.ToUpper();

        // A zero or negative value is shown as "--" instead of a number.
        this.textStrength.text = equippable.baseStrength > 0f ? equippable.baseStrength.ToString() : "--";
        this.textArmor.text = equippable.baseHealth > 0f ? equippable.baseHealth.ToString() : "--";
        this.textSpeed.text = equippable.baseSpeed > 0f ? equippable.baseSpeed.ToString() : "--";

        if (equipped != null)
        {
            Compare(textStrength, equipped.baseStrength, equippable.baseStrength);
            Compare(textArmor, equipped.baseHealth, equippable.baseHealth);
            Compare(textSpeed, equipped.baseSpeed, equippable.baseSpeed);
        }
        else
        {
            textStrength.color = colorNeutral;
            textArmor.color = colorNeutral;
            textSpeed.color = colorNeutral;
        }
    }

    /// <summary>
    /// Redraws the card for the equipped part itself; each value is then compared with itself, so
    /// all colors come out neutral.
    /// </summary>
    public void Reset()
    {
        if (equipped != null)
        {
            SetEquippable(equipped);
        }
    }

    /// <summary>
    /// val1 is the equipped value and val2 the candidate; equipped strength 10 against a candidate
    /// with 12 gives colorBetter.
    /// </summary>
    private void Compare(Text text, float val1, float val2)
    {
        if (val2 > val1)
        {
            text.color = colorBetter;
        }else if (val2 < val1)
        {
            text.color = colorWorse;
        }else
        {
            text.color = colorNeutral;
        }
    }
}
