/*
 * Records the selected item of a scroll list and notifies onSelected listeners of it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollRectSelectableContent : MonoBehaviour 
{
	public Action<GameObject> onSelected;

	[HideInInspector] public GameObject selectedObject;

	public RectTransform selectedRectTransform
	{
		// Throws when nothing has been selected yet, because selectedObject is still null.
		get { return selectedObject.GetComponent<RectTransform>(); }
	}

	public void SetSelected( GameObject obj )
	{
		// The object is stored before listeners are invoked, so a listener reading
		// selectedRectTransform gets the new item.
		selectedObject = obj;

		if( onSelected != null )
		{
			onSelected.Invoke( selectedObject );
		}
	}
}
