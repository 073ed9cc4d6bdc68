/// <summary>
/// Custom-game advanced options, kept as list indices plus the values they select. Reset, also run
/// by the constructor, sets every index to 0, every multiplier to 1 and the control map to gamepad
/// control 0's name.
/// </summary>
public class AdvancedSetting
{
	public int indexControlMapping;
	public int indexHealthMultiplier;
	public int indexBoostMultiplier;
	public int indexAmmoMultiplier;
	public int indexScaleMultiplier;

	public string controlMap;

	public float healthMultiplier;
	public float boostMultiplier;
	public float ammoMultiplier;
	public float scaleMultiplier;

	public AdvancedSetting()
	{
		Reset();
	}

	public void Reset()
	{
		indexControlMapping = 0;
		indexHealthMultiplier = 0;
		indexBoostMultiplier = 0;
		indexAmmoMultiplier = 0;
		indexScaleMultiplier = 0;
		controlMap = Settings.GetGamepadControlName(0);
		healthMultiplier = 1f;
		boostMultiplier = 1f;
		ammoMultiplier = 1f;
		scaleMultiplier = 1f;
	}
}
