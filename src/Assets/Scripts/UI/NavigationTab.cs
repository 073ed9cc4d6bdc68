/*
 * Shows pointerIndicator only while this tab is neither selected nor hovered, and only if
 * TogglePointer last stored true. TogglePointer changes no visibility itself; the stored state
 * takes effect on the next deselect or pointer exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NavigationTab : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	public GameObject pointerIndicator;

	private bool currentState;

	public Button button
	{
		// Looks the Button up on every access instead of caching it.
		get { return GetComponent<Button>(); }
	}

	public void TogglePointer( bool val )
	{
		currentState = val;
	}

	public void OnSelect( BaseEventData eventData )
	{
		if( pointerIndicator != null )
		{
			pointerIndicator.SetActive( false );
		}
	}

	public void OnDeselect( BaseEventData eventData )
	{
		if( pointerIndicator != null )
		{
			pointerIndicator.SetActive( currentState );
		}
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		if( pointerIndicator != null )
		{
			pointerIndicator.SetActive( false );
		}
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		if( pointerIndicator != null )
		{
			pointerIndicator.SetActive( currentState );
		}
	}
}
