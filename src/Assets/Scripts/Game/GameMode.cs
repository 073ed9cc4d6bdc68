/// <summary>
/// Match rules; arcade uses Duel, test runs Elimination.
/// </summary>
public enum GameMode
{
	Elimination,
	Duel,
	Horde,
	Survival,
	Tutorial
}
