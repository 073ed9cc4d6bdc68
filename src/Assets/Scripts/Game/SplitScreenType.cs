/// <summary>
/// Orientation of the split-screen division, held by CustomGameSession.
/// </summary>
public enum SplitScreenType
{
	Horizontal,
	Vertical
}
