public static class Scenes
{
    public static void RegisterAll()
    {
        BootScenes.Register();
        GarageScenes.Register();
        SetupScenes.Register();
        MapScenes.Register();
    }
}
