/*
 * Highlights the mech at mechToHighlight when this button is selected by navigation or hovered by
 * the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ArcadeMechSelectButton: MonoBehaviour, ISelectHandler, IPointerEnterHandler
{
	public SceneArcade sceneArcade;
	public int mechToHighlight;

	public void OnSelect(BaseEventData eventData)
	{
		sceneArcade.HighlightMech(mechToHighlight);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		sceneArcade.HighlightMech(mechToHighlight);
	}
}
