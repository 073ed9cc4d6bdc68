/*
 * Shows or hides one focus frame for a garage UI entry and moves the EventSystem selection to its
 * active focusable objects. When the same object carries a GarageStatCardSelector, activation and
 * deactivation hand off to that selector's toggle instead of selecting focusables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GarageColumnHighlight : MonoBehaviour
{
    public GameObject focusHighlight;
    public List<GameObject> focusableObjects;

    public void FocusHighlightOn(GameObject gameObject)
    {
        // Starts the coroutine for the passed object first, then one for each active focusable,
        // and all of them wait for the same end of frame.
        StartCoroutine(OnSelectButton(gameObject));
        SelectActiveFocusable();
    }

    public void ActivateFocusHighlight()
    {
        
        if(focusHighlight != null)
        {
            focusHighlight.SetActive(true);
        }

        // Activation returns here, so SelectActiveFocusable is skipped for stat cards.
        if (GetComponent<GarageStatCardSelector>() != null)
        {
            GetComponent<GarageStatCardSelector>().ForceSelectedToggleActive();
            return;
        }
        SelectActiveFocusable();
    }

    public void DeactivateFocusHighlight()
    {
        if (focusHighlight != null)
        {
            focusHighlight.SetActive(false);
        }

        if(GetComponent<GarageStatCardSelector>() != null)
        {
            GetComponent<GarageStatCardSelector>().ForceDeslectToggle();
            return;
        }
    }

    private void SelectActiveFocusable()
    {
        for (int i = 0; i < focusableObjects.Count; i++)
        {
            if (focusableObjects[i].activeInHierarchy)
            {
                StartCoroutine(OnSelectButton(focusableObjects[i]));
            }
            else
            {
                continue;
            }
        }
    }

    IEnumerator OnSelectButton(GameObject target)
    {
        // Calls SelectSelectable with null, waits until the end of the frame and then selects the
        // target, so the final selection is made after the frame's other updates have run.
        Utility.SelectSelectable(null, EventSystem.current);
        yield return new WaitForEndOfFrame();
        Utility.SelectSelectable(target, EventSystem.current);
    }

}
