/*
 * Drives a yaw and pitch target from PlayerInput's camera axes and Turn, and each frame eases the
 * applied angles toward it at a rate set by smoothing. Pitch stays between minPitch and maxPitch.
 * Update stays idle until Initialize, or the fields, supply both an input and a target.
 */
using UnityEngine;

public class SmoothMouseLook : MonoBehaviour
{
	public Transform targetTransform;
	public float lookSpeed = 12f;
	public float smoothing = 15f;
	public float minPitch = -60f;
	public float maxPitch = 60f;

	private PlayerInput playerInput;
	private float yaw;
	private float pitch;
	private float currentYaw;
	private float currentPitch;

	public void Initialize( Transform target, PlayerInput input, Transform reference )
	{
		targetTransform = target;
		playerInput = input;

		Vector3 euler = reference.eulerAngles;
		yaw = currentYaw = euler.y;
		// Euler x runs 0 to 360; NormalizeAngle turns 350 into -10 so it compares with the pitch
		// limits.
		pitch = currentPitch = NormalizeAngle( euler.x );
	}

	// Keeps the free look where the lock-on camera left it.
	public void ApplyRotation( Vector3 euler, Vector3 forward )
	{
		yaw = currentYaw = Quaternion.LookRotation( forward ).eulerAngles.y;
		pitch = currentPitch = Mathf.Clamp( NormalizeAngle( euler.x ), minPitch, maxPitch );
	}

	public void Turn( int direction )
	{
		// Changes only the target yaw and scales by deltaTime, so it suits one call per frame
		// while turning.
		yaw += direction * Settings.MouseSensitivity * lookSpeed * Time.deltaTime;
	}

	void Update()
	{
		if( playerInput == null || targetTransform == null )
			return;

		float speed = Settings.MouseSensitivity * lookSpeed * Time.deltaTime;
		yaw += playerInput.CameraX * speed;
		pitch = Mathf.Clamp( pitch - playerInput.CameraY * speed, minPitch, maxPitch );

		// Example: at 60 fps with smoothing 15, t is 0.25, closing a quarter of the remaining gap
		// each frame; on long frames it caps at 1 and lands exactly on the target.
		float t = Mathf.Clamp01( Time.deltaTime * smoothing );
		// Yaw keeps growing without wrapping, so LerpAngle takes the short way round, while pitch
		// stays within its limits and uses a plain Lerp.
		currentYaw = Mathf.LerpAngle( currentYaw, yaw, t );
		currentPitch = Mathf.Lerp( currentPitch, pitch, t );

		// a body other than this camera pivot only turns around its up axis
		float appliedPitch = targetTransform == transform ? currentPitch : 0;
		targetTransform.rotation = Quaternion.Euler( appliedPitch, currentYaw, 0 );
	}

	private static float NormalizeAngle( float angle )
	{
		return angle > 180f ? angle - 360f : angle;
	}
}
