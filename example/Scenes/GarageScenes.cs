public static class GarageScenes
{
    public static void Register()
    {
    }
}
