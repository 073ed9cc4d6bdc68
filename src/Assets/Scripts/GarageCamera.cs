/*
 * Eases the camera's vanishing point between preset 2D offsets through Utility.SetVanishingPoint.
 * Each named setter skips the call when that offset is already current; otherwise it tweens from
 * the current offset to the target over lerpTime and then records the target as current. Called on
 * its own, SetPerspective only changes the tween target stored in tempPerspectiveOffset, so
 * ResetPerspective can ease back to the recorded current offset.
 */
using UnityEngine;

public class GarageCamera : MonoBehaviour
{
	public Camera camera;
    public Vector2 defaultPerspectiveOffset;
    public Vector2 sidePerspectiveOffset;
    public Vector2 debugPerspectiveOffset;
    public Vector2 posePerspectiveOffset;
    Vector2 currentPerspectiveOffset;
    Vector2 tempPerspectiveOffset;
    public float lerpTime = 0.2f;

    void Awake()
    {
        // This only records the default offset; the camera is not moved until a tween or
        // OnValidate runs.
        currentPerspectiveOffset = defaultPerspectiveOffset;
    }

    public void SetPosePerspective()
    {
        if (currentPerspectiveOffset == posePerspectiveOffset)
        {
            return;
        }
        // SetPerspective must run before current is updated, because the tween starts from the
        // current value.
        SetPerspective(posePerspectiveOffset);
        currentPerspectiveOffset = posePerspectiveOffset;
        Debug.Log("Set Pose perspective");
    }

    public void SetDefaultPerspective()
    {
        if (currentPerspectiveOffset == defaultPerspectiveOffset)
        {
            return;
        }
        SetPerspective(defaultPerspectiveOffset);
        currentPerspectiveOffset = defaultPerspectiveOffset;
        Debug.Log("SetDefaultPerspective");
    }

    public void SetSidePerspective()
    {
        if (currentPerspectiveOffset == sidePerspectiveOffset)
        {
            return;
        }
        SetPerspective(sidePerspectiveOffset);
        currentPerspectiveOffset = sidePerspectiveOffset;
        Debug.Log("SetSideperspective");
    }

    public void SetDebugPerspective()
    {
        if (currentPerspectiveOffset == debugPerspectiveOffset)
        {
            return;
        }
        SetPerspective(debugPerspectiveOffset);
        currentPerspectiveOffset = debugPerspectiveOffset;
    }

    public void SetPerspective(Vector2 perspective)
    {
        // Cancelling first keeps two tweens from writing the vanishing point during the same
        // frames.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, currentPerspectiveOffset, perspective, lerpTime)
            .setOnUpdateVector2(OnLerpUpdate);
        tempPerspectiveOffset = perspective;
    }

    public void ResetPerspective()
    {
        LeanTween.cancel(gameObject);
        // Eases from the last tween target back to the last committed preset, then makes the two
        // equal so a second reset starts from the right place.
        LeanTween.value(gameObject, tempPerspectiveOffset, currentPerspectiveOffset, lerpTime)
            .setOnUpdateVector2(OnLerpUpdate);
        tempPerspectiveOffset = currentPerspectiveOffset;
    }

    /// <summary>
    /// This is an editor callback for inspector changes; it applies debugPerspectiveOffset
    /// directly, without a tween.
    /// </summary>
    void OnValidate()
    {
        Utility.SetVanishingPoint(camera, debugPerspectiveOffset);
    }

    void OnLerpUpdate(Vector2 val)
    {
        Utility.SetVanishingPoint(camera, val);
    }
}
