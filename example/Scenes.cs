/// <summary>
/// Registers weapon prefabs, then the boot, garage, setup, map and menu scenes.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        WeaponPrefabs.Register();
        BootScenes.Register();
        GarageScenes.Register();
        SetupScenes.Register();
        MapScenes.Register();
        MenuScenes.Register();
    }
}
