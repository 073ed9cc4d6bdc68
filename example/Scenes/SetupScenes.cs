public static class SetupScenes
{
    public static void Register()
    {
    }
}
