/*
 * Records in one static field the last selected object that carries this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonOnSelect : MonoBehaviour, ISelectHandler
{
    public static GameObject LastSelectedGameObject;

    public void OnSelect(BaseEventData eventData)
    {
        LastSelectedGameObject = gameObject;
    }
}
