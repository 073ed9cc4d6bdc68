/*
 * Shows a mech preview inside a UI RawImage by pointing the preview's child camera at a new
 * RenderTexture sized to the target rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerPlayerSlot : MonoBehaviour 
{
	public Transform worldRoot;
	public RectTransform targetRectTransform;
	public RawImage targetImage;
	public GameObject previewObject;

	[HideInInspector] public DummyMechPreview preview;

	Camera targetCamera;

	public void CreatePreview( MechProfile mechProfile )
	{
		CreatePreview();
		// The profile is loaded only after CreatePreview has set the preview field.
		preview.LoadProfile( mechProfile );
	}

	public void CreatePreview()
	{
		previewObject.SetActive( true );

		preview = previewObject.GetComponent<DummyMechPreview>();
		targetCamera = previewObject.GetComponentInChildren<Camera>();

		ApplyTexture();
	}

	void ApplyTexture()
	{
		// The size comes from sizeDelta and is truncated to whole pixels, so 200.7 by 150.2 gives
		// a 200 by 150 texture with a 24-bit depth buffer. A new texture is made on every
		// CreatePreview call.
		RenderTexture renderTex = new RenderTexture( (int)targetRectTransform.sizeDelta.x, (int)targetRectTransform.sizeDelta.y, 24 ); 

		targetCamera.targetTexture = renderTex;
		targetImage.texture = renderTex;
	}
}
