/*
 * Shows one player's advanced options and moves them to and from that player's AdvancedSetting in
 * GameSession. Menu items are matched to fields by their valueKey string. Up and down step through
 * the items with wraparound, skipping inactive ones, while left, right and submit act on the
 * highlighted item. ApplyFromSetting loads stored indices into the items and ApplyToSetting writes
 * the chosen values back. menuIndex and activeMenuItem track the highlight between calls.
 */
using UnityEngine;

public class CustomGamePlayerSettingAdvancedPanel : MonoBehaviour
{
	/// <summary>
	/// These strings must equal the valueKey of each CustomGameSetting; both apply methods ignore
	/// an item with any other key.
	/// </summary>
	private const string ControlMapping = "ControlMapping";
	private const string HealthMultiplier = "HealthMultiplier";
	private const string BoostMultiplier = "BoostMultiplier";
	private const string AmmoMultiplier = "AmmoMultiplier";
	private const string ScaleMultiplier = "ScaleMultiplier";
	
	[Header("Advanced Options")]
	public CustomGameSetting[] menuItems;
	
	[Header("Misc")]
	public SceneCustomGamePlayerConfig root;
	public CustomGamePlayerSlot playerSlot;
	
	private int menuIndex;
	private CustomGameSetting activeMenuItem;
	
	public void Initialize()
	{
		foreach(CustomGameSetting setting in menuItems)
		{
			if(setting.valueKey == ControlMapping)
			{
				// Only the control mapping item is primed here, from the global gamepad control
				// mode.
				setting.ApplyFromSetting(Settings.GamepadControlMode);
			}
		}
	}
	
	/// <summary>
	/// Handlers stay bound while the panel is hidden, so each one first checks that this object is
	/// active.
	/// </summary>
	public void InitializeInput(PlayerInputUI playerInput)
	{
		playerInput.onSubmit += SelectMenuItem;
		playerInput.onMoveUp += PrevSetting;
		playerInput.onMoveDown += NextSetting;
		playerInput.onMoveLeft += PrevMenuItem;
		playerInput.onMoveRight += NextMenuItem;
	}
	
	void OnEnable()
	{
		SetSelected();
	}
	
	public void Refresh()
	{
		playerSlot.Refresh();
		
		SetSelected();
		ApplyFromSetting();
	}
	
	public void Reset()
	{
		menuIndex = 0;
		activeMenuItem = null;
		ApplyFromSetting();
		
		AdvancedSetting setting = GameSession.Instance.GetAdvancedSetting(playerSlot.playerData.playerId);
		setting.Reset();
	}
	
	public void ApplyFromSetting()
	{
		AdvancedSetting setting = GameSession.Instance.GetAdvancedSetting(playerSlot.playerData.playerId);
		
		foreach(CustomGameSetting menu in menuItems)
		{
			if(menu.valueKey == ControlMapping)
			{
				// Each index field is passed by ref, so the item works on the AdvancedSetting's
				// own field.
				menu.ApplyFromSetting(ref setting.indexControlMapping);
			}
			else if(menu.valueKey == HealthMultiplier)
			{
				menu.ApplyFromSetting(ref setting.indexHealthMultiplier);
			}
			else if(menu.valueKey == BoostMultiplier)
			{
				menu.ApplyFromSetting(ref setting.indexBoostMultiplier);
			}
			else if(menu.valueKey == AmmoMultiplier)
			{
				menu.ApplyFromSetting(ref setting.indexAmmoMultiplier);
			}
			else if(menu.valueKey == ScaleMultiplier)
			{
				menu.ApplyFromSetting(ref setting.indexScaleMultiplier);
			}
		}
	}
	
	public void ApplyToSetting()
	{
		AdvancedSetting setting = GameSession.Instance.GetAdvancedSetting(playerSlot.playerData.playerId);
		
		foreach(CustomGameSetting menu in menuItems)
		{
			if(menu.valueKey == ControlMapping)
			{
				// The control map is stored only for gamepad layouts, and the chosen map then
				// becomes the player's layout. Keyboard players keep their layout.
				if(playerSlot.playerData.controlLayout.Contains("Gamepad"))
				{
					menu.ApplyToSetting(ref setting.controlMap);
					playerSlot.playerData.controlLayout = setting.controlMap;
				}
			}
			else if(menu.valueKey == HealthMultiplier)
			{
				menu.ApplyToSettingF(ref setting.healthMultiplier);
			}
			else if(menu.valueKey == BoostMultiplier)
			{
				menu.ApplyToSettingF(ref setting.boostMultiplier);
			}
			else if(menu.valueKey == AmmoMultiplier)
			{
				menu.ApplyToSettingF(ref setting.ammoMultiplier);
			}
			else if(menu.valueKey == ScaleMultiplier)
			{
				menu.ApplyToSettingF(ref setting.scaleMultiplier);
			}
		}
	}
	
	#region Input Actions
	
	private void NextSetting()
	{
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		// A human who is already ready cannot change settings.
		if(playerSlot.playerData.isReady && playerSlot.playerData.isHuman)
		{
			return;
		}
		
		menuIndex++;
		if(menuIndex >= menuItems.Length)
		{
			menuIndex = 0;
		}
		SetSelected();
		
		// Calls itself until it lands on an active item. For example, with items 0 to 4 where 1 is
		// inactive, moving down from 0 ends on 2.
		if(activeMenuItem == null)
		{
			NextSetting();
		}
		else if(!activeMenuItem.gameObject.activeSelf)
		{
			NextSetting();
		}
	}
	
	private void PrevSetting()
	{
		if(!gameObject.activeSelf)
		{
			return;
		}
		
		if(playerSlot.playerData.isReady && playerSlot.playerData.isHuman)
		{
			return;
		}
		
		menuIndex--;
		if(menuIndex < 0)
		{
			menuIndex = menuItems.Length - 1;
		}
		SetSelected();
		
		if(activeMenuItem == null)
		{
			PrevSetting();
		}
		else if(!activeMenuItem.gameObject.activeSelf)
		{
			PrevSetting();
		}
	}
	
	public void SetSelected()
	{
		if(activeMenuItem != null)
		{
			activeMenuItem.Unhighlight();
		}
		// The previous item is unhighlighted first so that only one item shows highlighted.
		activeMenuItem = menuItems[menuIndex];
		activeMenuItem.Highlight();
	}
	
	private void NextMenuItem()
	{
		if(gameObject.activeSelf)
		{
			activeMenuItem.NextItem();
		}
	}
	
	private void PrevMenuItem()
	{
		if(gameObject.activeSelf)
		{
			activeMenuItem.PrevItem();
		}
	}
	
	private void SelectMenuItem()
	{
		if(gameObject.activeSelf)
		{
			activeMenuItem.Select();
		}
	}
	
	#endregion
	
	public bool IsMasterControl()
	{
		// True when this slot's rewired player is the same one driving the root config's master
		// input.
		return playerSlot.playerData.rewiredPlayer.id == root.masterInput.rewiredPlayer.id;
	}
	
	public void ApplyTeamColor(Color color)
	{
		// White is swapped for orange before being used as every item's selected color.
		if(color == Color.white)
		{
			//Orange
			color = new Color(1.0f, 0.5f, 0.0f);
		}
		
		foreach(CustomGameSetting setting in menuItems)
		{
			setting.colorSelected = color;
		}
	}
}
