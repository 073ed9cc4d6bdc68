using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one player's camera. This object's localPosition is eased toward an offset, while
/// mainCameraBase is moved to the follow target each step, so the offsets are applied relative to
/// that pivot.
/// </summary>
public class UIGameCamera : MonoBehaviour {

	/// <summary>
	/// Which player is this camera intended for.
	/// </summary>
	public int cameraPlayerID;

	/// <summary>
	/// If true, the offsets will be calculated from a different Vector3.
	/// </summary>
	public bool altOffsetNear;

	/// <summary>
	/// If true, the Camera will smoothly follow the player
	/// when the primary target moves.
	/// </summary>
	public bool smoothFollowing;

	/// <summary>
	/// If true, the camera likewise will use smooth look
	/// when the primary target rotates.
	/// </summary>
	public bool smoothTargeting;

	/// <summary>
	/// If true, the Camera's rotation takes priority over the
	/// follow target's rotation. Motion and Aim is reversed.
	/// 
	/// Used for debugging collisions.
	/// </summary>
	public bool invertMasterLook;

	/// <summary>
	/// Whether the camera allows input detection.
	/// </summary>
	[Header("Flags")]
	public bool allowInput = true;

	[Header("Tracking")]
	/// <summary>
	/// Generic Follow speed.
	/// </summary>
	public float followRate;

	/// <summary>
	/// Rotation speed while not locked on.
	/// </summary>
	public float lookRate;

	/// <summary>
	/// Rotation speed while locked on.
	/// </summary>
	public float lockLookRate;

	[Header("Offsets")]
	/// <summary>
	/// Default offset while not locked on.
	/// </summary>
	public Vector3 offsetFree;

	/// <summary>
	/// Offset for the camera when it's close to the target.
	/// </summary>
	public Vector3 offsetLockedNear;

	/// <summary>
	/// Alternative offset for the camera when it's close to the target.
	/// </summary>
	public Vector3 offsetLockedNear2;

	/// <summary>
	/// Offset for the camera when it's far from the target.
	/// </summary>
	public Vector3 offsetLockedFar;

	[Header("Locking")]
	/// <summary>
	/// Regulates how much additional dynamic distance
	/// clamping should occur using the returning
	/// current follow target distance.
	/// </summary>
	public float lockDistanceMin;

	/// <summary>
	/// Regulates how much additional dynamic distance
	/// clamping should occur using the returning
	/// current follow target distance.
	/// </summary>
	public float lockDistanceMax;

	[Header("Options Modifiers")]
	/// <summary>
	/// Distance multiplier option. By default, this is
	/// determined by Settings.CameraDistanceModifier.
	/// </summary>
	public float distanceOptionModifier = 1.0f;

	/// <summary>
	/// Follow speed multiplier option.
	/// </summary>
	public float followOptionModifer = 1.0f;

	/// <summary>
	/// Rotation speed multiplier option.
	/// </summary>
	public float lookOptionModifier = 1.0f;

	[Header("Misc")]
	public Camera mainCamera;
	public Image lockSprite;
	public SmoothMouseLook smoothMouse;
	public UIGameSpeedLines speedLines;
	public UIGameCanvas playerCanvas;
	public Transform mainCameraBase; // dependent camera offset

	private bool initialized;
	/// <summary>
	/// This field hides the inherited Behaviour.enabled, so SetEnabled only gates FixedUpdate. It
	/// does not stop the component, and isActiveAndEnabled does not read it.
	/// </summary>
	private bool enabled;
	private bool unlocking;
	private float followDistance;
	private float yDifference;
	private Vector3 currentPos;
	private Quaternion currentRot;
	private Quaternion currentBaseRot;
	private Vector3 offsetCurrent;
	/// <summary>
	/// Nullable so the inspector field of view is captured only once. ApplySplitScreen runs again
	/// after every pause, and a base of 60 always gives 75 for three players rather than growing
	/// each time.
	/// </summary>
	private float? baseFieldOfView;
	private Coroutine unlockRoutine;
	private Coroutine findRoutine;

	private Transform followTarget;
	private Transform lockTarget;

	/// <summary>
	/// Is the camera currently tracking a locked on target?
	/// </summary>
	public bool isLockedOn {
		get {
			return lockTarget != null;
		}
	}

	/// <summary>
	/// Used to identify boosting on the main screen intro.
	/// </summary>
	[HideInInspector]
	public bool boosting = false;

	[HideInInspector]
	public bool isDead = false;

	/// <summary>
	/// The amount of delay between a target killing
	/// and start unlocking.
	/// </summary>
	public float deadTargetUnlockDelay = 0.2f;

	#region Player Components

	private PlayerNetwork followTargetNetwork;
	private PlayerCamera followTargetCamera;
	private PlayerWeapon followTargetWeapon;
	private PlayerMovement followTargetMovement;
	private PlayerAnimation followTargetAnimation;
	private PlayerHealth followTargetHealth;

	/// <summary>
	/// Current lock target's health reference.
	/// </summary>
	private PlayerHealth lockTargetHealth;

	#endregion

	/// <summary>
	/// Called via SetCameraMultiplayerBase(). Overrides the
	/// currently cached player number.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetCameraPlayerNumber(int id) {
		cameraPlayerID = id;

		// ApplySplitScreen reads followTargetNetwork and followTarget, so Initialize must have run
		// before this is called in split screen.
		if (GameSession.Instance.mpType == MultiplayerType.Singleplayer) {
			InitializeCameras ();
		}
		else if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen) {
			ApplySplitScreen ();
		}
	}

	/// <summary>
	/// Initializes this camera. Called by PlayerCamera.
	/// </summary>
	public void Initialize(Transform target) {
		enabled = true;
		allowInput = true;
		followTarget = target;
		initialized = true;
		lockTarget = null;

		followTargetNetwork = Utility.GetComponent<PlayerNetwork>(target.gameObject);
		followTargetCamera = Utility.GetComponent<PlayerCamera>(target.gameObject);
		followTargetWeapon = Utility.GetComponent<PlayerWeapon>(target.gameObject);
		followTargetMovement = Utility.GetComponent<PlayerMovement>(target.gameObject);
		followTargetAnimation = Utility.GetComponent<PlayerAnimation> (target.gameObject);
		followTargetHealth = Utility.GetComponent<PlayerHealth>(target.gameObject);
		speedLines.Initialize (followTarget.gameObject);

		ApplySettings();

		// Assign settings to variables.
		smoothFollowing = Settings.CameraSmoothingFollow;
		smoothTargeting = Settings.CameraSmoothingLook;

		// Both handlers run on every in-game pause, so changed options and the viewport take
		// effect on resume.
		GameMain.Interface.onInGamePause += ApplySettings;
		GameMain.Interface.onInGamePause += ReapplySplitScreen;

		mainCamera.depthTextureMode = DepthTextureMode.Depth;
	}

	/// <summary>
	/// Applies the split screen viewport after each pause overlay.
	/// </summary>
	private void ReapplySplitScreen() {
		if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen) {
			ApplySplitScreen ();
		}
	}

	/// <summary>
	/// Updates the sensitivities.
	/// </summary>
	private void ApplySettings() {
		// Update modifiers if changed in settings.
		distanceOptionModifier = Settings.CameraDistanceModifier;
		lookOptionModifier = Settings.CameraSnappinessModifier;
		followOptionModifer = Settings.CameraSnappinessModifier;
	}

	/// <summary>
	/// Sets the enabled flag.
	/// </summary>
	/// <param name="val">If set to <c>true</c> enables the camera.</param>
	public void SetEnabled(bool val) {
		enabled = val;
	}

	/// <summary>
	/// Initializes the cameras during a Single player context.
	/// </summary>
	private void InitializeCameras() {
	}

	/// <summary>
	/// Initializes the cameras during a multiplayer context.
	/// </summary>
	private void ApplySplitScreen() {
		Camera cam = Utility.GetComponent<Camera> (gameObject);

		int playerNumber = followTargetNetwork.playerNumber;

		// These indicate the start point for the viewport.
		// Therefore, (0 or 0.5, 0 or 0.5) means bottom left corner,
		// and (0 or 0.5, 0.5) means the top left corner.
		float x = 0;
		float y = 0;

		// These cover half of the width and height for a single-quadrant
		// viewport. If you need to cover the entire screen, you can
		// use 1, 1.
		float width = 1;
		float height = 1;

		altOffsetNear = Settings.AlternateCameraOffset;

		if (baseFieldOfView == null) {
			baseFieldOfView = cam.fieldOfView;
		}

		// Viewport rects start at the bottom-left corner. A player ID outside the handled cases
		// keeps the full-screen 1x1 rect with two players, or the bottom-left quarter with three
		// or four.
		if (GameSession.Instance.humanPlayers == 2) { // Only two players
			// With SplitScreenType.Vertical the screens are stacked: player 0 is on top (y 0.5)
			// and player 1 is below.
			if (GameSession.Instance.splitScreenType == SplitScreenType.Vertical) {
				// Horizontal split-screen
				if (cameraPlayerID == 0) {
					height = 0.5f;
					y = 0.5f;
				} else if (cameraPlayerID == 1) {
					height = 0.5f;
					y = 0.0f;
				}

				playerCanvas.ApplyCanvasViewportScaling (0.75f);
			} else {
				// Vertical split-screen
				if (cameraPlayerID == 0) {
					width = 0.5f;
					x = 0.0f;
				} else if (cameraPlayerID == 1) {
					width = 0.5f;
					x = 0.5f;
				}

				playerCanvas.ApplyCanvasViewportScaling (0.8f);
			}
		} else if (GameSession.Instance.humanPlayers == 3) { // Three players
			// if there are odds numbers, putting P1 in Q2 can produce weird-looking screens
			// since it covers exactly 50% width and height.
			width = 0.5f;
			height = 0.5f;

			// Player 1 is top-left and player 2 is top-right. Player 3's quarter-width rect starts
			// at x 0.25, so it spans 0.25 to 0.75 and is centred along the bottom.
			if (cameraPlayerID == 0) { // P1
				y = 0.5f;
			} else if (cameraPlayerID == 1) { // P2
				x = 0.5f;
				y = 0.5f;
			} else if (cameraPlayerID == 2) { // P3
				// P3 makes the third quadrant, however the viewport
				// definition covers the space from the bottom left corner,
				// not the top left corner, which explains the 0.25 value here.
				x = 0.25f;
			}

			cam.fieldOfView = baseFieldOfView.Value + 15.0f; // Zoom out a bit

			playerCanvas.ApplyCanvasViewportScaling (0.65f);
		} else if (GameSession.Instance.humanPlayers == 4) { // Four players
			// These go straight forward.
			width = 0.5f;
			height = 0.5f;

			if (cameraPlayerID == 0) {
				y = 0.5f;
			} else if (cameraPlayerID == 1) {
				x = 0.5f;
				y = 0.5f;
			} else if (cameraPlayerID == 2) {
				// Doing nothing here - gives us the default viewport layout,
				// I just wanted to put this in so I won't forget.
			} else if (cameraPlayerID == 3) {
				x = 0.5f;
			}

			cam.fieldOfView = baseFieldOfView.Value + 30.0f; // Zoom out a bit

			playerCanvas.ApplyCanvasViewportScaling (0.65f);
		}

		// Apply rect settings and rename objects.
		cam.rect = new Rect (x, y, width, height);
		mainCameraBase.gameObject.name = followTarget.gameObject.name + " Camera Base";
		gameObject.name = followTarget.gameObject.name + " Camera";
		// Unparented so the pivot moves only in world space. Follow sets its world position every
		// step.
		mainCameraBase.SetParent (null);
	}

	/// <summary>
	/// Call to avoid abrupt lock-off results.
	/// </summary>
	/// <param name="target">Target.</param>
	public void SetLockTarget(Transform target) {
		// Checks the component's real enabled state, not the private enabled field.
		if (!isActiveAndEnabled) return;

		// Stops any pending delayed retarget so it cannot overwrite the target chosen here.
		if (unlocking) {
			if (unlockRoutine != null) StopCoroutine (unlockRoutine);
			if (findRoutine != null) StopCoroutine (findRoutine);
			unlocking = false;
		}

		// Clearing the lock hands rotation back to mouse look. It drives the follow target when
		// invertMasterLook is set, otherwise its own transform.
		if (target == null) {
			if (invertMasterLook) {
				smoothMouse.targetTransform = followTarget.transform;
			} else {
				smoothMouse.targetTransform = smoothMouse.transform;
			}
			smoothMouse.enabled = true;

			lockTarget = null;
			lockTargetHealth = null;
			playerCanvas.statsDisplay.SetTarget (null);
		} else {
			// Mouse look is off while locked; Look sets the rotation and passes it on through
			// ApplyRotation.
			smoothMouse.targetTransform = null;
			smoothMouse.enabled = false;

			lockTarget = target;
			lockTargetHealth = Utility.GetComponent<PlayerHealth> (lockTarget.gameObject);
			playerCanvas.statsDisplay.SetTarget (lockTarget.gameObject);
		}
	}

	// Both follow and aim are in fixed update now since
	// they both involve a rigidbody.

	private void FixedUpdate() {
		if (!initialized)
			return;

		if (!enabled)
			return;

		if (followTarget == null) {
			return;
		}

		// Find a new target if possible, if the lock target dies.
		if (!GameMain.Logic.gameOver && lockTargetHealth != null && 
			!lockTargetHealth.Alive && !unlocking) {
			// The unlocking flag keeps this from starting a new timer on every fixed step while
			// one is already waiting.
			StartUnlockTimer ();
		}

		// ClampDistance must run first. Look (via GetMidpoint) and Follow both read the
		// followDistance it stores.
		ClampDistance ();
		Look (); // Do this before follow  for smoother movement!
		Follow ();
	}


	private void ClampDistance() {
		if (lockTarget == null)
			return;

		if (followTarget == null) {
			SetLockTarget (null);
			return;
		}

		followDistance = Vector3.Distance (lockTarget.position, followTarget.position);
		followDistance = Mathf.Clamp (followDistance, 0, Mathf.Infinity);

		yDifference = Mathf.Abs (lockTarget.transform.position.y - followTarget.transform.position.y);
		yDifference = Mathf.Clamp (yDifference, 0, Mathf.Infinity);
	}

	/// <summary>
	/// Main follow function. Follows the movement
	/// of its parent GameObject.
	/// </summary>
	private void Follow() {
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep. For example 0.02 * 5 * 1
		// = 0.1 closes 10% of the gap per step, and a product of 1 or more snaps to the target.
		float lerpSpeed = Time.deltaTime * followRate * followOptionModifer;

		// Free-Look follow mode
		if (!isLockedOn) {
			if (invertMasterLook) {
				Vector3 newPos = followTarget.position;
				newPos += followTarget.forward * -15.0f;
				newPos += followTarget.up * 5.0f;
				transform.position = newPos;
				// Returning here leaves mainCameraBase where it was.
				return;
			} else {
				Vector3 newPos = followTarget.position;

				if (smoothFollowing) {
					currentPos = Vector3.Lerp (currentPos, newPos, lerpSpeed);
				} else {
					currentPos = newPos;
				}

				// Base position lerping
				transform.localPosition = Vector3.Lerp (transform.localPosition, offsetFree * distanceOptionModifier, lerpSpeed);
			}
		} else { // Lock-on follow mode
			Vector3 newPos = followTarget.position;

			if (smoothFollowing) {
				currentPos = Vector3.Lerp (mainCameraBase.position, newPos, lerpSpeed);
			} else {
				currentPos = newPos;
			}
				
			if (!altOffsetNear) {
				// Blend factor: with min 5, distance 15 and max 40, (5 + 15) / 40 = 0.5 gives the
				// halfway offset between near and far. lockDistanceMax must be nonzero.
				offsetCurrent = Vector3.Lerp (offsetLockedNear, offsetLockedFar, Mathf.Clamp ((lockDistanceMin + followDistance) / lockDistanceMax, 0, 1));
			} else {
				offsetCurrent = Vector3.Lerp (offsetLockedNear2, offsetLockedFar, Mathf.Clamp ((lockDistanceMin + followDistance) / lockDistanceMax, 0, 1));
			}
				
			// Base position lerping
			transform.localPosition = Vector3.Lerp (transform.localPosition, offsetCurrent * distanceOptionModifier, lerpSpeed);
		}

		// Finally, assign the current position plus the pivot offset.
		mainCameraBase.position = currentPos;
	}

	/// <summary>
	/// Main function that translates mouse Input movement to gameplay.
	/// </summary>
	private void Look() {
		if (!isLockedOn) { // Not locked on
			if (invertMasterLook) {
				transform.rotation = followTarget.transform.rotation;
			} else {
				float lerpSpeedRot = Time.deltaTime * lookRate * lookOptionModifier;

				// Aim and rotate, however if we're walking on anything that's neither tilted
				// towards the forward direction or sideways, then lock the rotations of each
				// axis, so center the other axes.
				if (followTarget.GetComponent<PlayerAnimation> ().canTrack && followTargetHealth.Alive) {
					Vector3 v3camera = transform.eulerAngles;

					// The ground will be interpreted differently not using this config
					if (followTargetMovement.groundCollider.isGrounded && followTargetAnimation.canBlendAnimations) {
						v3camera.x = 0;
						v3camera.z = 0;
					}

					Quaternion qRot = Quaternion.Euler( v3camera );

					followTarget.rotation = Quaternion.Lerp(followTarget.rotation, qRot, lerpSpeedRot);
				}

				currentRot = Quaternion.Lerp (currentRot, mainCameraBase.rotation, lerpSpeedRot);
				transform.rotation = currentRot;
			}
		} else { // Lock-on
			float lerpSpeedRot = Time.deltaTime * lockLookRate * lookOptionModifier;

			if (followTarget.GetComponent<PlayerAnimation>().canTrack && followTargetHealth.Alive) {
				Quaternion qRot;

				if (followTarget.GetComponent<PlayerAnimation> ().canPredict) {
					qRot = Quaternion.LookRotation (Utility.GetPredictiveAim(followTarget.GetComponent<Rigidbody>(), 100.0f, lockTarget.GetComponent<Rigidbody>(), Mathf.Infinity) - followTarget.position);
				} else { // Outside the environment, don't do anything that's too predictive.
					qRot = Quaternion.LookRotation (lockTarget.position - followTarget.position);
				}

				Vector3 v3camera = qRot.eulerAngles;

				WeaponLogic wl = followTargetWeapon.GetActiveWeaponRoot ().GetComponent<WeaponLogic> ();
				WeaponBlocking wb = followTargetWeapon.GetActiveWeaponRoot ().GetComponent<WeaponBlocking> ();

				bool isAttacking = false;
				bool isBlocking = false;

				if (wb != null) {
					isBlocking = wb.isBlocking;
				}

				if (wl != null) {
					isAttacking = !wl.isIdle;
				}

				// While blocking or attacking, pitch and roll toward the target are kept, so the
				// player can tilt to face it.
				if (followTargetMovement.groundCollider.isGrounded && followTargetAnimation.canBlendAnimations && !isBlocking && !isAttacking) {
					v3camera.x = 0;
					v3camera.z = 0;
				}

				Quaternion qRotLocked2 = Quaternion.Euler (v3camera);

				followTarget.rotation = Quaternion.Lerp (followTarget.rotation, qRotLocked2, lerpSpeedRot);
			} else if (!followTargetHealth.Alive && !isDead) {
				// Compensate for death falling
				Vector3 v3camera = transform.eulerAngles;
				v3camera.x = 0;
				v3camera.z = 0;
				Quaternion qRotLocked2 = Quaternion.Euler (v3camera);
				followTarget.rotation = qRotLocked2;
				isDead = true;
			}

			// The camera aims at the midpoint while the pivot aims at the lock target. Both use
			// the player's up vector so the view rolls with the player.
			if (smoothTargeting) {
				Quaternion qRot = Quaternion.LookRotation (GetMidpoint() - transform.position, followTarget.up);
				// Somewhat manual to request a special up vector.
				Quaternion qRotBase = Quaternion.LookRotation (lockTarget.position - mainCameraBase.position, followTarget.up);

				currentRot = Quaternion.Lerp (currentRot, qRot, lerpSpeedRot);
				currentBaseRot = Quaternion.Lerp (currentBaseRot, qRotBase, lerpSpeedRot);

				transform.rotation = currentRot;
				mainCameraBase.rotation = currentBaseRot;
			} else {
				transform.LookAt (GetMidpoint(), followTarget.up);
				// Somewhat manual to request a special up vector.
				mainCameraBase.LookAt(lockTarget.position, followTarget.up);
			}

			smoothMouse.ApplyRotation (transform.localEulerAngles, followTarget.forward);
		}
	}

	/// <summary>
	/// Returns a midpoint between the player and the locked target.
	/// </summary>
	/// <returns>The midpoint.</returns>
	private Vector3 GetMidpoint() {
		Vector3 direction = lockTarget.position - followTarget.position;
		direction.Normalize ();

		// The aim point slides from 50% of the way to the target when close down to 10% when far.
		// With distance 20 and blend 0.5 the modifier is 0.3, giving a point 6 units out. If both
		// positions coincide, the direction is zero and the player position is returned.
		float midpointModifier = Mathf.Lerp (0.5f, 0.1f, Mathf.Clamp ((lockDistanceMin + followDistance) / lockDistanceMax, 0, 1));
		Vector3 finalPoint = followTarget.position + direction * followDistance * midpointModifier;

		return finalPoint;
	}

	/// <summary>
	/// Grant a grace period before attempting to find a new
	/// lock-on target.
	/// </summary>
	private IEnumerator FindLockOnTarget() {
		unlocking = true;

		// This grace period comes on top of deadTargetUnlockDelay, so with the defaults it is 0.7
		// s from death to retarget.
		yield return new WaitForSeconds (0.5f);

		List<Game.LocalPlayer> targets = GameMain.Players.GetLivingNonTeamMembers (followTargetNetwork.teamNumber);

		Transform closestView = null;
		Transform closestPos = null;
		float closestViewDistance = Mathf.Infinity;
		float closestPosDistance = Mathf.Infinity;

		foreach (Game.LocalPlayer lp in targets) {
			if (lp.gameObject == null) {
				continue;
			}

			Transform t = lp.gameObject.transform;

			// We can either do the most logical by finding the one
			// closest to the camera, or the one closest to the player.
			// This is by viewport.
			Vector2 v2 = mainCamera.WorldToViewportPoint (t.position);
			Vector2 screenCenter = new Vector2 (0.5f, 0.5f);
			float distToCenter = Vector2.Distance (v2, screenCenter);

			// We must read from a LOCKED SCREEN, and not from the gameplay screen, since
			// some judging must be made from a colud of potential targets.
			if (distToCenter < closestViewDistance) {
				closestView = t;
				closestViewDistance = distToCenter;
			}

			// This is by game distance.
			float distFromPlayer = Vector3.Distance (t.position, followTarget.position);

			if (distFromPlayer < closestPosDistance) {
				closestPos = t;
				closestPosDistance = distFromPlayer;
			}
		}

		if (closestView != null) {
			// The lock change goes through the player's movement component, not straight to this
			// camera.
			followTargetMovement.SetLockTarget (closestView);
		} else if (closestPos != null) {
			followTargetMovement.SetLockTarget (closestPos);
		} else {
			followTargetMovement.SetLockTarget (null);
		}

		unlocking = false;
	}

	private void StartUnlockTimer() {
		// Set before the coroutine starts so the next FixedUpdate sees it and does not start a
		// second timer.
		unlocking = true;
		unlockRoutine = StartCoroutine (UnlockCoroutine ());
	}

	private IEnumerator UnlockCoroutine() {
		yield return new WaitForSeconds (deadTargetUnlockDelay);

		// Rechecked after the delay. If the target is alive again or the lock was cleared, nothing
		// is retargeted.
		if (lockTargetHealth != null && !lockTargetHealth.Alive) {
			findRoutine = StartCoroutine (FindLockOnTarget ());
		} else {
			unlocking = false;
		}
	}
}
