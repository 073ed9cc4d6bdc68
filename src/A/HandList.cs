/*
 * Asset holding one mesh per hand pose for each side, plus a lookup that turns a Gesture.HandType
 * and a side string into the matching mesh.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName ="Archangel/Data/Hand List Data")]
public class HandList : ScriptableObject
{
	[Header("Left Hand Meshes")]
	public Mesh fistMesh_L;
	public Mesh pointingMesh_L;
	public Mesh peaceMesh_L;
	public Mesh openMesh_L;
	public Mesh clawMesh_L;
	public Mesh thumbsUpMesh_L;

	[Header("Right Hand Meshes")]
	public Mesh fistMesh_R;
	public Mesh pointingMesh_R;
	public Mesh peaceMesh_R;
	public Mesh openMesh_R;
	public Mesh clawMesh_R;
	public Mesh thumbsUpMesh_R;

	/// <summary>
	/// Only the exact string "left" selects a left mesh; any other value, including "Left", "right"
	/// or null, yields the right-hand mesh. A field left unassigned in the asset comes back as
	/// null.
	/// </summary>
	public Mesh GetHandMeshOfType(Gesture.HandType handType, string leftOrRight)
	{
		switch(handType)
		{
			case Gesture.HandType.fist:
				if (leftOrRight=="left")
				{
					return fistMesh_L;
				}
				else
				{
					return fistMesh_R;
				}
			case Gesture.HandType.pointing:
				if (leftOrRight=="left")
				{
					return pointingMesh_L;
				}
				else
				{
					return pointingMesh_R;
				}
			case Gesture.HandType.peace:
				if (leftOrRight=="left")
				{
					return peaceMesh_L;
				}
				else
				{
					return peaceMesh_R;
				}
			case Gesture.HandType.open:
				if (leftOrRight=="left")
				{
					return openMesh_L;
				}
				else
				{
					return openMesh_R;
				}
			case Gesture.HandType.claw:
				if (leftOrRight=="left")
				{
					return clawMesh_L;
				}
				else
				{
					return clawMesh_R;
				}
			case Gesture.HandType.thumbsUp:
				if (leftOrRight=="left")
				{
					return thumbsUpMesh_L;
				}
				else
				{
					return thumbsUpMesh_R ;
				}
		}

		// Reached only for a HandType value outside the six declared members, such as an integer
		// cast to the enum.
		return null;
	}
}
