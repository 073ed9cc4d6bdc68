/*
 * When this object is selected, passes the selection to the first active object in
 * focusableObjects, in array order. If none is active and includeEquippableButtons is set, it
 * passes the selection to the equip menu's first list item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FocusOnSelected : MonoBehaviour, ISelectHandler {
	public GameObject[] focusableObjects;

	public bool includeEquippableButtons;
	public GarageMechEquipMenu garageMechEquipMenu;

	public void Focus() {
		SelectActiveFocusable();
	}

	void SelectActiveFocusable() {
		for (int i = 0; i < focusableObjects.Length; i++) {
			if (focusableObjects[i].activeInHierarchy) {
				StartCoroutine(OnSelectButton(focusableObjects[i]));
				return;
			} 
		}
		EvalEquipButtons();
	}

	void EvalEquipButtons() {
		if (includeEquippableButtons && garageMechEquipMenu.GetFirstListItem() != null) {
			StartCoroutine(OnSelectButton(garageMechEquipMenu.GetFirstListItem()));
			return;
		}
	}

	public void OnSelect(BaseEventData eventData) {
		SelectActiveFocusable();
	}

	IEnumerator OnSelectButton(GameObject target) {
		// Clearing before the wait leaves nothing selected for the rest of the frame.
		Utility.SelectButton(null, EventSystem.current);
		yield return new WaitForEndOfFrame();
		Utility.SelectButton(target, EventSystem.current);
	}
}
