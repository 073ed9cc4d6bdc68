/*
 * Runs one player's HUD canvas: it shrinks listed elements to fit a split-screen viewport, and
 * flickers and shakes the canvas whenever the watched player's health value changes.
 */
using UnityEngine;

public class UIGameCanvas : MonoBehaviour {

	[Header("Target Player")]
	public PlayerHealth playerHealth;

	[Header("Scaling")]
	public Camera gameCamera;
	public RectTransform[] elementsToScale;

	[Header("UI Elements")]
	public UIGamePlayerStats statsDisplay;
	public UIGamePlayerWeapons weaponsDisplay;
	public UIGameReticule reticuleDisplay;
	public UIGameHitPanel hitPanelDisplay;
	public UIGameHealthBar playerHealthDisplay;
	public UIGameHealthBar enemyHealthDisplay;
	public UIGameWarning warningDisplay;

	// Animation
	[Header("Effects")]
	public LeanFlicker canvasFlicker;
	public LeanShake canvasShake;

	void Start() {
		playerHealth.OnValueChanged += OnHealthChanged;
	}

	/// <summary>
	/// Scales the listed UI elements to fit a smaller viewport.
	/// </summary>
	/// <param name="scaleFactor">Scale factor.</param>
	public void ApplyCanvasViewportScaling(float scaleFactor) {
		// Scale is set outright, not multiplied, so repeated calls from the camera's split-screen
		// setup (0.75, 0.8 or 0.65) never compound; 0.65 gives each element (0.65, 0.65, 0.65).
		foreach (RectTransform element in elementsToScale) {
			element.localScale = Vector3.one * scaleFactor;
		}
	}

	private void OnHealthChanged(float val) {
		// Stopping first makes every health change restart both effects from their start.
		canvasFlicker.Stop ();
		canvasFlicker.Animate ();

		canvasShake.StopUI();
		canvasShake.AnimateUI();
	}
}
