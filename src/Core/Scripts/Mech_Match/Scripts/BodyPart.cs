/*
 * References to a body part object and its two hand transforms.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour
{
	public GameObject bodyPartObject;
	public Transform handL;
	public Transform handR;
}
