/*
 * Runs the boot sequence as a chain of coroutines. Each InitStep runs the stage for the current
 * step, and that stage increments step. InitStep then waits delayPerStep seconds and starts a
 * fresh InitStep for the next stage. The stages run resolution, graphics, game data, then the
 * scene change, so with the default delay of 1 the load begins about 3 seconds in. Missing
 * references are skipped without stopping the sequence.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneInitialization : MonoBehaviour
{
    [Header("Initializer")]
    public GameDataInitializer gameDataInitializer;
    public GraphicsSettings graphicsSettings;

    [Header("Messages")]
    public Text loadingText;
    public string messageLoadingGraphics;
    public string messageLoadingGameData;
    public string messageStartingGame;

    [Header("Transition")]
    public string nextScene;
    public CanvasGroup overlay;

    /// <summary>
    /// 0 runs resolution, 1 graphics, 2 game data, and 3 or more loads nextScene.
    /// </summary>
    int step = 0;

    public float delayPerStep = 1;

    void Start()
    {
        StartCoroutine(InitStep());
    }

    IEnumerator InitStep()
    {
        if(step == 0)
		{
            InitResolution();
            yield return new WaitForSeconds(delayPerStep);
            // A new coroutine is started in place of a loop. step must already have advanced, or
            // the same stage would repeat forever.
            StartCoroutine(InitStep());
        }
        else if (step == 1)
        {
            InitGraphics();
            yield return new WaitForSeconds(delayPerStep);
            StartCoroutine(InitStep());
        }
        else if (step == 2)
        {
            InitGameData();
            yield return new WaitForSeconds(delayPerStep);
            StartCoroutine(InitStep());
        }
        else
		{
            GoToNextScene();
            yield return null;
        }
    }

    void InitResolution()
    {
        if (loadingText != null)
        {
            // The resolution stage shows the graphics message too.
            loadingText.text = messageLoadingGraphics;
        }

        if (ResolutionController.Instance != null)
        {
            ResolutionController.Instance.Initialize();
        }

        step++;
    }

    void InitGraphics()
    {
		if (loadingText != null)
		{
			loadingText.text = messageLoadingGraphics;
        }

        if (graphicsSettings != null)
        {
            graphicsSettings.LoadSettingsOnly();
            graphicsSettings.ApplySettingsOnly();
        }

        step++;
    }

    void InitGameData()
	{
		if (loadingText != null)
		{
			loadingText.text = messageLoadingGameData;
		}

		if (gameDataInitializer != null)
		{
			gameDataInitializer.Initialize();
		}

		step++;
    }

    void GoToNextScene()
    {
        if (loadingText != null)
        {
            loadingText.text = messageStartingGame;
        }

        if (overlay != null)
        {
            // With an overlay, fades its alpha to 1 over 0.2 seconds and loads the scene when the
            // tween completes; without one, loads at once.
            LeanTween.alphaCanvas(overlay, 1, 0.2f).setOnComplete(() =>
            {
                SceneManager.LoadScene(nextScene);
            });
        }
        else
        {
            SceneManager.LoadScene(nextScene);
        }
    }
}
