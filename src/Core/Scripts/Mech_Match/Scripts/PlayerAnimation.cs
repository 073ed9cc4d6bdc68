/*
 * Drives the player's Animator through three paths. UpdateAnimationPoses sets the locomotion blend
 * parameters, PlayAnimation and OverridePlayAnimation run one-shot actions, and HitLag pauses
 * playback. One-shot actions go through a single tracked coroutine, WaitAndEnable. It fires
 * OnStartAnimation, plays the state, waits the clip length plus any delay, then fires
 * OnFinishAnimation, clearing each delegate after it runs. BasicAnimationEvents attaches the
 * standard handlers, which lock blending at the start and restore blending, tracking, guard,
 * invincibility and hyperarmor state at the finish. Start caches sibling components, and
 * Initialize gives activeAnimationCoroutine a value before the first one-shot stops it.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimation : MonoBehaviour
{

	/// <summary>
	/// Length of one frame at 30 frames per second, about 0.0333 s.
	/// </summary>
	public const float FPS = 1f / 30;

	const string moveForward  = "moveForward";
	const string moveRight    = "moveRight";
	const string moveLeft     = "moveLeft";
	const string moveBack     = "moveBack";
	const string moveBForward = "moveBForward";
	const string moveBRight   = "moveBRight";
	const string moveBLeft    = "moveBLeft";
	const string moveBBack    = "moveBBack";
	const string moveIdle = "idle";

	/// <summary>
	/// Has no backing field: reads and writes go straight to the Animator's "isDead" bool.
	/// </summary>
	public bool isDead{
		get {return animator.GetBool("isDead");}
		set {animator.SetBool("isDead", value);}
	}

	[Header("Animation")]
	public float quickBoostDelay;

	[Header("Misc")]
	public Animator animator;

	public Animation animation;

	public System.Action OnStartAnimation;

	public System.Action OnFinishAnimation;

	public bool isBoosting;

	public bool isInHurtAnimation;

	public bool canTrack;

	public bool canPredict;

	[HideInInspector]
	public float weightY;

	float weightX, weightZ;
	float weightIdle = 1;

	public bool canBlendAnimations = true;

	/// <summary>
	/// The one-shot coroutine currently in flight; each new one-shot stops it before starting its
	/// own.
	/// </summary>
	IEnumerator activeAnimationCoroutine;

	PlayerMovement playerMovement;
	PlayerWeapon playerWeapon;
	PlayerHealth playerHealth;
	PlayerPoise playerPoise;
	PlayerPhysics playerPhysics;
	PlayerBodyParts playerBodyParts;


	void Start()
	{
		playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);
		playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
		playerHealth = Utility.GetComponent<PlayerHealth>(gameObject);
		playerPoise = Utility.GetComponent<PlayerPoise>(gameObject);
		playerPhysics = Utility.GetComponent<PlayerPhysics>(gameObject);
		playerBodyParts = Utility.GetComponent<PlayerBodyParts>(gameObject);
	}

	public void SetIsInHurtAnimation_False()
	{
		isInHurtAnimation = false;
	}

	public void Refresh()
	{
		isDead = false;
		animator.ResetTrigger("victorious");
		animator.ResetTrigger("defeated");
		OverridePlayAnimation("StandUp");
	}

	public void Initialize()
	{
		// An iterator that has not been started does not run its body, so this plays nothing and
		// fires no callbacks.
		activeAnimationCoroutine = WaitAndEnable(string.Empty, 0);
		EnableTracking();
	}

	public void OnEndRound()
	{
		UpdateAnimationPoses(Vector3.zero);
	}

	public void PlayHitLag(float duration, bool normalized)
	{
		StartCoroutine(HitLag(duration, normalized));
	}

	public void PlayAnimation(string animationName)
	{
		PlayAnimation(animationName, 0f);
	}

	public void PlayAnimation(string animationName, float extraDelay)
	{
		// Stopping the old coroutine keeps its wait from firing OnFinishAnimation during the new
		// animation. Its finish handlers stay attached, though, and run when the new one
		// completes.
		StopCoroutine(activeAnimationCoroutine);
		BasicAnimationEvents();
		activeAnimationCoroutine = WaitAndEnable(animationName, extraDelay);
		StartCoroutine(activeAnimationCoroutine);
	}

	public void PlayOverrideableAnimation(string animationName){
		PlayOverrideableAnimation (animationName, 0f);
	}

	public void PlayOverrideableAnimation(string animationName, float extraDelay){
		// Bypasses activeAnimationCoroutine and the start/finish events, so none of
		// PlayAnimation's locking applies. The 0.1 is a normalized transition length, a tenth of
		// the state's duration.
		animator.CrossFade(animationName, 0.1f, -1, 0f);
	}

	public void OverridePlayAnimation(string overrideAnim)
	{
		OverridePlayAnimation(overrideAnim, 0);
	}

	/// <summary>
	/// Runs the same steps as PlayAnimation(string, float).
	/// </summary>
	public void OverridePlayAnimation(string overrideAnim, float extraDelay)
	{
		StopCoroutine(activeAnimationCoroutine);
		BasicAnimationEvents();
		activeAnimationCoroutine = WaitAndEnable(overrideAnim, extraDelay);
		StartCoroutine(activeAnimationCoroutine);
	}

	IEnumerator WaitAndEnable(string animationName, float extraDelay)
	{
		// StartCoroutine runs this code up to the first yield immediately, so the start handlers
		// fire inside the PlayAnimation call.
		if(OnStartAnimation != null){
			OnStartAnimation();
			OnStartAnimation = null;
		}

		animator.Play(animationName, -1, 0f);

		// The clip is looked up by name. If no clip matches, the wait is only extraDelay: for
		// example, "StandUp" with a 1.2 s clip and no delay waits 1.2 s, and with no matching clip
		// waits 0 s.
		yield return new WaitForSeconds(GetClipLength(animationName) + extraDelay);
		if(OnFinishAnimation != null){
			OnFinishAnimation();
			OnFinishAnimation = null;
		}
	}

	public void PlayJump()
	{
		if (canBlendAnimations)
			PlayAnimation("qbUp", quickBoostDelay);
		else
			PlayAnimation("qbCancelUp", quickBoostDelay);
		// Sets the vertical blend to full up. Later UpdateAnimationPoses calls ease it back with
		// their lerps.
		weightY = 1;
	}

	public void UpdateAnimationPoses(Vector3 moveDir)
	{
		bool hasMovement = false;
		bool isGrounded = playerPhysics.grounded;

		// The 0.125 threshold is applied to the raw input, before any normalizing.
		if(moveDir.magnitude > 0.125f){
			hasMovement = true;
		}

		if (isBoosting)
		{
			// While boosting, a small input such as (0.3, 0, 0) becomes (1, 0, 0), so the blend
			// reaches full strength. A zero vector stays zero.
			moveDir.Normalize();
		}

		// On the ground weightY eases toward 0.5 ten times faster than in the air. At 60 fps it
		// closes 1/6 of the gap per frame, so 1 becomes about 0.917 after one frame.
		if (isGrounded){
			weightY = Mathf.Lerp(weightY, 0.5f, Time.deltaTime * 10);
		}else if(moveDir.y > 0){
			weightY = Mathf.Lerp(weightY, 1f, Time.deltaTime);
		}else{
			weightY = Mathf.Lerp(weightY, 0, Time.deltaTime);
		}
		weightX = Mathf.Abs(moveDir.x) * 0.5f;
		weightZ = Mathf.Abs(moveDir.z) * 0.5f;
		weightIdle -= weightX;
		weightIdle -= weightZ;

		animator.SetBool("isBoosting", isBoosting);

		animator.SetFloat("xMove", moveDir.x);
		animator.SetFloat("zMove", moveDir.z);
		animator.SetFloat("yMove", weightY);

		animator.SetBool("hasMovement", hasMovement);
	}

	public void QuickBoostInDirection(Vector3 moveDir)
	{
		// Ceil of the absolute value turns any nonzero component into 1 and leaves 0 as 0: (0.3,
		// 0, -0.7) gives 1 for weightX and 1 for weightY.
		weightX = Mathf.Ceil(Mathf.Abs(moveDir.x));
		weightY = Mathf.Ceil(Mathf.Abs(moveDir.z));

		animator.SetFloat("xDodge", moveDir.x);
		animator.SetFloat("zDodge", moveDir.z);

		if (canBlendAnimations)
			PlayAnimation("qb", quickBoostDelay);
		else
			PlayAnimation("qbCancel", quickBoostDelay);
	}

	public float GetClipLength(string name)
	{
		float length = 0;

		RuntimeAnimatorController c = animator.runtimeAnimatorController;
		// If several clips share the name, the last one wins. If none match, the method returns 0.
		for (int i = 0; i < c.animationClips.Length; i++)
		{
			if (c.animationClips[i].name == name)
				length = c.animationClips[i].length;
		}

		return length;
	}

	public void PlayShake()
	{
		// Stopping first makes the shake restart from its beginning even if it is already playing.
		animation.Stop();
		animation.Play("PlayerShake");
	}

	IEnumerator HitLag(float duration, bool normalized)
	{
		// Real time ignores Time.timeScale, so the pause lasts the same wall-clock time even in
		// slow motion.
		float start = Time.realtimeSinceStartup;
		Vector3 savedVelocity = GetComponent<Rigidbody>().velocity;
		PauseAnimationState(normalized);

		while (Time.realtimeSinceStartup < start + duration)
			yield return null;

		ResumeAnimationState(duration, normalized, savedVelocity);
	}

	public void PauseAnimationState(bool normalized)
	{
		// With normalized set, physics is frozen as well. Otherwise only the Animator stops.
		if (normalized)
		{
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().isKinematic = true;
		}
		animator.speed = 0;
	}

	public void ResumeAnimationState(float duration, bool normalized, Vector3 savedVelocity)
	{
		if (normalized)
		{
			GetComponent<Rigidbody>().isKinematic = false;
			// The body was zeroed before going kinematic, so a VelocityChange of the saved value
			// restores the velocity it had before the lag.
			GetComponent<Rigidbody>().AddForce(savedVelocity, ForceMode.VelocityChange);
			AnimatorStateInfo currState = animator.GetCurrentAnimatorStateInfo(0);
			AnimatorClipInfo currClip = animator.GetCurrentAnimatorClipInfo(0)[0];
			float normalizedTime = currState.normalizedTime;

			animator.speed = 1;
			// Skips the clip ahead by the paused time so it ends on schedule. For example,
			// normalizedTime 0.4, duration 0.1 and a 1 s clip resume at 0.5.
			animator.Play(currClip.clip.name, 0, normalizedTime + duration / currClip.clip.length);
		}
		else
			animator.speed = 1;
	}

	public void EnableAnimation()
	{
		canBlendAnimations = true;
		// Putting movement back to Neutral also lets PlayerBoost's regen delay resume counting
		// down.
		playerMovement.movementState = PlayerMovement.MovementState.Neutral;
	}

	public void DisableAnimation()
	{
		canBlendAnimations = false;
	}

	public void EnableTracking()
	{
		canTrack = true;
	}

	public void DisableTracking()
	{
		canTrack = false;
	}

	public void EnablePredicting()
	{
		canPredict = true;
	}

	public void DisablePredicting()
	{
		canPredict = false;
	}

	public void EnableMirroring()
	{
		animator.SetBool("isMirrored", true);
	}

	public void DisableMirroring()
	{
		animator.SetBool("isMirrored", false);
	}

	/// <summary>
	/// Runs the pending finish handlers now and clears them, so the running coroutine finds nothing
	/// to fire when its wait ends.
	/// </summary>
	public void OverrideAnimationRestriction(){
		if(OnFinishAnimation != null){
			OnFinishAnimation();
			OnFinishAnimation = null;
		}
		EnableAnimation();
	}

	/// <summary>
	/// Uses +=, so each call adds another copy of every handler to whatever is already attached.
	/// </summary>
	void BasicAnimationEvents(){
		OnStartAnimation += DisableAnimation;
		OnStartAnimation += EnableTracking;
		OnStartAnimation += playerMovement.DisableWeaponColliders;
		OnStartAnimation += playerMovement.DeactivateBoost;

		OnFinishAnimation += EnableAnimation;
		OnFinishAnimation += EnableTracking;
		OnFinishAnimation += DisablePredicting;
		OnFinishAnimation += playerMovement.DisableWeaponColliders;
		OnFinishAnimation += playerHealth.DisableGuard;
		OnFinishAnimation += playerHealth.DisableInvincible;
		OnFinishAnimation += playerPoise.DisableHyperarmor;
	}

	public void ClearAnimationEvents(){
		// Drops the handlers without running them, so anything a start handler disabled, such as
		// blending, stays that way until something else re-enables it.
		OnStartAnimation = null;
		OnFinishAnimation = null;
	}

	public void SetLeftHandTo(Gesture.HandType handType)
	{
		playerBodyParts.SetLeftHandTo(handType);
	}

	public void SetRightHandTo(Gesture.HandType handType)
	{
		playerBodyParts.SetRightHandTo(handType);
	}

	public void SetHandsToGesture(Gesture gestureData){
		SetLeftHandTo(gestureData.leftHandType);
		SetRightHandTo(gestureData.rightHandType);
	}

	public void ForceHandsToDefault()
	{
		SetLeftHandTo(Gesture.HandType.fist);
		SetRightHandTo(Gesture.HandType.fist);
	}

}
