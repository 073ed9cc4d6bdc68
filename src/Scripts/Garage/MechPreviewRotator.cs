/*
 * Turns the target about its Y axis each frame. While rotation is enabled it spins steadily;
 * otherwise it turns by the player's camera-X input times turnDegreesPerSecond. Awake records the
 * starting rotation, which Reset restores.
 */
using UnityEngine;

public class MechPreviewRotator : MonoBehaviour
{
    public Transform target;
    public float degreesPerSecond = 20f;
    public PlayerInputUI playerInput;
    public float turnDegreesPerSecond = 90f;

    private bool rotationEnabled = true;
    private Quaternion startRotation;

    void Awake()
    {
        startRotation = target.localRotation;
    }

    public void Reset()
    {
        target.localRotation = startRotation;
    }

    public void SetRotationEnabled(bool value)
    {
        rotationEnabled = value;
    }

    void Update()
    {
        if (rotationEnabled)
        {
            target.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
        }
        else
        {
            target.Rotate(0, playerInput.CameraX * turnDegreesPerSecond * Time.deltaTime, 0);
        }
    }
}
