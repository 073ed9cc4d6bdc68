/*
 * Tracks which of the player's mech profiles the garage shows and pushes that choice to the
 * preview model, the name display, the equip evaluator, the gesture and win-pose menus, and the
 * overall stat card. Next and Prev cycle the index with wrap-around, and the randomize methods
 * change the current profile and save it to JSON without reloading the preview themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageMechPreview : MonoBehaviour
{
    public DummyMechPreview mechPreview;
    public GarageStatCardOverall statsDisplay;
    public GarageMechNameDisplay nameDisplay;
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageWinPoseMenu winPoseMenu;
    public GarageGestureMenu gestureMenu;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static GarageMechPreview Instance;
    private int targetMechIndex;

    /// <summary>
    /// Reads the profile live from Profile.Instance on each access, so it returns null when no
    /// profile instance exists.
    /// </summary>
    public MechProfile targetProfile
    {
        get
        {
            if (Profile.Instance == null)
                return null;

            return Profile.Instance.mechProfiles[targetMechIndex];
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void PreviewMech(int mechIndex)
    {
        targetMechIndex = mechIndex;

        Refresh();
    }

    public void RandomizeMech_Equip()
    {
        targetProfile.RandomizeBody();
        targetProfile.SaveToJson();
    }

    /// <summary>
    /// Randomizes only the part chosen in the color menu; a color type with no case changes
    /// nothing, but the profile is still saved.
    /// </summary>
    public void RandomizeMech_Color()
    {
        switch (SceneGarage.Instance.garageMechColorMenu.colorType)
        {
            case GarageMechColorMenu.ColorType.Overall:
                targetProfile.RandomizeColor_Seed();
                break;
            case GarageMechColorMenu.ColorType.BodyHead:
                targetProfile.RandomizeColor_Head();
                break;
            case GarageMechColorMenu.ColorType.BodyTorso:
                targetProfile.RandomizeColor_Torso();
                break;
            case GarageMechColorMenu.ColorType.BodyArms:
                targetProfile.RandomizeColor_Arms();
                break;
            case GarageMechColorMenu.ColorType.BodyLegs:
                targetProfile.RandomizeColor_Legs();
                break;
            case GarageMechColorMenu.ColorType.WeaponLeft:
                targetProfile.RandomizeColor_WeaponLeft();
                break;
            case GarageMechColorMenu.ColorType.WeaponRight:
                targetProfile.RandomizeColor_WeaponRight();
                break;
            case GarageMechColorMenu.ColorType.WeaponBack:
                targetProfile.RandomizeColor_WeaponBack();
                break;
            case GarageMechColorMenu.ColorType.WeaponShoulder:
                targetProfile.RandomizeColor_WeaponShoulder();
                break;
        }

        targetProfile.SaveToJson();
    }

    public void RandomizeMech_Color_Overall()
    {
        targetProfile.RandomizeColor_Seed();
        targetProfile.SaveToJson();
    }

    /// <summary>
    /// Passing null to UpdatePreviewProfile clears any item preview, so the stat card shows the
    /// mech's own stats.
    /// </summary>
    public void Refresh()
    {
        mechPreview.LoadProfile(targetProfile);
        nameDisplay.SetValue(targetMechIndex);
        equipEvaluator.SetTarget(targetMechIndex);
        gestureMenu.SetTarget(targetMechIndex);
        winPoseMenu.SetTarget(targetMechIndex);
        statsDisplay.UpdatePreviewProfile(null);
        statsDisplay.UpdateStats();
    }

    public void Next()
    {
        if (!GarageColumnControl.Instance.IsInMenuColumn())
            return;

        targetMechIndex++;
        // With 3 profiles, Next from index 2 wraps to 0 and Prev from 0 wraps to 2.
        if (targetMechIndex >= Profile.Instance.mechProfiles.Count)
        {
            targetMechIndex = 0;
        }
        PreviewMech(targetMechIndex);
    }

    public void Prev()
    {
        if (!GarageColumnControl.Instance.IsInMenuColumn())
            return;

        targetMechIndex--;
        if (targetMechIndex < 0)
        {
            targetMechIndex = Profile.Instance.mechProfiles.Count - 1;
        }
        PreviewMech(targetMechIndex);
    }
}
