/*
 * Writes the app version as major.minor.build followed by suffix into the Text once at start, then
 * removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionLabel : MonoBehaviour
{

	public string suffix;

	void Start ()
	{
		GetComponent <Text> ().text = Utility.GetDisplayedVersion (new System.Version (Application.version)) + " " + suffix;
		Destroy (this);
	}
}
