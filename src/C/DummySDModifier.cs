/*
 * At start, raises the object by sdPositionModifier along its local up axis when the SD mode cheat
 * setting is on.
 */
using UnityEngine;

public class DummySDModifier : MonoBehaviour
{
	[Header("SD Mode")]
	public float sdPositionModifier;
	// Use this for initialization
	void Start ()
	{
		if (CheatSettings.SDMode)
		{
			transform.Translate(Vector3.up*sdPositionModifier);
		}
	}
}
