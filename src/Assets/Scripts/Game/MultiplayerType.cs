/// <summary>
/// Whether a session is single-player or split-screen; the tutorial picks split-screen.
/// </summary>
public enum MultiplayerType
{
	Singleplayer,
	MultiplayerSplitScreen
}
