/*
 * Sends screen views and game events through a serialized GoogleAnalyticsV4 component, which is
 * reached from anywhere through the static Instance set in Awake. Each event method builds a fresh
 * EventHitBuilder with a category, an action and usually a label, then passes it to LogEvent.
 * Overloads that take an Equippable log its name and skip null. Overloads that take a MechProfile
 * walk each body and weapon slot plus the internal weapons, feeding each one into the Equippable
 * overload.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
	/// <summary>
	/// Points at the most recently awakened Analytics, so it is null until some instance has run
	/// Awake.
	/// </summary>
	public static Analytics Instance;
	
	public const string CAT_Arcade = "Arcade";
	public const string CAT_CustomGame = "CustomGame";
	public const string LAB_Null = "(none)";
	
	/// <summary>
	/// Must be assigned in the Inspector before any log method runs, since each one calls it
	/// without a check.
	/// </summary>
	[SerializeField]
	private GoogleAnalyticsV4 ga;

	// Use this for initialization
	void Awake () 
	{
		// don't kill me on reload...that
		// is, spare me from mass genocide
		
		transform.SetParent(null);
		// DontDestroyOnLoad applies only to root objects, which is why the object is detached from
		// its parent first; after that it survives scene loads.
		DontDestroyOnLoad(gameObject);
		Instance = this;
	}
	
	public void LogScreen(string screenName)
	{
		// The screen name is passed through unchanged; the two wrappers below send the category
		// constants as screen names.
		ga.LogScreen(screenName);
	}
	
	public void LogScreen_Arcade()
	{
		ga.LogScreen(CAT_Arcade);
	}
	
	public void LogScreen_CustomGame()
	{
		ga.LogScreen(CAT_CustomGame);
	}
	
	public void Log_Garage_EquipBasicColor(string schemeName)
	{
		// Garage events use a literal category instead of one of the CAT constants.
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory("Garage");
		builder.SetEventAction("basicColorChange");
		builder.SetEventLabel(schemeName);
		ga.LogEvent(builder);
	}
	
	#region Custom Game

	//
	// CUSTOM GAME RECORD
	//
	public void Log_CustomGame_Map(string gameMap)
	{
		// Each custom game setting becomes one event: CustomGame is the category, the action names
		// the setting and the label carries its value as text.
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("gameMap");
		builder.SetEventLabel(gameMap);
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_TimeLimit(string gameDuration)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("gameDuration");
		builder.SetEventLabel(gameDuration);
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_GameMode(string gameMode)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("gameMode");
		builder.SetEventLabel(gameMode);
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_HumanPlayerCount(int playerCount)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("playerCountHuman");
		// The count becomes a label through ToString, so 3 is sent as the text "3" and not as an
		// event value.
		builder.SetEventLabel(playerCount.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_ComputerPlayerCount(int playerCount)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("playerCountComputer");
		builder.SetEventLabel(playerCount.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_TeamPlayerCount(string teamName, int playerCount)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		// The team name is folded into the action, so teamName "Red" with 2 players sends the
		// action "playerCountTeamRed" with the label "2".
		builder.SetEventAction("playerCountTeam" + teamName);
		builder.SetEventLabel(playerCount.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_TeamSetup(string setup)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("playerCountTeamSetup");
		builder.SetEventLabel(setup);
		ga.LogEvent(builder);
	}

	//
	// MATCH RECORD
	//
	public void Log_CustomGame_MatchFinished(bool matchFinished)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("matchFinished");
		// bool.ToString yields "True" or "False", and that text becomes the label.
		builder.SetEventLabel(matchFinished.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_Equip(string equipName)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("matchEquip");
		builder.SetEventLabel(equipName);
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_Equip(Equippable equippable)
	{
		// A null slot is skipped and sends no event.
		if (equippable != null)
		{
			Log_CustomGame_Equip(equippable.name);
		}
	}
	
	public void Log_CustomGame_Equip(MechProfile mechProfile)
	{
		if (mechProfile == null)
		{
			return;
		}
		
		// The eight fixed slots are visited in order, and each goes through the null check in the
		// Equippable overload. After that, one event is sent per internal weapon.
		Log_CustomGame_Equip(mechProfile.body.head);
		Log_CustomGame_Equip(mechProfile.body.torso);
		Log_CustomGame_Equip(mechProfile.body.arms);
		Log_CustomGame_Equip(mechProfile.body.legs);
		
		Log_CustomGame_Equip(mechProfile.weapons.left);
		Log_CustomGame_Equip(mechProfile.weapons.right);
		Log_CustomGame_Equip(mechProfile.weapons.shoulder);
		Log_CustomGame_Equip(mechProfile.weapons.back);
		
		foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals)
		{
			Log_CustomGame_Equip(internalWeapon);
		}
		
		// Unlike the winning and losing walks, this walk also records the internal count. With all
		// eight slots filled and 2 internals, it sends 10 matchEquip events and one
		// matchEquipInternalCount event labelled "2".
		Log_CustomGame_EquipInternalCount(mechProfile.weapons.internals.Count);
	}
	
	public void Log_CustomGame_EquipInternalCount(int internalCount)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("matchEquipInternalCount");
		builder.SetEventLabel(internalCount.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_WinningEquip(string equipName)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("matchEquipWinner");
		builder.SetEventLabel(equipName);
		ga.LogEvent(builder);
	}

	public void Log_CustomGame_WinningEquip(Equippable equippable)
	{
		if (equippable != null)
		{
			Log_CustomGame_WinningEquip(equippable.name);
		}
	}

	public void Log_CustomGame_WinningEquip(MechProfile mechProfile)
	{
		if (mechProfile == null)
		{
			return;
		}
		
		// This is the same walk as the Equip one, but it uses the matchEquipWinner action and
		// sends no internal count event.
		Log_CustomGame_WinningEquip(mechProfile.body.head);
		Log_CustomGame_WinningEquip(mechProfile.body.torso);
		Log_CustomGame_WinningEquip(mechProfile.body.arms);
		Log_CustomGame_WinningEquip(mechProfile.body.legs);
		
		Log_CustomGame_WinningEquip(mechProfile.weapons.left);
		Log_CustomGame_WinningEquip(mechProfile.weapons.right);
		Log_CustomGame_WinningEquip(mechProfile.weapons.shoulder);
		Log_CustomGame_WinningEquip(mechProfile.weapons.back);
		
		foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals)
		{
			Log_CustomGame_WinningEquip(internalWeapon);
		}
	}
		
	public void Log_CustomGame_LosingEquip(string equipName)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("matchEquipLoser");
		builder.SetEventLabel(equipName);
		ga.LogEvent(builder);
	}
	
	public void Log_CustomGame_LosingEquip(Equippable equippable)
	{
		if (equippable != null)
		{
			Log_CustomGame_LosingEquip(equippable.name);
		}
	}
	
	public void Log_CustomGame_LosingEquip(MechProfile mechProfile)
	{
		if (mechProfile == null)
		{
			return;
		}
		
		Log_CustomGame_LosingEquip(mechProfile.body.head);
		Log_CustomGame_LosingEquip(mechProfile.body.torso);
		Log_CustomGame_LosingEquip(mechProfile.body.arms);
		Log_CustomGame_LosingEquip(mechProfile.body.legs);
		
		Log_CustomGame_LosingEquip(mechProfile.weapons.left);
		Log_CustomGame_LosingEquip(mechProfile.weapons.right);
		Log_CustomGame_LosingEquip(mechProfile.weapons.shoulder);
		Log_CustomGame_LosingEquip(mechProfile.weapons.back);
		
		foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals)
		{
			Log_CustomGame_LosingEquip(internalWeapon);
		}
	}
	
	public void Log_CustomGame_MatchDuration(int matchDuration)
	{
		// track this with cool timing data so we can see
		// what the length of several games are, as well as the
		// average....time......per......match
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_CustomGame);
		builder.SetEventAction("matchDuration");
		// The duration goes into the numeric event value, and no label is set.
		builder.SetEventValue(matchDuration);
		ga.LogEvent(builder);
	}
	
	#endregion

	#region Arcade

	//
	// ARCADE RECORD
	//
	public void Log_Arcade_MatchFinished(bool matchFinished)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_Arcade);
		builder.SetEventAction("matchFinished");
		builder.SetEventLabel(matchFinished.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_Arcade_Difficulty(ComputerLevel difficulty)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_Arcade);
		builder.SetEventAction("matchDifficulty");
		// The name of the ComputerLevel member is sent as the label.
		builder.SetEventLabel(difficulty.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_Arcade_Winner(bool winner)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_Arcade);
		builder.SetEventAction("matchWinner");
		builder.SetEventLabel(winner.ToString());
		ga.LogEvent(builder);
	}
	
	public void Log_Arcade_Equip(string equipName)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_Arcade);
		builder.SetEventAction("matchEquip");
		builder.SetEventLabel(equipName);
		ga.LogEvent(builder);
	}
	
	public void Log_Arcade_Equip(Equippable equippable)
	{
		if (equippable != null)
		{
			Log_Arcade_Equip(equippable.name);
		}
	}
	
	public void Log_Arcade_WinningEquip(string equipName)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_Arcade);
		// The Arcade action names differ from the custom game ones: this uses matchWinningEquip,
		// where the custom game uses matchEquipWinner.
		builder.SetEventAction("matchWinningEquip");
		builder.SetEventLabel(equipName);
		ga.LogEvent(builder);
	}
	
	public void Log_Arcade_WinningEquip(Equippable equippable)
	{
		if (equippable != null)
		{
			Log_Arcade_WinningEquip(equippable.name);
		}
	}
	
	public void Log_Arcade_WinningEquip(MechProfile mechProfile)
	{
		if (mechProfile == null)
		{
			return;
		}
		
		// This walks the same eight slots and internal weapons as the custom game walks, under the
		// Arcade category.
		Log_Arcade_WinningEquip(mechProfile.body.head);
		Log_Arcade_WinningEquip(mechProfile.body.torso);
		Log_Arcade_WinningEquip(mechProfile.body.arms);
		Log_Arcade_WinningEquip(mechProfile.body.legs);
		
		Log_Arcade_WinningEquip(mechProfile.weapons.left);
		Log_Arcade_WinningEquip(mechProfile.weapons.right);
		Log_Arcade_WinningEquip(mechProfile.weapons.shoulder);
		Log_Arcade_WinningEquip(mechProfile.weapons.back);
		
		foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals)
		{
			Log_Arcade_WinningEquip(internalWeapon);
		}
	}
		
	public void Log_Arcade_LosingEquip(string equipName)
	{
		EventHitBuilder builder = new EventHitBuilder();
		builder.SetEventCategory(CAT_Arcade);
		builder.SetEventAction("matchLosingEquip");
		builder.SetEventLabel(equipName);
		ga.LogEvent(builder);
	}
	
	public void Log_Arcade_LosingEquip(Equippable equippable)
	{
		if (equippable != null)
		{
			Log_Arcade_LosingEquip(equippable.name);
		}
	}
	
	public void Log_Arcade_LosingEquip(MechProfile mechProfile)
	{
		if (mechProfile == null)
		{
			return;
		}
		
		// Like the winning walk, this sends one event per filled slot and per internal weapon,
		// with no internal count.
		Log_Arcade_LosingEquip(mechProfile.body.head);
		Log_Arcade_LosingEquip(mechProfile.body.torso);
		Log_Arcade_LosingEquip(mechProfile.body.arms);
		Log_Arcade_LosingEquip(mechProfile.body.legs);
		
		Log_Arcade_LosingEquip(mechProfile.weapons.left);
		Log_Arcade_LosingEquip(mechProfile.weapons.right);
		Log_Arcade_LosingEquip(mechProfile.weapons.shoulder);
		Log_Arcade_LosingEquip(mechProfile.weapons.back);
		
		foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals)
		{
			Log_Arcade_LosingEquip(internalWeapon);
		}
	}
	
	#endregion
}
