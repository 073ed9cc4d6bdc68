/*
 * Remembers one of three game modes in the gamemode PlayerPrefs key and disables the active mode's
 * button. Start restores a saved choice, falling back to PvP for unknown text.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIGameMode : MonoBehaviour
{
	public enum GameMode {PVE,PVP,EVE}

	[SerializeField] Button PVE;
	[SerializeField] Button PVP;
	[SerializeField] Button EVE;

	/// <summary>
	/// Unless set in the inspector, this starts as PVE until a saved choice or a click changes it.
	/// </summary>
	public GameMode gameMode;

	// Use this for initialization
	void Start ()
	{
		if(PlayerPrefs.HasKey("gamemode"))
		{
			switch(PlayerPrefs.GetString("gamemode"))
			{
				case "pvp":
				PVPMode();
				break;

				case "pve":
				PVEMOde();
				break;

				case "eve":
				EVEMOde();
				break;

				default:
				PVPMode();
				break;
			}
		}
	}

	public void PVPMode()
	{
		PVE.interactable = true;
		PVP.interactable = false;
		EVE.interactable = true;

		gameMode = GameMode.PVP;
		// These lowercase strings must match the cases in Start.
		PlayerPrefs.SetString("gamemode","pvp");
	}

	public void PVEMOde()
	{
		PVE.interactable = false;
		PVP.interactable = true;
		EVE.interactable = true;

		gameMode = GameMode.PVE;
		PlayerPrefs.SetString("gamemode","pve");
	}

	public void EVEMOde()
	{
		PVE.interactable = true;
		PVP.interactable = true;
		EVE.interactable = false;

		gameMode = GameMode.EVE;
		PlayerPrefs.SetString("gamemode","eve");
	}
}
