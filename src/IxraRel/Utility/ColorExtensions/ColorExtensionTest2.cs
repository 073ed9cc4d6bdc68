/*
 * Draws a random color next to its round trips through ColorHSL and ColorHSV, so the three boxes
 * can be compared by eye. Test clears the previous boxes and redraws with a fresh color.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ColorExtensionTest2 : MonoBehaviour {
	public GameObject boxPrefab;
	public RectTransform boxRoot;

	List<GameObject> boxes;

	void Start() {
		boxes = new List<GameObject>();
		Test();
	}

	public void Test() {
		Clear();

		Color baseColor = ColorExtension.RandomColor();
		DrawBox(baseColor);
		DrawBox(ColorHSL.FromRGB(baseColor).rgb);
		DrawBox(ColorHSV.FromRGB(baseColor).rgb);
	}

	void DrawBox(Color color) {
		GameObject box = Instantiate(boxPrefab);
		box.transform.SetParent(boxRoot, false);
		box.SetActive(true);
		Image image = box.GetComponent<Image>();
		image.color = color;
		boxes.Add(box);
	}

	void Clear() {
		while (boxes.Count > 0) {
			Destroy(boxes[0]);
			boxes.RemoveAt(0);
		}
	}
}
