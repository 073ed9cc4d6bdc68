/*
 * Registers the startup prefabs and the two scenes that open the game. Register first builds the
 * GameData, menu music and disclaimer prefabs, then gives EngineHost the builders for the
 * initialization and logo scenes. The initialization builder fetches those prefabs by name and
 * copies nextScene, which Boot.Start sets before loading, into its scene component.
 */
using UnityEngine;
using UnityEngine.UI;

public static class BootScenes
{
    /// <summary>
    /// Read only when the initialization scene is built, so it has to be set before that scene
    /// loads; a change made afterwards reaches only the next build.
    /// </summary>
    public static string nextScene = "SceneLogos";

    public static void Register()
    {
        // The prefab names used here have to match the GetPrefab lookups in Initialization.
        GameDataPrefab();
        GameObject bgm = Build.Prefab("MenuBGM", typeof(AudioSource), typeof(MenuBGM), typeof(AudioSourceControlled));
        MenuBGM menuBgm = bgm.GetComponent<MenuBGM>();
        menuBgm.titleTrack = Build.Clip("BGM_Title");
        menuBgm.tracks = new[] { Build.Clip("BGM_Arcade"), Build.Clip("BGM_Garage") };
        bgm.GetComponent<AudioSourceControlled>().type = AudioSourceControlled.Type.BGM;
        Build.Prefab("AlphaDisclaimer", typeof(AlphaDisclaimer));

        EngineHost.RegisterScene("SceneInitialization", Initialization);
        EngineHost.RegisterScene("SceneLogos", Logos);
    }

    static void GameDataPrefab()
    {
        GameObject root = Build.Prefab("GameData");
        Build.Add<Data>("Data", root.transform);
        Build.Add<Profile>("Profile", root.transform);

        // The preloader lives on a Canvas child of GameData; its foreground CanvasGroup starts at
        // alpha 0, so it is invisible until that is changed.
        Preloader preloader = Build.Add<Canvas>("Preloader", root.transform).gameObject.AddComponent<Preloader>();
        Transform p = preloader.transform;
        preloader.canvasForeground = preloader.gameObject.AddComponent<CanvasGroup>();
        preloader.canvasForeground.alpha = 0f;
        preloader.progressBar = Build.Image("PreloaderProgressBar", p);
        preloader.subtitleText = Build.Text("PreloaderSubtitle", p);
        preloader.tipsText = Build.Text("PreloaderTips", p);
        preloader.titleOverlay = Build.Image("PreloaderTitle", p).gameObject;
        preloader.subtitles = new[] { "Archangel", "Garrison", "Mech arena" };
        preloader.tips = new[] { "Quick-boost to dodge.", "Lock on to keep your target in view.", "Guard breaks under heavy blows." };

        PreloaderControlDisplay controls = Build.Add<PreloaderControlDisplay>("PreloaderControls", p);
        preloader.controlsOverlay = controls.gameObject;
        controls.controlRoot = Build.Object("PreloaderControlRoot", controls.transform);
        controls.controlNames = new[] { "GamepadA", "GamepadB", "GamepadC" };
        // One display per control name, named from it, so PreloaderControlsGamepadA is the first;
        // the four user images are numbered 1 to 4.
        controls.controlDisplay = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            controls.controlDisplay[i] = Build.Image("PreloaderControls" + controls.controlNames[i], controls.controlRoot.transform).gameObject;
        }
        controls.controlUsers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            controls.controlUsers[i] = Build.Image("PreloaderControlUser" + (i + 1), controls.controlRoot.transform).gameObject;
        }

        Analytics analytics = Build.Add<Analytics>("Analytics", root.transform);
        MenuScenes.Set(analytics, "ga", analytics.gameObject.AddComponent<GoogleAnalyticsV4>());
    }

    static void Initialization()
    {
        // Only the texts, graphics panel and overlay go under the canvas; the resolution
        // controller and the initialization component sit at the scene root.
        Build.Add<ResolutionController>("ResolutionController");
        Build.EventSystem();
        Canvas canvas = Build.Canvas("CanvasInitialization");

        SceneInitialization init = Build.Add<SceneInitialization>("SceneInitialization");
        init.gameDataInitializer = init.gameObject.AddComponent<GameDataInitializer>();
        init.gameDataInitializer.gameDataPrefab = EngineHost.GetPrefab("GameData");
        init.gameDataInitializer.bgmPrefab = EngineHost.GetPrefab("MenuBGM");
        init.gameDataInitializer.disclaimerPrefab = EngineHost.GetPrefab("AlphaDisclaimer");
        init.graphicsSettings = MenuScenes.GraphicsPanel(canvas.transform, null);
        init.loadingText = Build.Text("LoadingText", canvas.transform);
        init.messageLoadingGraphics = "Loading graphics...";
        init.messageLoadingGameData = "Loading game data...";
        init.messageStartingGame = "Starting game...";
        // The overlay Image gets a CanvasGroup at alpha 0, so it starts fully transparent.
        init.overlay = Build.Image("Overlay", canvas.transform).gameObject.AddComponent<CanvasGroup>();
        init.overlay.alpha = 0f;
        init.nextScene = nextScene;
        init.delayPerStep = 0.5f;
    }

    static void Logos()
    {
        Build.EventSystem();
        Canvas canvas = Build.Canvas("CanvasLogos");
        SceneLogos logos = Build.Add<SceneLogos>("SceneLogos");
        // The splash image is shown directly; the movie player sits on its own RectTransform
        // object with a clip-backed movie of duration 4 and starts inactive.
        logos.splashIndigoGaming = Build.Image("SplashIndigoGaming", canvas.transform);
        logos.splashIndigoEnt = Build.Object("SplashIndigoEnt", canvas.transform, typeof(RectTransform)).AddComponent<MoviePlayer>();
        logos.splashIndigoEnt.movie = new MovieTexture { name = "IndigoEntertainment", duration = 4f, audioClip = Build.Clip("IndigoEntertainment") };
        logos.splashIndigoEnt.gameObject.SetActive(false);
    }
}
