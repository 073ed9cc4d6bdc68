/*
 * Remembers a selectable object and reselects it each time this component is enabled. It clears
 * the selection and selects the object after the frame ends.
 */
using System.Collections;

using UnityEngine;

public class FocusLastSelectedObject : MonoBehaviour
{
	public GameObject lastSelectedObject;

	public void SetLastSelectedObject(GameObject gameObject)
	{
		this.lastSelectedObject = gameObject;
	}

	protected void OnEnable()
	{
		StartCoroutine(OnSelectButton(this.lastSelectedObject));
	}

	protected IEnumerator OnSelectButton(GameObject btn)
	{
		yield return new WaitForEndOfFrame();
		Utility.SelectButton((GameObject)null);
		Utility.SelectButton(btn);
	}
}
