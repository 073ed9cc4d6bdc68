using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    public static void Start(string scene)
    {
        EngineHost.Reset();
        Rewired.InputHost.Reset();
        Scenes.RegisterAll();
        SceneManager.LoadScene(scene);
    }
}
