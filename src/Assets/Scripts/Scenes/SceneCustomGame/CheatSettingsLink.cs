/*
 * Mirrors three static arcade cheat flags onto toggles. Start copies the flags into the toggles,
 * and each setter copies one toggle's current state back into its flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatSettingsLink : MonoBehaviour
{
	public Toggle arcade_oneShot_toggle;
	public Toggle arcade_oneRound_toggle;
	public Toggle arcade_oneMatch_toggle;
	
	void Start()
	{
		InitCheatSettings();
	}
	
	private void InitCheatSettings()
	{
		// Sets isOn from the stored flags so the toggles open showing the current values.
		arcade_oneShot_toggle.isOn = CheatSettings.arcade_OneshotEnemies;
		arcade_oneRound_toggle.isOn = CheatSettings.arcade_OneRoundTotal;
		arcade_oneMatch_toggle.isOn = CheatSettings.arcade_OneMatchTotal;
	}
	
	public void Set_ArcadeOneShot()
	{
		CheatSettings.arcade_OneshotEnemies = arcade_oneShot_toggle.isOn;
	}
	
	public void Set_ArcadeOneRound()
	{
		CheatSettings.arcade_OneRoundTotal = arcade_oneRound_toggle.isOn;
	}
	
	public void Set_ArcadeOneMatch()
	{
		CheatSettings.arcade_OneMatchTotal = arcade_oneMatch_toggle.isOn;
	}
}
