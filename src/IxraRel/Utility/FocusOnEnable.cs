/*
 * Moves UI selection when this object is enabled or disabled. Enabling deselects and disables the
 * listed selectables, then selects targetOnFocus at the end of the frame. Disabling re-enables
 * them if enableOnLoseFocus is set and selects targetOnLoseFocus. The event system falls back to
 * EventSystem.current when none is assigned.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FocusOnEnable : MonoBehaviour {
	public EventSystem eventSystem;

	public GameObject targetOnFocus;
	public GameObject targetOnLoseFocus;

	[Header("Disable On Focus")]
	public bool enableOnLoseFocus;
	public Selectable[] buttonsToDisable;

	public void Focus() {
		foreach (Selectable button in buttonsToDisable) {
			if (button != null) {
				button.OnDeselect(null);
				button.interactable = false;
			}
		}
		if (eventSystem == null) {
			eventSystem = EventSystem.current;
		}
		if (targetOnFocus != null) {
			StartCoroutine(OnSelectButton(targetOnFocus));
		}
	}

	public void FocusOnLastSelectedObject() {
		foreach (Selectable button in buttonsToDisable) {
			if (button != null) {
				button.OnDeselect(null);
				button.interactable = false;
			}
		}
		if (eventSystem == null) {
			eventSystem = EventSystem.current;
		}
		if (targetOnFocus != null) {
			// Selects ButtonOnSelect.LastSelectedGameObject, though whether this runs still
			// depends on targetOnFocus being set.
			StartCoroutine(OnSelectButton(ButtonOnSelect.LastSelectedGameObject));
		}
	}

	public void Unfocus() {
		foreach (Selectable button in buttonsToDisable) {
			if (enableOnLoseFocus && button != null) {
				button.interactable = true;
			}
		}
		if (eventSystem == null) {
			eventSystem = EventSystem.current;
		}
		if (targetOnLoseFocus != null) {
			// A coroutine cannot run on an inactive object, so when OnDisable comes from
			// deactivation the selection is made immediately.
			if (this.gameObject.activeInHierarchy) {
				StartCoroutine(OnSelectButton(targetOnLoseFocus));
			} else {
				Utility.SelectButton(targetOnLoseFocus, eventSystem);
			}
		}
	}

	protected void OnEnable() {
		Focus();
	}

	protected void OnDisable() {
		Unfocus();
	}

	protected IEnumerator OnSelectButton(GameObject target) {
		// Defers the selection until the current frame has finished.
		yield return new WaitForEndOfFrame();
		Utility.SelectButton(target, eventSystem);
	}
}
