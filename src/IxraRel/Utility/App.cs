/// <summary>
/// Holds the game's display name as a shared, writable static string.
/// </summary>
public static class App {
    public static string Name = "Garrison: Archangel";
}
