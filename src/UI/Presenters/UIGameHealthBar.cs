using UnityEngine;
using System.Collections.Generic;

public class UIGameHealthBar : MonoBehaviour {

	public RectTransform root;
	public GameObject dividerPrefab;

	/// <summary>
	/// The amount of HP one divider is worth.
	/// </summary>
	public float divisor = 1000.0f;

	/// <summary>
	/// A cache of current dividers.
	/// </summary>
	public List<GameObject> dividers = new List<GameObject>();

	public void Initialize(PlayerHealth targetPlayer) {
		// Old dividers are destroyed so calling this again does not stack them.
		if (dividers.Count > 0) {
			foreach (GameObject divider in dividers) {
				Destroy (divider);
			}

			dividers.Clear ();
		}
		
		float divisorCurrent = 0;
		float width = root.sizeDelta.x;

		// With maxValue 3500 and divisor 1000, dividers sit at 28.6%, 57.1% and 85.7% of the
		// width, and 4000 breaks out. If maxValue is exactly 3000, a divider lands on the right
		// edge. divisor must be above zero or the loop never ends.
		while (divisorCurrent < targetPlayer.maxValue) {
			divisorCurrent += divisor;

			// Percentage position
			float divisorPercent = divisorCurrent / targetPlayer.maxValue;

			// If we're out of range, then break.
			if (divisorPercent > 1) {
				break;
			}

			// Instantiate and align
			GameObject g = Instantiate (dividerPrefab);
			g.transform.SetParent (root, false);
			dividers.Add (g);

			RectTransform rt = g.transform as RectTransform;
			Vector2 pos = Vector2.zero;
			pos.x = width * divisorPercent;

			rt.anchoredPosition = pos;
		}
	}
}
