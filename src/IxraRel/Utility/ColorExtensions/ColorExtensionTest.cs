/*
 * Shows a color harmony of a random base color as a row of boxes under boxRoot. Each redraw
 * destroys the previous boxes, gets the colors from ColorExtension.Harmonize, clones boxPrefab
 * once per color and rebuilds the layout. A new base color is redrawn with the last harmony used.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ColorExtensionTest : MonoBehaviour {
	public GameObject boxPrefab;
	public RectTransform boxRoot;
	public Image spriteBaseColor;

	Color baseColor = Color.white;

	List<GameObject> boxes;

	/// <summary>
	/// NEUTRAL is the harmony the first draw from Start uses.
	/// </summary>
	ColorHarmony lastHarmony = ColorHarmony.NEUTRAL;

	void Start() {
		boxes = new List<GameObject>();
		RandomizeBaseColor();
	}

	public void RandomizeBaseColor() {
		baseColor = ColorExtension.RandomColor();
		spriteBaseColor.color = baseColor;
		Test(lastHarmony);
	}

	/// <summary>
	/// Parameterless wrappers, one per preset, let UI events choose a harmony without passing an
	/// argument.
	/// </summary>
	public void COMPLEMENTARY() { Test(ColorHarmony.COMPLEMENTARY); }
	public void SPLIT_COMPLEMENTARY() { Test(ColorHarmony.SPLIT_COMPLEMENTARY); }
	public void SPLIT_COMPLEMENTARY_CW() { Test(ColorHarmony.SPLIT_COMPLEMENTARY_CW); }
	public void SPLIT_COMPLEMENTARY_CCW() { Test(ColorHarmony.SPLIT_COMPLEMENTARY_CCW); }
	public void TRIADIC() { Test(ColorHarmony.TRIADIC); }
	public void CLASH() { Test(ColorHarmony.CLASH); }
	public void TETRADIC() { Test(ColorHarmony.TETRADIC); }
	public void FOUR_TONE_CW() { Test(ColorHarmony.FOUR_TONE_CW); }
	public void FOUR_TONE_CCW() { Test(ColorHarmony.FOUR_TONE_CCW); }
	public void FIVE_TONE_A() { Test(ColorHarmony.FIVE_TONE_A); }
	public void FIVE_TONE_B() { Test(ColorHarmony.FIVE_TONE_B); }
	public void FIVE_TONE_C() { Test(ColorHarmony.FIVE_TONE_C); }
	public void FIVE_TONE_D() { Test(ColorHarmony.FIVE_TONE_D); }
	public void FIVE_TONE_E() { Test(ColorHarmony.FIVE_TONE_E); }
	public void SIX_TONE_CW() { Test(ColorHarmony.SIX_TONE_CW); }
	public void SIX_TONE_CCW() { Test(ColorHarmony.SIX_TONE_CCW); }
	public void NEUTRAL() { Test(ColorHarmony.NEUTRAL); }
	public void ANALOGOUS() { Test(ColorHarmony.ANALOGOUS); }

	public void Test(ColorHarmony harmony) {
		Clear();

		lastHarmony = harmony;
		List<Color> colorHarmony = ColorExtension.Harmonize(baseColor, harmony);
		foreach (Color color in colorHarmony) {
			DrawBox(color);
		}

		// Rebuilds the layout now, so the new boxes are placed within this frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(boxRoot);
	}


	void DrawBox(Color color) {
		GameObject box = Instantiate(boxPrefab);
		box.transform.SetParent(boxRoot, false);
		// Activating the copy lets an inactive prefab serve as the template.
		box.SetActive(true);
		Image image = box.GetComponent<Image>();
		image.color = color;
		boxes.Add(box);
	}

	void Clear() {
		while (boxes.Count > 0) {
			// Destroy completes later in the frame, but the entry is removed now so the loop ends.
			Destroy(boxes[0]);
			boxes.RemoveAt(0);
		}
	}
}
