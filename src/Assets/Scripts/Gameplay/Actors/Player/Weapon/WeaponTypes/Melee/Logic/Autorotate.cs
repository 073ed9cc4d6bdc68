/*
 * Spins its object each frame at rotateVec degrees per second, about local axes.
 */
using UnityEngine;

public class Autorotate : MonoBehaviour
{
    public Vector3 rotateVec;

    public void SetRotateVec(Vector3 rotateVec)
    {
        this.rotateVec = rotateVec;
    }

    void Update()
    {
        transform.Rotate(rotateVec * Time.deltaTime);
    }
}
