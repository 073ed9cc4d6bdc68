/// <summary>
/// Process-wide static boolean toggles, each false until some code sets it.
/// </summary>
public class CheatSettings
{
	public static bool arcade_OneshotEnemies = false;
	public static bool arcade_OneRoundTotal = false;
	public static bool arcade_OneMatchTotal = false;
	public static bool SDMode = false;
}
