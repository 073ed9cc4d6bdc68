/*
 * While its selectable is selected, this routes the player's left and right moves to the previous
 * and next buttons' clicks and shows selectedToggle; deselecting removes the routing and hides the
 * toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine.UI;

public class GarageStatCardSelector : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	[Header("Input")]
	public PlayerInputUI playerInputUI;

	public GameObject selectedToggle; 
	public Button next; 
	public Button previous;
	public bool isSubscribed; 

	void Subscribe()
	{
		// The flag stops a second OnSelect, such as the one ForceSelectedToggleActive makes after
		// Select, from adding the handlers twice.
		if (isSubscribed) 
		{
		return; 
		}

		// Detaches any handlers still attached before adding them again.
		Unsubscribe();

		if (previous != null)
		{
		// override prev card 
		playerInputUI.onMoveLeft += previous.onClick.Invoke; 
		}

		if (next != null)
		{
		// override next card  
		playerInputUI.onMoveRight += next.onClick.Invoke; 
		}

		isSubscribed = true; 
	}

	void Unsubscribe()
	{
		if (previous != null)
		{
		playerInputUI.onMoveLeft -= previous.onClick.Invoke; 
		}
		
		if (next != null)
		{
		playerInputUI.onMoveRight -= next.onClick.Invoke; 
		}

		isSubscribed = false; 
	}

	public void ForceSelectedToggleActive()
	{
		GetComponent<Selectable>().Select();
		// fake out, this is redundant w/ below  
		OnSelect(null);

		Utility.DebugWithStackTrace("ForceSelectedToggleActive " + isSubscribed); 
	}

	public void ForceDeslectToggle()
	{
		OnDeselect(null);
	}

	public void OnSelect(BaseEventData eventData)
	{
		Subscribe(); 
		selectedToggle.SetActive(true);
	}

    public void OnDeselect(BaseEventData eventData)
	{ 
		Unsubscribe(); 
		selectedToggle.SetActive(false);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{ 
	}

}
