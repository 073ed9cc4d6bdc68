/*
 * Saves a player's equipment choices as indices under player_{playerNum}_{slot} keys and marks the
 * chosen button in the left hand, right hand and back lists. Each of those setters saves first,
 * then the matching Show method reads the key back. Internal and shoulder choices are saved
 * without any button update. OnEnable refreshes all three lists.
 */
using UnityEngine.UI;
using UnityEngine;

public class UILoadout : MonoBehaviour
{
	public string playerNum;

	public Button[] leftHandButtons;
	public Button[] rightHandButtons;
	public Button[] backButtons;

	public void SetPlayerRightHand(int index)
	{
		PlayerPrefs.SetInt("player_" + playerNum + "_rh", index);

		ShowRightHand();
	}

	public void SetPlayerLeftHand(int index)
	{
		PlayerPrefs.SetInt("player_" + playerNum + "_lh", index);

		ShowLeftHand();
	}

	public void SetPlayerInternal(int index)
	{
		PlayerPrefs.SetInt("player_" + playerNum + "_internal", index);
	}

	public void SetPlayerBack(int index)
	{
		PlayerPrefs.SetInt("player_" + playerNum + "_back", index);

		ShowBack();
	}

	public void SetPlayerShoulder(int index)
	{
		PlayerPrefs.SetInt("player_" + playerNum + "_shoulder", index);
	}

	void OnEnable()
	{
		ShowLeftHand();
		ShowRightHand();
		ShowBack();
	}

	/// <summary>
	/// Enables every button, then disables the one at the saved index; for example, index 2 leaves
	/// buttons 0, 1 and 3 clickable. The index must be below the array length.
	/// </summary>
	void ShowLeftHand()
	{
		if(PlayerPrefs.HasKey("player_" + playerNum + "_lh"))
		{
			int index = PlayerPrefs.GetInt("player_" + playerNum + "_lh");

			for(int i = 0; i < leftHandButtons.Length; i++)
			{
				leftHandButtons[i].interactable = true;
			}

			leftHandButtons[index].interactable = false;
		}
	}

	void ShowRightHand()
	{
		if(PlayerPrefs.HasKey("player_" + playerNum + "_rh"))
		{
			int index = PlayerPrefs.GetInt("player_" + playerNum + "_rh");

			for(int i = 0; i < rightHandButtons.Length; i++)
			{
				rightHandButtons[i].interactable = true;
			}

			rightHandButtons[index].interactable = false;
		}
	}

	void ShowBack()
	{
		if(PlayerPrefs.HasKey("player_" + playerNum + "_back"))
		{
			int index = PlayerPrefs.GetInt("player_" + playerNum + "_back");

			for(int i = 0; i < backButtons.Length; i++)
			{
				backButtons[i].interactable = true;
			}

			backButtons[index].interactable = false;
		}
	}
}
