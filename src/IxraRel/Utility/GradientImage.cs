/*
 * Builds a gradient from the color and alpha key arrays and renders it into a new 100 by 5
 * texture. The texture is assigned as a sprite to targetImage. It is redrawn on start, on
 * inspector edits and whenever a color is set.
 */
using UnityEngine;

public class GradientImage : MonoBehaviour {
	public UnityEngine.UI.Image targetImage;

	[Header("Color Keys")]
	public Color[] ckColors;
	[Range(0, 1)]
	public float[] ckTime;

	[Header("Alpha Keys")]
	[Range(0, 1)]
	public float[] akAlpha;
	[Range(0, 1)]
	public float[] akTime;

	void Start() {
		DrawGradient();
	}

	public void SetColor(int index, Color color) {
		if (index >= 0 && index < ckColors.Length) {
			ckColors[index] = color;
			DrawGradient();
		}
	}
	public void SetEndColor(Color color) {
		ckColors[ckColors.Length-1] = color;
		DrawGradient();
	}

	public void DrawGradient() {
		GradientColorKey[] colorKeys = new GradientColorKey[ckColors.Length];
		for (int i = 0; i < ckColors.Length; i++) {
			colorKeys[i].color = ckColors[i];
			// ckTime must be at least as long as ckColors, and akTime at least as long as akAlpha,
			// or indexing throws.
			colorKeys[i].time = ckTime[i];
		}
		GradientAlphaKey[] alphaKeys = new GradientAlphaKey[akAlpha.Length];
		for (int i = 0; i < akAlpha.Length; i++) {
			alphaKeys[i].alpha = akAlpha[i];
			alphaKeys[i].time = akTime[i];
		}

		Gradient gradient = new Gradient();
		gradient.SetKeys(colorKeys, alphaKeys);

		Texture2D tex = new Texture2D(100, 5);
		tex.wrapMode = TextureWrapMode.Clamp;
		for (int x = 0; x < 100; x++) {
			// Samples times 0 to 0.99 in steps of 0.01: column 50 takes the color at 0.5, and time
			// 1 itself is never sampled.
			float time = (float) x / (float) 100;
			for (int y = 0; y < 5; y++) {
				tex.SetPixel(x, y, gradient.Evaluate(time));
			}
		}
		tex.Apply();

		Sprite gradientSprite = Sprite.Create(tex, new Rect(0, 0, 100, 5), Vector2.zero); 
		
		targetImage.sprite = gradientSprite;
	}

	void OnValidate() {
		DrawGradient();
	}
}
