/*
 * Moves a camera to follow one target from a list, viewed from one of several preset offsets, and
 * turns it to face that target. Targets are added once each. Run starts per-frame following in
 * LateUpdate. The switch methods step the target and offset indices with wrap-around. Reinitialize
 * drops destroyed targets and resets both indices to the first entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpectatorCamera : MonoBehaviour
{
    public static SpectatorCamera Instance;

    public Vector3[] cameraOffsets = { new Vector3(0, 6, -18), new Vector3(18, 6, 0), new Vector3(0, 30, -12) };
    public float followSpeed = 5f;

    private readonly List<Transform> targets = new List<Transform>();
    private int targetIndex;
    private int cameraIndex;
    private bool running;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void AddTarget(Transform target)
    {
        if (!targets.Contains(target))
            targets.Add(target);
    }

    public void Run()
    {
        running = true;
        // A factor of 1 snaps straight to the goal instead of easing toward it.
        MoveToTarget(1f);
    }

    public void Reinitialize()
    {
        targets.RemoveAll(t => t == null);
        targetIndex = 0;
        cameraIndex = 0;
        MoveToTarget(1f);
    }

    public void SwitchTargetUp()
    {
        if (targets.Count > 0)
            SwitchTarget((targetIndex + 1) % targets.Count);
    }

    public void SwitchTargetDown()
    {
        if (targets.Count > 0)
            SwitchTarget((targetIndex + targets.Count - 1) % targets.Count);
    }

    public void SwitchTarget(int index)
    {
        if (index >= 0 && index < targets.Count)
            targetIndex = index;
    }

    public void SwitchCameraUp()
    {
        SwitchCamera((cameraIndex + 1) % cameraOffsets.Length);
    }

    public void SwitchCameraDown()
    {
        SwitchCamera((cameraIndex + cameraOffsets.Length - 1) % cameraOffsets.Length);
    }

    public void SwitchCamera(int index)
    {
        if (index >= 0 && index < cameraOffsets.Length)
            cameraIndex = index;
    }

    void LateUpdate()
    {
        if (running)
            MoveToTarget(Time.deltaTime * followSpeed);
    }

    private void MoveToTarget(float t)
    {
        if (targetIndex >= targets.Count || targets[targetIndex] == null)
            return;

        Transform target = targets[targetIndex];
        // Only the target's yaw turns the offset, so pitch or roll never tilts the view; e.g.
        // offset (0,6,-18) on a target facing +X puts the camera 18 units behind it along -X and 6
        // above.
        Vector3 goal = target.position + Quaternion.Euler(0, target.eulerAngles.y, 0) * cameraOffsets[cameraIndex];
        transform.position = Vector3.Lerp(transform.position, goal, Mathf.Clamp01(t));
        transform.LookAt(target.position);
    }
}
