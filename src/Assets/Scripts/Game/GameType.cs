/// <summary>
/// Kinds of game a session runs; post-game exits branch on it.
/// </summary>
public enum GameType
{
	CustomGame,
	Arcade,
	TestRun,
	Tutorial,
	Attract,
	Spectator,
	Multi_SingleInstancePVP,
	OnlineMatch
}
