public static class MapScenes
{
    public static void Register()
    {
    }
}
