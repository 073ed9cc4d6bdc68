/*
 * Drives the arcade mech and difficulty menus. Highlighting a mech button previews that mech and
 * slides an animated pointer onto the button. Confirming the same mech opens the difficulty menu,
 * and picking a difficulty builds a GameArcadeSession and loads the pre-game scene. activeMenu and
 * playerMechProfile are shared between the handlers and decide what a confirm or a cancel does.
 * Player input is wired up only after the preloader reports it has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class SceneArcade : MonoBehaviour
{
	[Header("User Interface")]
	public SceneLoader sceneLoader;
	public DummyMechPreview mechPreview;
	public RectTransform pointer;
	
	public GameObject mechMenu;
	
	public GameObject difficultyMenu;
	
	public Button[] mechButton;
	public Text[] mechButtonText;
	
	public Button[] difficultyButton;
	
	public Button backButton;
	
	[Header("Input")]
	public EventSystem eventSystem;
	public PlayerInputUI playerInput;
	public ControlListener controlListener;
	
	[Header("Arcade Ladders")]
	public ArcadeLadder[] arcadeLadders;
	
	/// <summary>
	/// Starts at 0, matching the preview loaded in Start, so a first highlight of slot 0 returns
	/// early.
	/// </summary>
	private int highlightedMech;
	private int highlightedDifficulty;
	
	private MechProfile playerMechProfile;
	private GameObject activeMenu;
	
	// Use this for initialization
	void Start () 
	{
		MenuBGM.Play(0);
		
		ResetMechNames();
		
		// Input setup waits for this event, so Back is not bound until it fires.
		Preloader.Instance.onPreloaderFinished += OnPreloadFinished;
		
		mechPreview.LoadProfile(Profile.Instance.mechProfiles[0]);
		
		activeMenu = mechMenu;
		playerMechProfile = Profile.Instance.mechProfiles[0];
	}
	
	public void OnPreloadFinished()
	{
		playerInput.Initialize(ReInput.players.GetPlayer(1));
		playerInput.onCancel += Back;
	}
	
	public void SelectMech(int slot)
	{
		MechProfile selectedProfile = Profile.Instance.mechProfiles[slot];
		
		// While the mech menu is open, HighlightMech already stores the highlighted profile here,
		// so confirming that same button is what opens the difficulty menu.
		if(playerMechProfile == selectedProfile)
		{
			ShowDifficultyMenu();
		}
		else
		{
			playerMechProfile = selectedProfile;
		}
	}
	
	public void HighlightMech(int slot)
	{
		if(highlightedMech == slot)
		{
			return;
		}
		// A negative slot clears the chosen mech. SetPointerTarget ignores null, so the pointer
		// stays where it was.
		if(slot >= 0)
		{
			highlightedMech = slot;
			mechPreview.LoadProfile(Profile.Instance.mechProfiles[slot]);
			SetPointerTarget(mechButton[slot].transform as RectTransform);
			
			if(activeMenu == mechMenu)
			{
				SelectMech(slot);
			}
		}
		else
		{
			playerMechProfile = null;
			SetPointerTarget(null);
		}
		
	}
	
	public void HighlightDifficulty(int slot)
	{
		highlightedDifficulty = slot;
		SetPointerTarget(difficultyButton[slot].transform as RectTransform);
	}
	
	public void ShowMechMenu()
	{
		mechMenu.SetActive(true);
		difficultyMenu.SetActive(false);
		
		Utility.SelectButton(mechButton[highlightedMech].gameObject, eventSystem);
		activeMenu = mechMenu;
	}
	
	public void ShowDifficultyMenu()
	{
		mechMenu.SetActive(false);
		difficultyMenu.SetActive(true);
		
		Utility.SelectButton(difficultyButton[highlightedDifficulty].gameObject, eventSystem);
		activeMenu = difficultyMenu;
	}
	
	public void StartGame(int difficultyIndex)
	{
		// The difficulty index both picks the ladder and is cast to ComputerLevel, so
		// arcadeLadders must follow the enum's order. For example, index 2 gives arcadeLadders[2]
		// and (ComputerLevel)2.
		GameArcadeSession.New(arcadeLadders[difficultyIndex], (ComputerLevel)(difficultyIndex));
		GameArcadeSession.Instance.SetP1ControlType(controlListener.controlType);
		GameArcadeSession.Instance.StartLadder(playerMechProfile);
		
		Preloader.Instance.LoadScene("ScenePreGame");
	}
	
	public void SetPointerTarget(RectTransform target)
	{
		if(target != null)
		{
			pointer.gameObject.SetActive(true);
			// Cancelling with callOnComplete true runs the previous tween's completion first. That
			// snaps the pointer onto its old target before the new 0.1 second move begins.
			LeanTween.cancel(pointer.gameObject, true);
			LeanTween.move(pointer, target.anchoredPosition, 0.1f).setOnComplete( ()=>
			{
				pointer.anchoredPosition = target.anchoredPosition;
			});
		}
	}
	
	private void ResetMechNames()
	{
		// The loop is bounded by the profile count, so mechButtonText needs at least that many
		// entries.
		for(int count = 0; count < Profile.Instance.mechProfiles.Count; count++)
		{
			MechProfile mech = Profile.Instance.mechProfiles[count];
			mechButtonText[count].text = mech.name.ToUpper();
		}
	}
	
	private void Back()
	{
		if(activeMenu == difficultyMenu)
		{
			ShowMechMenu();
		}
		else
		{
			backButton.onClick.Invoke();
		}
	}
}
