/*
 * Resets the host, registers the scenes and loads initialization, which is handed the requested
 * scene to follow, or SceneLogos in place of itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Boot
{
    public static void Start(string scene)
    {
        EngineHost.Reset();
        Scenes.RegisterAll();
        BootScenes.nextScene = scene == "SceneInitialization" ? "SceneLogos" : scene;
        SceneManager.LoadScene("SceneInitialization");
    }
}
