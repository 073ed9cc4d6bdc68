using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectAutoMove : MonoBehaviour 
{
	// margin for scrolling so we don't immediately scroll to the next item when hitting an edge
	public float scrollMargin;

	/// <summary>
	/// scrollMargin is a fraction of the selected item's height.
	/// </summary>
	public ScrollRect scrollRect;
	public ScrollRectSelectableContent scrollRectContent;

	private void Awake()
	{
		scrollRectContent.onSelected += OnSelected;
	}

	public void OnSelected( GameObject selectedObject )
	{
		// Assumes item y is measured from the content's top edge, so visible items have y at or
		// below 0.
		RectTransform selectedRectTransform = scrollRectContent.selectedRectTransform;

		// Scrow Rect sizing properties
		float contentHeight = scrollRect.content.rect.height;
		float scrollRectHeight = scrollRect.viewport.rect.height;
		// Selected Item sizing properties
		float objectCenter = selectedObject.transform.localPosition.y;
		float objectTopEdge = objectCenter + selectedRectTransform.rect.height / 2;
		float objectBottomEdge = objectCenter - selectedRectTransform.rect.height / 2;

		// Top and Bottom of scroll rect, including active content
		float scrollRectLowClamp = ( contentHeight - scrollRectHeight ) * scrollRect.normalizedPosition.y - contentHeight;
		// Visible window in item coordinates: content 1000, viewport 400 and normalized 0.5 give
		// -700 to -300.
		float scrollRectHighClamp = scrollRectLowClamp + scrollRectHeight;

		// adds height to the target to preemtively scroll, prevents the scroll rects content from being right up at the edge,
		// utilizes the margin value
		float targetOffset;

		// if the selected item is above the bounds of the scrollRect, move to the item
		if( objectTopEdge > scrollRectHighClamp )
		{
			// With that window, a top edge at -200 and margin 0.5 on a 100-high item give a target
			// of -550. (-550+1000)/600 = 0.75 moves the window to -550..-150.
			targetOffset = objectTopEdge - scrollRectHeight + selectedRectTransform.rect.height * scrollMargin;
		}
		// if the selected item is below the bounds of the scrollRect, move to the item
		else if( objectBottomEdge < scrollRectLowClamp )
		{
			// Bottom edge -760 gives a target of -810, so (190)/600 ≈ 0.32 leaves 50 below the
			// item. X is reset to 0.
			targetOffset = objectBottomEdge - selectedRectTransform.rect.height * scrollMargin;
		}
		else
		{
			return;
		}

		// Scroll Rect sizing properties (again)
		// The second half of this equation (scrollRectHeight - contentHeight) is subtracting a negative
		float normalizedPos = ( targetOffset + contentHeight ) / ( contentHeight - scrollRectHeight );

		// Clamp values to 0-1, they get out of hand sometimes (potentially due to occupying the same frame as lowClamp highClamp?)
		scrollRect.normalizedPosition = new Vector2( 0, Mathf.Clamp01( normalizedPos ) );
	}
}
