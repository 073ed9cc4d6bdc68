/*
 * Selects the assigned object through the current EventSystem whenever this component starts or is
 * enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AutoAssignEventSystem : MonoBehaviour
{
	public GameObject toSetOnEnable;
	// Use this for initialization
	void Start () {
		OnEnable ();
	}

	void OnEnable ()
	{

		Utility.SelectButton (toSetOnEnable);
	}

}
