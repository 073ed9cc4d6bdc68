public static class BootScenes
{
    public static string nextScene = "SceneLogos";

    public static void Register()
    {
    }
}
