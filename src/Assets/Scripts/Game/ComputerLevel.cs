public enum ComputerLevel
{
	Casual = 0,
	Easy = 1,
	Normal = 2,
	Hard = 3,
	Insane = 4,
	/// <summary>
	/// None marks a player with no computer control. Analytics counts such players as human ("P").
	/// </summary>
	None = 5
}
