/*
 * Shows a mech that is not being played. LoadProfile builds it from a profile through
 * PlayerLoadout, colors it, removes the boosters if they are disabled, moves every child object to
 * the 3DObjects layer, clears the weapon trails and plays a pose picked at random. Start does this
 * on its own only when the loadout forces its preset; otherwise a caller must call LoadProfile.
 * SetAnimationTo instead plays a win pose by name and shows or hides the weapons as that pose
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class DummyMechPreview : MonoBehaviour
{
    public BoosterParticle boosterParticle;
    public PlayerLoadout playerLoadout;
    public Animator animator;

    [Header("Poses")]
    public bool enableBoosters;
    public bool mirrorPose;
    /// <summary>
    /// Matched to poseIndices by position; a chosen position with no entry here leaves the current
    /// rotation unchanged.
    /// </summary>
    public Vector3[] poseRotationModifier;

    [Header("Pose Indices")]
    public int[] poseIndices;

    /// <summary>
    /// Special values for the animator's index parameter, as passed to SetPose.
    /// </summary>
    public const int LosePoseIndex = -1;
    public const int ArcadePoseIndex = 1000;

    public bool applyPoses = true;


    // Use this for initialization
    void Start ()
    {
        if (playerLoadout.forceUsePreset)
        {
            LoadProfile(playerLoadout.preset.ToMechProfile());
        }
    }

    public void LoadProfile(MechProfile mechProfile)
    {
        playerLoadout.InitializeAsDummy(mechProfile);
        playerLoadout.ColorizeDummyParts();

        if (enableBoosters)
        {
        }
        else
        {
            boosterParticle.DestroyBoosters();
        }
            
        // Runs after InitializeAsDummy, so child objects created while building the loadout are
        // moved to the layer too.
        SetLayers(gameObject);

        DisableWeaponTrails();

        if (applyPoses)
        {
            // One random position serves both arrays, which pairs each pose with its rotation.
            // With poseIndices {3, 7} and a single rotation, position 1 plays pose 7 and keeps the
            // existing rotation.
            int index = poseIndices.RandomIndex();

            SetPose(poseIndices[index]);

            if (poseRotationModifier.IsValidIndex(index))
            {
                animator.gameObject.transform.localEulerAngles = poseRotationModifier[index];
            }
        }
        
    }

    /// <summary>
    /// Index and mirror are set before the trigger fires, so the transition sees the new values.
    /// </summary>
    public void SetPose(int index)
    {
        animator.SetInteger("index", index);
        animator.SetBool("mirror", mirrorPose);
        animator.SetTrigger("transition");
    }

    /// <summary>
    /// Replaces only the world yaw and keeps the current pitch and roll.
    /// </summary>
    public void SetRotation(float targetY)
    {
        var eulerAngle = transform.eulerAngles;
        eulerAngle.y = targetY;
        transform.eulerAngles = eulerAngle;
    }

    public void SetAnimationTo(WinPose winPoseData)
    {
        animator.Play(winPoseData.animationName);
        UseWinposeWeaponSettings(winPoseData);
    }

    /// <summary>
    /// Each weapon stays visible unless the pose hides it; a missing dummy weapon is skipped.
    /// </summary>
    private void UseWinposeWeaponSettings(WinPose winPoseData)
    {
        if (playerLoadout.dummyLeftWeapon!=null)
        {
            playerLoadout.dummyLeftWeapon.gameObject.SetActive(!winPoseData.hideLeftWeapon);
        }

        if (playerLoadout.dummyRightWeapon!=null)
        {
            playerLoadout.dummyRightWeapon.gameObject.SetActive(!winPoseData.hideRightWeapon);
        }
    }

    /// <summary>
    /// Recurses depth first through every descendant but leaves obj itself on its current layer.
    /// </summary>
    void SetLayers(GameObject obj)
	{
		for (int i = 0; i<obj.transform.childCount; i++)
		{
			Transform child = obj.transform.GetChild(i);
			child.gameObject.layer = LayerMask.NameToLayer("3DObjects");
			SetLayers(child.gameObject);
		}
	}

    void DisableWeaponTrails()
    {
        // Called without includeInactive, so trails on inactive objects are not found and are not
        // cleared.
        MeleeWeaponTrail[] trails = gameObject.GetComponentsInChildren<MeleeWeaponTrail>();

        foreach(MeleeWeaponTrail trail in trails)
        {
            trail.SetToClear();
        }
    }
}
