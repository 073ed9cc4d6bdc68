/*
 * Acts as one entry in the win-pose list, set up by GarageWinPoseMenu through Initialize with a
 * WinPose, a profile index, the shared dummy mech and an onEquip callback. Hovering or selecting
 * previews the pose on the dummy. Clicking stores the pose and the dummy's current facing in the
 * profile, saves, and calls onEquip so the menu re-marks the equipped entry.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WinPoseEquipButton : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{
    public Text displayName;
    public Image bg;
    public GameObject equippedIcon;
    public WinPose winPoseData;
    PlayerLoadout dummyMechLoadout;
    PlayerBodyParts dummyMechBodyParts;
    Animator dummyMechAnimator;

    int _targetMechIndex;
    public int targetMechIndex
    {
        get { return _targetMechIndex; }
        private set { _targetMechIndex = value; }
    }
    public MechProfile targetProfile
    {
        get { return Profile.Instance.mechProfiles[_targetMechIndex]; }
    }

    public Action onEquip;

    /// <summary>
    /// When equipped, the icon is shown with the background at full opacity; otherwise the icon is
    /// hidden and the background set to 0.5.
    /// </summary>
    public void MarkAsEquipped(bool val)
    {
        equippedIcon.SetActive(val);
        if(val)
        {
            bg.color = Utility.AdjustColorOpacity(bg.color, 1);
        }
        else
        {
            bg.color = Utility.AdjustColorOpacity(bg.color, 0.5f);
        }
    }

    /// <summary>
    /// The parameter named gestureData holds a WinPose; += on onEquip adds to any handler already
    /// attached.
    /// </summary>
    public void Initialize(WinPose gestureData, int targetProfileIndex, Animator dummyMechAnimator, PlayerBodyParts dummyMechBodyParts, Action onEquip)
    {
        this.winPoseData = gestureData;
        this.dummyMechBodyParts = dummyMechBodyParts;
        dummyMechLoadout = dummyMechBodyParts.gameObject.GetComponent<PlayerLoadout>();

        displayName.text = gestureData.displayName;
        _targetMechIndex = targetProfileIndex;
        this.dummyMechAnimator = dummyMechAnimator;
        this.onEquip += onEquip;
    }

    public void OnClick()
    {
		if(targetProfile == null)
		{
			return;
        }

        if (winPoseData != null)
        {
            targetProfile.activeWinPose = winPoseData;
            // The facing angle saved alongside the pose is what GarageWinPoseMenu's PoseDummy
            // restores on the next showing.
            targetProfile.activeWinposeYRotation = dummyMechAnimator.transform.eulerAngles.y;
            Profile.Instance.Save();

            if(onEquip != null)
            {
                onEquip.Invoke();
            }
        }
    }

    public void OnMouseOver()
    {
		if(targetProfile == null)
		{
			return;
		}

		if(winPoseData == null)
		{ 
			return; 
		}

        // The animation plays before the hand shapes and weapon visibility are set; a null dummy
        // weapon slot is left alone.
        dummyMechAnimator.Play(winPoseData.animationName);
        dummyMechBodyParts.SetLeftHandTo(winPoseData.leftHandType);
        dummyMechBodyParts.SetRightHandTo(winPoseData.rightHandType);

        if (dummyMechLoadout.dummyLeftWeapon != null)
        {
            dummyMechLoadout.dummyLeftWeapon.SetActive(!winPoseData.hideLeftWeapon);
        }
        if (dummyMechLoadout.dummyRightWeapon != null)
        {
            dummyMechLoadout.dummyRightWeapon.SetActive(!winPoseData.hideRightWeapon);
        }
    }

    /// <summary>
    /// Selection by controller or keyboard previews exactly as a pointer entering does.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        OnMouseOver();
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
        OnMouseOver();
    }
}
