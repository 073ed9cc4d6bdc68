/*
 * Scrolls a ScrollRect's content so that a target item comes into view, by setting the content's
 * anchored position directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnapScrollView : MonoBehaviour 
{
	public ScrollRect scrollRect;
	public RectTransform contentPanel;

	public void SnapTo( RectTransform target )
	{
		// Forces a layout pass first so that the world positions read below are current.
		Canvas.ForceUpdateCanvases();
		// The offset from the target to the content, in the scroll rect's local space, is the
		// position that puts the target at the content's origin.
		Vector2 newNormalizedPosition = (Vector2)scrollRect.transform.InverseTransformPoint( contentPanel.position ) - (Vector2)scrollRect.transform.InverseTransformPoint( target.position );
		newNormalizedPosition.x = 0;
		// Shifts the result down by 70% of the target's height, so the item sits below the top
		// edge instead of against it.
		newNormalizedPosition.y -= target.sizeDelta.y * .7f;

		contentPanel.anchoredPosition = newNormalizedPosition;
	}
}
