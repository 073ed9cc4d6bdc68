/// <summary>
/// Returns the enum name in capitals, for example TRANSFORMING.
/// </summary>
public static class EquipClassExtensions
{
	public static string GetDisplayString(this EquipClass equipClass)
	{
		return equipClass.ToString().ToUpper();
	}
}
