/*
 * A virtual keyboard key that reads its GameObject's name in Start and sends it as the character
 * to the rename menu on each click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class VirtualKeyboardButton : MonoBehaviour {

	public GarageMechRenameMenu renameMenu;
	private Button button;
	private string character;

	void Start ()
	{
		button = GetComponent<Button> ();
		button.onClick.AddListener (OnClick);

		character = gameObject.name;
	}

	void OnClick ()
	{
		renameMenu.AddCharacter (character);
	}
}
