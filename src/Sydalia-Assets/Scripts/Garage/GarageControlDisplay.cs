/*
 * Shows the control hints for one garage screen at a time. Each State member has its own array of
 * hint objects. SetState first hides every array and then activates only the array that matches
 * the state, so hints from the previous state never stay visible.
 */
using UnityEngine;

public class GarageControlDisplay : MonoBehaviour
{
    public enum State
    {
        MechSelect,
        Customize,
        CustomizeWeapon,
        CustomizeBodyPart,
        ColorBasic,
        ColorAdvance,
        WinPose,
        Gesture
    }

    public GameObject[] controlsMechSelect;
    public GameObject[] controlsCustomize;
    public GameObject[] controlsCustomizeWeapon;
    public GameObject[] controlsCustomizeBodyPart;

    public GameObject[] controlsColorBasic;
    public GameObject[] controlsColorAdvance;
    public GameObject[] controlsGesture;
    public GameObject[] controlsWinPose;

    public void SetState(State state)
    {
        // Hiding everything first means a switch needs no knowledge of which state was shown
        // before.
        HideAllControls();

        if(state == State.MechSelect)
        {
            SetActive(controlsMechSelect, true);
        }
        else if (state == State.Customize)
        {
            SetActive(controlsCustomize, true);
        }
        else if(state == State.CustomizeWeapon)
        {
            SetActive(controlsCustomizeWeapon, true);
        }
        else if (state == State.CustomizeBodyPart)
        {
            SetActive(controlsCustomizeBodyPart, true);
        }

        else if (state == State.ColorBasic)
        {
            SetActive(controlsColorBasic, true);
        }
        else if (state == State.ColorAdvance)
        {
            SetActive(controlsColorAdvance, true);
        }

        else if (state == State.WinPose)
        {
            SetActive(controlsWinPose, true);
        }
        else if (state == State.Gesture)
        {
            SetActive(controlsGesture, true);
        }
    }

    void HideAllControls()
    {
        SetActive(controlsMechSelect, false);
        SetActive(controlsCustomize, false);
        SetActive(controlsCustomizeWeapon, false);
        SetActive(controlsCustomizeBodyPart, false);

        SetActive(controlsColorBasic, false);
        SetActive(controlsColorAdvance, false);
        SetActive(controlsGesture, false);
        SetActive(controlsWinPose, false);
    }

    /// <summary>
    /// Null entries in an array are skipped, but the array itself must be assigned, because foreach
    /// over a null array throws.
    /// </summary>
    void SetActive(GameObject[] obj, bool val)
    {
        foreach (var item in obj)
        {
            if(item != null)
            {
                item.SetActive(val);
            }
        }
    }
}
