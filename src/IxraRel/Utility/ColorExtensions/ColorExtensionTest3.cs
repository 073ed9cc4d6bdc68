/*
 * Shows the shades, tones or tints of a random base color as boxes under boxRoot. lastTest records
 * which view was drawn last (0 shades, 1 tones, 2 tints), so randomizing the base color redraws
 * that same view. It starts at 0, so Start shows shades.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ColorExtensionTest3 : MonoBehaviour {
	public GameObject boxPrefab;
	public RectTransform boxRoot;
	int lastTest;
	Color baseColor;
	List<GameObject> boxes;

	void Start() {
		boxes = new List<GameObject>();
		RandomizeBaseColor();
	}

	public void RandomizeBaseColor() {
		baseColor = ColorExtension.RandomColor();
		if (lastTest == 0) TestShades();
		else if (lastTest == 1) TestTones();
		else if (lastTest == 2) TestTints();
	}

	public void TestShades() {
		lastTest = 0;
		// Each view clears the old boxes before drawing. Destroy completes later in the frame, but
		// the list is emptied now.
		Clear();
		List<Color> colors = ColorExtension.GetShades(baseColor, 10f);
		foreach (Color color in colors) 
			DrawBox(color);
	}

	public void TestTones() {
		lastTest = 1;
		Clear();
		List<Color> colors = ColorExtension.GetTones(baseColor, 10f);
		foreach (Color color in colors) 
			DrawBox(color);
	}

	public void TestTints() {
		lastTest = 2;
		Clear();
		List<Color> colors = ColorExtension.GetTints(baseColor, 10f);
		foreach (Color color in colors) 
			DrawBox(color);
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
