/*
 * Base menu item whose prev, next and select actions each click the linked button, doing nothing
 * when that button is unassigned. Subclasses may override each action.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomGameMenuItem : MonoBehaviour 
{
	public RectTransform rectTransform;
	
	public Button prevButton;
	public Button nextButton;
	public Button selectButton;
	
	public virtual void PrevItem()
	{
		if(prevButton != null)
		{
			prevButton.onClick.Invoke();
		}
	}
	
	public virtual void NextItem()
	{
		if(nextButton != null)
		{
			nextButton.onClick.Invoke();
		}
	}
	
	public virtual void Select()
	{
		if(selectButton != null)
		{
			selectButton.onClick.Invoke();
		}
	}
}
