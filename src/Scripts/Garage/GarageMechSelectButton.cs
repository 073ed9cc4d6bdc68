/*
 * Previews the mech assigned to this button when it is selected by navigation or hovered by the
 * pointer, but only while the preview rotator is enabled, so highlighting does nothing while a
 * screen that disables the rotator is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class GarageMechSelectButton : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{ 
    public SceneGarage sceneGarage;
    public int mechToHighlight;

    public void OnSelect(BaseEventData eventData)
    {
        if (sceneGarage.mechPreviewController.rotator.enabled)
        {
            sceneGarage.garageMechPreview.PreviewMech(mechToHighlight);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (sceneGarage.mechPreviewController.rotator.enabled)
        {
            sceneGarage.garageMechPreview.PreviewMech(mechToHighlight);
        }
    }
}
