/*
 * Writes color choices into the mech profile held by the sibling GarageMechEquipEvaluator and
 * reads them back for the color menu. targetPart and targetChannel, set by GarageMechColorMenu,
 * pick which of eight part profiles and which of five channels a single color goes to. Presets and
 * whole profiles instead overwrite every channel. Each public write saves through
 * Profile.Instance, redraws GarageMechPreview and has the menu reload its sliders. Start looks up
 * both sibling components, so the other methods hit null references if called before Start runs.
 */
using UnityEngine;

public class GarageMechColorEvaluator : MonoBehaviour
{
    /// <summary>
    /// Owner of targetProfile, the mech loadout whose body and weapon color profiles every method
    /// here reads and writes; found on the same GameObject in Start.
    /// </summary>
    GarageMechEquipEvaluator equipEvaluator;
    GarageMechPreview        mechPreview;
    /// <summary>
    /// Its LoadColor is called after every write so the sliders and swatches show the stored
    /// values.
    /// </summary>
    public GarageMechColorMenu colorMenu;

    /// <summary>
    /// Part that a single-color apply writes and reads; Overall means all eight part profiles on
    /// write and only the torso profile on read.
    /// </summary>
    [HideInInspector] public GarageMechColorMenu.ColorType   targetPart;
    /// <summary>
    /// Channel (primary, secondary, tertiary, accent or glow) that a single color goes to; presets
    /// and whole profiles ignore it.
    /// </summary>
    [HideInInspector] public GarageMechColorMenu.ChannelType targetChannel;
    
    void Start()
    {
        equipEvaluator = GetComponent<GarageMechEquipEvaluator>();
        mechPreview    = GetComponent<GarageMechPreview>();
    }

    /// <summary>
    /// The torso profile stands for the whole mech, the same one GetTargetColor and
    /// GetTargetColorProfile use for Overall.
    /// </summary>
    public ColorProfile GetOverallProfile()
    {
        return equipEvaluator.targetProfile.body.torsoColor;
    }

    /// <summary>
    /// Copies each of the preset's eight part profiles onto the matching part, all five channels,
    /// whatever targetPart and targetChannel are. Each helper call also reloads the menu, so one
    /// preset apply calls LoadColor nine times.
    /// </summary>
    public void ApplyColor(ColorPreset colorPreset)
    {
        ApplyColor(ref equipEvaluator.targetProfile.body.headColor,      colorPreset.headProfile);
        ApplyColor(ref equipEvaluator.targetProfile.body.torsoColor,     colorPreset.torsoProfile);
        ApplyColor(ref equipEvaluator.targetProfile.body.armsColor,      colorPreset.armsProfile);
        ApplyColor(ref equipEvaluator.targetProfile.body.legsColor,      colorPreset.legsProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.leftColor,   colorPreset.laProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.rightColor,  colorPreset.raProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.shoulderColor, colorPreset.shoulderProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.backColor,     colorPreset.backProfile);

        Profile.Instance.Save();
        mechPreview.Refresh();
        colorMenu.LoadColor();
    }

    /// <summary>
    /// Same as the preset overload, but one profile goes to all eight parts, so the whole mech
    /// takes a single palette.
    /// </summary>
    public void ApplyColor(ColorProfile colorProfile)
    {
        ApplyColor(ref equipEvaluator.targetProfile.body.headColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.body.torsoColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.body.armsColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.body.legsColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.leftColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.rightColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.shoulderColor, colorProfile);
        ApplyColor(ref equipEvaluator.targetProfile.weapons.backColor, colorProfile);

        Profile.Instance.Save();
        mechPreview.Refresh();
        colorMenu.LoadColor();
    }

    /// <summary>
    /// Writes one color into only targetChannel of the part picked by targetPart; for Overall that
    /// same channel is set on all eight parts. A part value outside the listed ones writes nothing
    /// but still refreshes, saves and reloads.
    /// </summary>
    public void ApplyColor(Color color)
    {
        if (targetPart == GarageMechColorMenu.ColorType.Overall)
        {
            //Apply to everything
            ApplyColor(ref equipEvaluator.targetProfile.body.headColor,        color);
            ApplyColor(ref equipEvaluator.targetProfile.body.torsoColor,       color);
            ApplyColor(ref equipEvaluator.targetProfile.body.armsColor,        color);
            ApplyColor(ref equipEvaluator.targetProfile.body.legsColor,        color);
            ApplyColor(ref equipEvaluator.targetProfile.weapons.leftColor,     color);
            ApplyColor(ref equipEvaluator.targetProfile.weapons.rightColor,    color);
            ApplyColor(ref equipEvaluator.targetProfile.weapons.shoulderColor, color);
            ApplyColor(ref equipEvaluator.targetProfile.weapons.backColor,     color);
        }
        else if (targetPart == GarageMechColorMenu.ColorType.BodyHead)
            ApplyColor(ref equipEvaluator.targetProfile.body.headColor,          color);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyTorso)
            ApplyColor(ref equipEvaluator.targetProfile.body.torsoColor,         color);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyArms)
            ApplyColor(ref equipEvaluator.targetProfile.body.armsColor,          color);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyLegs)
            ApplyColor(ref equipEvaluator.targetProfile.body.legsColor,          color);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponLeft)
            ApplyColor(ref equipEvaluator.targetProfile.weapons.leftColor,       color);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponRight)
            ApplyColor(ref equipEvaluator.targetProfile.weapons.rightColor,      color);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponShoulder)
            ApplyColor(ref equipEvaluator.targetProfile.weapons.shoulderColor,   color);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponBack)
            ApplyColor(ref equipEvaluator.targetProfile.weapons.backColor,       color);

        mechPreview.Refresh();
        Profile.Instance.Save();
        colorMenu.LoadColor();
    }

    /// <summary>
    /// Taken by ref so the write lands in the profile stored in targetProfile rather than in a
    /// local copy. A channel value outside the five leaves the profile untouched.
    /// </summary>
    void ApplyColor(ref ColorProfile colorProfile, Color color)
    {
        if (targetChannel == GarageMechColorMenu.ChannelType.Primary)       colorProfile.primary   = color;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Secondary)
            colorProfile.secondary = color;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Tertiary) colorProfile.tertiary  = color;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Accent)   colorProfile.accent    = color;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Glow)     colorProfile.glow      = color;

        colorMenu.LoadColor();
    }

    /// <summary>
    /// Copies all five channels field by field into the stored profile.
    /// </summary>
    void ApplyColor(ref ColorProfile colorProfile, ColorProfile newColorProfile)
    {
        colorProfile.primary   = newColorProfile.primary;
        colorProfile.secondary = newColorProfile.secondary;
        colorProfile.tertiary  = newColorProfile.tertiary;
        colorProfile.accent    = newColorProfile.accent;
        colorProfile.glow      = newColorProfile.glow;

        colorMenu.LoadColor();
    }

    /// <summary>
    /// Reads the color shown on the sliders: targetChannel of the part picked by targetPart.
    /// Overall reads the torso, so after a per-part edit the Overall view shows only the torso
    /// value. Unlisted part values give gray.
    /// </summary>
    public Color GetTargetColor()
    {
        if (targetPart == GarageMechColorMenu.ColorType.Overall)
            return GetTargetColor(equipEvaluator.targetProfile.body.torsoColor);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyHead)
            return GetTargetColor(equipEvaluator.targetProfile.body.headColor);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyTorso)
            return GetTargetColor(equipEvaluator.targetProfile.body.torsoColor);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyArms)
            return GetTargetColor(equipEvaluator.targetProfile.body.armsColor);
        else if (targetPart == GarageMechColorMenu.ColorType.BodyLegs)
            return GetTargetColor(equipEvaluator.targetProfile.body.legsColor);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponLeft)
            return GetTargetColor(equipEvaluator.targetProfile.weapons.leftColor);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponRight)
            return GetTargetColor(equipEvaluator.targetProfile.weapons.rightColor);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponShoulder)
            return GetTargetColor(equipEvaluator.targetProfile.weapons.shoulderColor);
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponBack)
            return GetTargetColor(equipEvaluator.targetProfile.weapons.backColor);

        return Color.gray;
    }

    /// <summary>
    /// Gray comes back for a channel value outside the five.
    /// </summary>
    Color GetTargetColor(ColorProfile colorProfile)
    {
        if (targetChannel == GarageMechColorMenu.ChannelType.Primary)       return colorProfile.primary;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Secondary) return colorProfile.secondary;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Tertiary) return colorProfile.tertiary;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Accent)   return colorProfile.accent;
        else if (targetChannel == GarageMechColorMenu.ChannelType.Glow)     return colorProfile.glow;

        return Color.gray;
    }

    /// <summary>
    /// Returns the whole profile for the menu's swatches; Overall and any unlisted part fall back
    /// to the torso profile.
    /// </summary>
    public ColorProfile GetTargetColorProfile()
    {
        if (targetPart == GarageMechColorMenu.ColorType.Overall)
            return equipEvaluator.targetProfile.body.torsoColor;
        else if (targetPart == GarageMechColorMenu.ColorType.BodyHead)
            return equipEvaluator.targetProfile.body.headColor;
        else if (targetPart == GarageMechColorMenu.ColorType.BodyTorso)
            return equipEvaluator.targetProfile.body.torsoColor;
        else if (targetPart == GarageMechColorMenu.ColorType.BodyArms)
            return equipEvaluator.targetProfile.body.armsColor;
        else if (targetPart == GarageMechColorMenu.ColorType.BodyLegs)
            return equipEvaluator.targetProfile.body.legsColor;
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponLeft)
            return equipEvaluator.targetProfile.weapons.leftColor;
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponRight)
            return equipEvaluator.targetProfile.weapons.rightColor;
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponShoulder)
            return equipEvaluator.targetProfile.weapons.shoulderColor;
        else if (targetPart == GarageMechColorMenu.ColorType.WeaponBack)
            return equipEvaluator.targetProfile.weapons.backColor;

        return equipEvaluator.targetProfile.body.torsoColor;
    }
}
