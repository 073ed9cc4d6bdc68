/*
 * Records this object in the linked FocusLastSelectedObject whenever the pointer enters it or it
 * becomes selected, so that object is reselected when that component is next enabled. With no
 * link, nothing happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FocusableObject : MonoBehaviour, ISelectHandler, IPointerEnterHandler
{
	public FocusLastSelectedObject focusLastSelectedObject;

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (this.focusLastSelectedObject != null)
		{
			this.focusLastSelectedObject.SetLastSelectedObject(base.gameObject);
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		if (this.focusLastSelectedObject != null)
		{
			this.focusLastSelectedObject.SetLastSelectedObject(base.gameObject);
		}
	}
}
