/*
 * Edits the name of one mech profile through an input field and mirrors it on every assigned
 * label. Initialize has to be called before any other method, because each one reads the profile
 * it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NameApplier : MonoBehaviour 
{
	[SerializeField] private InputField inputName;
	[SerializeField] private Text[] mechNameLabels;

	public MechProfilePreset mechPreset;
	public int profileIndex;
	public Action onValueChanged;

	private MechProfile profile;

	public void Initialize( MechProfile mechProfile, MechProfilePreset presetProfile, int profileIndex )
	{
		profile = mechProfile;
		this.profileIndex = profileIndex;

		// Clearing the delegate first keeps repeated Initialize calls from stacking extra label
		// updates.
		onValueChanged = null;
		onValueChanged += UpdateDisplayLabels;

		UpdateDisplayLabels();
		OpenNameApplier();
	}

	private void UpdateDisplayLabels()
	{
		// Null entries in the label array are skipped, so slots can be left empty in the
		// inspector.
		for( int i = 0; i < mechNameLabels.Length; ++i )
		{
			if( mechNameLabels[i] != null )
			{
				mechNameLabels[i].text = profile.name;
			}
		}
	}

	public void OpenNameApplier()
	{
		inputName.text = profile.name;
	}

	public void SaveNewName()
	{
		// Writes the new name to the local profile and to the entry at profileIndex in
		// Profile.Instance, then saves that entry to JSON. profileIndex must be in range of
		// mechProfiles.
		profile.name = inputName.text;

		//sorry purposely updating that profile even if it's a preset
		Profile.Instance.mechProfiles[profileIndex].name = profile.name;
		Profile.Instance.mechProfiles[profileIndex].SaveToJson();

		if( onValueChanged != null ) onValueChanged.Invoke();
	}
}
