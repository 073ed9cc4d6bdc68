/*
 * Edits per-player colour sets in which each body part has five colours, indexed Primary,
 * Secondary, Tertiary, Accent and Glow. Start loads all nine arrays from PlayerPrefsX, then
 * selects Head and Primary. Part setters swap activeColorArray to that part's array. Channel
 * setters pick the index and push that colour into the sliders. The R, G and B setters edit one
 * component of the active entry. Every edit repaints the five channel buttons and saves the whole
 * active array under a key built from playerNum and the part.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIColorizer : MonoBehaviour
{
	public enum ColorMode {Primary, Secondary, Tertiary, Accent, Glow}
	/// <summary>
	/// Arms is separate from LeftArm and RightArm, with its own array and key.
	/// </summary>
	public enum PartMode {Head, Core, Legs, Arms, LeftArm, RightArm, Back, Shoulder, Internal}

	[Header("Data")]
	public ColorMode colorMode;
	public PartMode partMode;
	/// <summary>
	/// Forms part of every PlayerPrefsX key, as Player_{playerNum}_{Part}, so two colorizers with
	/// the same value share saved colours.
	/// </summary>
	[SerializeField] string playerNum;
	[SerializeField] Image colorPreview;

	[Header("Channels")]
	[SerializeField] Button previewPrimary;
	[SerializeField] Button previewSecondary;
	[SerializeField] Button previewTertiary;
	[SerializeField] Button previewAccent;
	[SerializeField] Button previewGlow;

	[Header("Sliders")]
	[SerializeField] Slider r_slider;
	[SerializeField] Slider g_slider;
	[SerializeField] Slider b_slider;

	[Header("Resultant Colors")]
	[SerializeField] Color[] color_Head;
	[SerializeField] Color[] color_Core;
	[SerializeField] Color[] color_Legs;
	[SerializeField] Color[] color_Arms;
	[SerializeField] Color[] color_LeftArm;
	[SerializeField] Color[] color_RightArm;
	[SerializeField] Color[] color_Back;
	[SerializeField] Color[] color_Shoulder;
	[SerializeField] Color[] color_Internal;

	/// <summary>
	/// Refers to one of the color_ arrays rather than a copy, so writes through it change that
	/// part's array directly.
	/// </summary>
	Color[] activeColorArray;

	int activeColorIndex;

	// Use this for initialization
	void Start ()
	{
		LoadColors();
		// Head must be selected before Primary, because SetToPrimary reads activeColorArray, which
		// is null until a part setter runs.
		SetToHead();
		SetToPrimary();
	}

	public void Set_R(float r)
	{
		// Slider values are twenty times the colour component, matching ForceColorTo; a slider at
		// 10 gives 0.5.
		float val = r / 20;

		switch(colorMode)
		{
			case ColorMode.Primary:
			// Color is a struct, so this edits the array element in place; copying the element to
			// a local first would leave the array unchanged.
			activeColorArray[0].r = val;
			colorPreview.color  = activeColorArray[0];
			break;

			case ColorMode.Secondary:
			activeColorArray[1].r = val;
			colorPreview.color  = activeColorArray[1];
			break;

			case ColorMode.Tertiary:
			activeColorArray[2].r = val;
			colorPreview.color  = activeColorArray[2];
			break;

			case ColorMode.Accent:
			activeColorArray[3].r = val;
			colorPreview.color  = activeColorArray[3];
			break;

			case ColorMode.Glow:
			activeColorArray[4].r = val;
			colorPreview.color  = activeColorArray[4];
			break;
		}

		// Repaints the channel buttons and saves the active part.
		UpdateColorPreview();
	}

	public void Set_G(float g)
	{
		float val = g / 20;

		switch(colorMode)
		{
			case ColorMode.Primary:
			activeColorArray[0].g = val;
			colorPreview.color  = activeColorArray[0];
			break;

			case ColorMode.Secondary:
			activeColorArray[1].g = val;
			colorPreview.color  = activeColorArray[1];
			break;

			case ColorMode.Tertiary:
			activeColorArray[2].g = val;
			colorPreview.color  = activeColorArray[2];
			break;

			case ColorMode.Accent:
			activeColorArray[3].g = val;
			colorPreview.color  = activeColorArray[3];
			break;

			case ColorMode.Glow:
			activeColorArray[4].g = val;
			colorPreview.color  = activeColorArray[4];
			break;
		}

		UpdateColorPreview();
	}

	public void Set_B(float b)
	{
		float val = b / 20;

		switch(colorMode)
		{
			case ColorMode.Primary:
			activeColorArray[0].b = val;
			colorPreview.color  = activeColorArray[0];
			break;

			case ColorMode.Secondary:
			activeColorArray[1].b = val;
			colorPreview.color  = activeColorArray[1];
			break;

			case ColorMode.Tertiary:
			activeColorArray[2].b = val;
			colorPreview.color  = activeColorArray[2];
			break;

			case ColorMode.Accent:
			activeColorArray[3].b = val;
			colorPreview.color  = activeColorArray[3];
			break;

			case ColorMode.Glow:
			activeColorArray[4].b = val;
			colorPreview.color  = activeColorArray[4];
			break;
		}

		UpdateColorPreview();
	}

	/// <summary>
	/// Switching channel loads its stored colour into the preview and sliders through ForceColorTo,
	/// which also writes the colour back and saves.
	/// </summary>
	public void SetToPrimary()
	{
		colorMode = ColorMode.Primary;
		colorPreview.color = activeColorArray[0];
		ForceColorTo(colorPreview.color);
	}

	public void SetToSecondary()
	{
		colorMode = ColorMode.Secondary;
		colorPreview.color = activeColorArray[1];
		ForceColorTo(colorPreview.color);
	}

	public void SetToTertiary()
	{
		colorMode = ColorMode.Tertiary;
		colorPreview.color = activeColorArray[2];
		ForceColorTo(colorPreview.color);
	}

	public void SetToAccent()
	{
		colorMode = ColorMode.Accent;
		colorPreview.color = activeColorArray[3];
		ForceColorTo(colorPreview.color);
	}

	public void SetToGlow()
	{
		colorMode = ColorMode.Glow;
		colorPreview.color = activeColorArray[4];
		ForceColorTo(colorPreview.color);
	}

	/// <summary>
	/// Part setters only swap the array and repaint the buttons; colorMode and the sliders keep
	/// their previous channel and values.
	/// </summary>
	public void SetToCore()
	{
		partMode = PartMode.Core;
		activeColorArray = color_Core;
		ShowColorChannelsForPart();
	}

	public void SetToArms()
	{
		partMode = PartMode.Arms;
		activeColorArray = color_Arms;
		ShowColorChannelsForPart();
	}

	public void SetToLegs()
	{
		partMode = PartMode.Legs;
		activeColorArray = color_Legs;
		ShowColorChannelsForPart();
	}

	public void SetToHead()
	{
		partMode = PartMode.Head;
		activeColorArray = color_Head;
		ShowColorChannelsForPart();
	}

	public void SetToRightArm()
	{
		partMode = PartMode.RightArm;
		activeColorArray = color_RightArm;
		ShowColorChannelsForPart();
	}

	public void SetToLeftArm()
	{
		partMode = PartMode.LeftArm;
		activeColorArray = color_LeftArm;
		ShowColorChannelsForPart();
	}

	public void SetToShoulder()
	{
		partMode = PartMode.Shoulder;
		activeColorArray = color_Shoulder;
		ShowColorChannelsForPart();
	}

	public void SetToBack()
	{
		partMode = PartMode.Back;
		activeColorArray = color_Back;
		ShowColorChannelsForPart();
	}

	public void SetToInternal()
	{
		partMode = PartMode.Internal;
		activeColorArray = color_Internal;
		ShowColorChannelsForPart();
	}

	/// <summary>
	/// Each part array needs at least five entries; LoadColors requests five per part.
	/// </summary>
	void ShowColorChannelsForPart()
	{
		previewPrimary.image.color = activeColorArray[0];
		previewSecondary.image.color = activeColorArray[1];
		previewTertiary.image.color = activeColorArray[2];
		previewAccent.image.color = activeColorArray[3];
		previewGlow.image.color = activeColorArray[4];
	}

	/// <summary>
	/// Overwrites the selected channel, then syncs the sliders and preview to col and saves.
	/// </summary>
	public void ForceColorTo(Color col)
	{
		switch(colorMode)
		{
			case ColorMode.Primary:
			activeColorArray[0] = col;
			break;

			case ColorMode.Secondary:
			activeColorArray[1] = col;
			break;

			case ColorMode.Tertiary:
			activeColorArray[2] = col;
			break;

			case ColorMode.Accent:
			activeColorArray[3] = col;
			break;

			case ColorMode.Glow:
			activeColorArray[4] = col;
			break;
		}

		// Sliders are driven at twenty times the component, the inverse of Set_R, Set_G and Set_B;
		// for example, 0.25 becomes 5.
		r_slider.value = col.r * 20;
		g_slider.value = col.g * 20;
		b_slider.value = col.b * 20;

		colorPreview.color = col;

		UpdateColorPreview();
	}

	void UpdateColorPreview()
	{
		ShowColorChannelsForPart();
		SaveColorArray();
	}

	void LoadColors()
	{
		// These keys must match the suffixes SaveColorArray builds, or saved colours would not
		// load back.
		color_Head = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Head", Color.gray, 5);
		color_Core = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Core", Color.gray, 5);
		color_Legs = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Legs", Color.gray, 5);
		color_Arms = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Arms", Color.gray, 5);
		color_Internal = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Internal", Color.gray, 5);
		color_Shoulder = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Shoulder", Color.gray, 5);
		color_Back = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_Back", Color.gray, 5);
		color_RightArm = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_RightArm", Color.gray, 5);
		color_LeftArm = PlayerPrefsX.GetColorArray("Player_" + playerNum + "_LeftArm", Color.gray, 5);
	}

	void SaveColorArray()
	{
		// part stays empty only if partMode is outside the enum, in which case the array is saved
		// under Player_{playerNum}.
		string part = string.Empty;

		switch(partMode)
		{
			case PartMode.Head:
			part = "_Head";
			break;

			case PartMode.Core:
			part = "_Core";
			break;

			case PartMode.Legs:
			part = "_Legs";
			break;

			case PartMode.Arms:
			part = "_Arms";
			break;

			case PartMode.LeftArm:
			part = "_LeftArm";
			break;

			case PartMode.RightArm:
			part = "_RightArm";
			break;

			case PartMode.Back:
			part = "_Back";
			break;

			case PartMode.Shoulder:
			part = "_Shoulder";
			break;

			case PartMode.Internal:
			part = "_Internal";
			break;
		}

		// Only the active part is saved, so each edit rewrites that part's whole five-colour
		// array.
		PlayerPrefsX.SetColorArray("Player_" + playerNum + part, activeColorArray);
	}
}
