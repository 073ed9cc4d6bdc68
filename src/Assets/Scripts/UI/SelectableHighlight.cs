/*
 * Tints images for selection and hover, and reports the selected item to an optional scroll
 * content list so the list can react. The colors change only in RGB; each image keeps its own
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectableHighlight : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	public ScrollRectSelectableContent scrollRectContent;

	[Header("Colors")]
	public Image[] colorableImages;
	public Color colorDefault = Color.white;
	public Color colorSelected = Color.white;

	public void Highlight()
	{
		if( scrollRectContent != null )
		{
			// Only highlighting is reported to the list; Unhighlight does not notify it.
			scrollRectContent.SetSelected( this.gameObject );
		}

		foreach( Image image in colorableImages )
		{
			if( image == null ) continue;

			// The alpha is kept from the image, so a selected color of red on an image at 0.5
			// alpha gives red at 0.5.
			Color newColor = colorSelected;
			newColor.a = image.color.a;

			image.color = newColor;
		}
	}

	public void Unhighlight()
	{
		foreach( Image image in colorableImages )
		{
			if( image == null ) continue;

			Color newColor = colorDefault;
			newColor.a = image.color.a;

			image.color = newColor;
		}
	}

	public void OnSelect( BaseEventData eventData )
	{
		Highlight();
	}

	public void OnDeselect( BaseEventData eventData )
	{
		Unhighlight();
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		Highlight();
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		Unhighlight();
	}
}
