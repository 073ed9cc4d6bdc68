/*
 * Runs one persistent loading screen that fades in, loads a scene asynchronously with a progress
 * bar, and fades out. Awake keeps the first instance across scenes, hidden, and destroys any later
 * copy. LoadScene disables the EventSystem and every Rewired joystick, keyboard and mouse, then
 * picks random subtitle and tip text. After the fade-in it starts AsynchronousLoad, which fills
 * the bar and lets the scene activate. OnTransitionFinished re-enables input, fires
 * onPreloaderFinished once and clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Rewired;

public class Preloader : MonoBehaviour
{	
	public CanvasGroup canvasForeground;
	public Image progressBar;
	public Text subtitleText;
	public Text tipsText;
	public GameObject controlsOverlay;
	public GameObject titleOverlay;
	public bool isLoadingScene = false;

	[Header("Strings")]
	public string[] subtitles;
	public string[] tips;

	[Header("Settings")]
	public bool useAlphaTransition = true;
	public bool keepEnabledOnTransition = false;
	public static Preloader Instance;

	public Action onPreloaderFinished;

	/// <summary>
	/// Static, so the skip of the first subtitle happens once per run and not once per instance.
	/// </summary>
	private static bool firstTime = true;

	public bool isActive
	{
		get { return this.gameObject.activeInHierarchy; }
	}

	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
			// The instance starts hidden, so only LoadScene makes it visible.
			this.gameObject.SetActive( false );

			DontDestroyOnLoad( this.gameObject );

			// Debug console bug fix
			Debug.developerConsoleVisible = false;
		}
		else
		{
			Destroy( this.gameObject );
		}
	}

	void OnEnable()
	{
		DisplaySubtitle();
		DisplayTips();
	}

	public void LoadScene( string sceneName )
	{
		// Blocks a second load while one is running; OnTransitionFinished clears the flag. The
		// two-argument overload has no such check.
		if( isLoadingScene ) return;
		isLoadingScene = true;

		if( Analytics.Instance != null )
		{
			Analytics.Instance.LogScreen( sceneName );
		}

		LoadScene( sceneName, false );
	}

	public void LoadScene( string sceneName, bool showControls )
	{
		// Input is switched off so menus cannot react during the transition; OnTransitionFinished
		// turns it back on.
		if( EventSystem.current != null )
			EventSystem.current.enabled = false;

		SetControlsEnabled( false );

		DisplaySubtitle();
		DisplayTips();
		// The bar is reset before the object is shown so the last load's fill is not visible.
		progressBar.fillAmount = 0f;
		controlsOverlay.SetActive( showControls );
		titleOverlay.SetActive( !showControls );
		// Activating the object runs OnEnable, which picks the subtitle and tip again.
		this.gameObject.SetActive( true );

		// fade in to show preloader
		LeanTween.alphaCanvas( canvasForeground, 1f, 0.5f ).setOnComplete( ()=> 
			{
				StartCoroutine( AsynchronousLoad( sceneName ) );
			} );
	}

	/// <summary>
	/// Starts only after the fade-in finishes, from the setOnComplete callback in LoadScene.
	/// </summary>
	IEnumerator AsynchronousLoad( string sceneName )
	{
		// yield null once so OnEnable() will call
		yield return null;

		AsyncOperation operation = SceneManager.LoadSceneAsync( sceneName );
		// Holding activation keeps the reported progress at 0.9 until it is allowed below.
		operation.allowSceneActivation = false;

		while( !operation.isDone )
		{
			// Normalaize value back up
			float progress = Mathf.Clamp01( operation.progress / 0.9f );
			progressBar.fillAmount = progress;

			if( operation.progress == 0.9f )
			{
				operation.allowSceneActivation = true;
			}

			yield return null;
		}

		// Waits 0.5 s after the scene is done before the fade-out starts.
		yield return new WaitForSeconds( 0.5f );

		// fade out to hide preloader
		if( useAlphaTransition )
		{
			LeanTween.alphaCanvas( canvasForeground, 0f, 0.5f ).setOnComplete( OnTransitionFinished );
		}
		else
		{
			OnTransitionFinished();
		}
	}

	void DisplaySubtitle()
	{
		// The first call only clears the flag and leaves the subtitle text unchanged.
		if( firstTime == true )
		{
			firstTime = false;
			return;
		}

		subtitleText.text = subtitles.RandomElement().ToUpper();
	}

	void DisplayTips()
	{
		tipsText.text = tips.RandomElement();
	}

	void OnTransitionFinished()
	{
		if( !keepEnabledOnTransition )
		{
			this.gameObject.SetActive( false );
		}

		if( EventSystem.current != null )
			EventSystem.current.enabled = true;

		SetControlsEnabled( true );

		if( onPreloaderFinished != null )
		{
			onPreloaderFinished.Invoke();
		}

		// Clearing after the invoke makes each registered callback fire for one load only.
		onPreloaderFinished = null;
		isLoadingScene = false;
	}

	private void SetControlsEnabled( bool enabled )
	{
		// Returns without changes when Rewired is not ready, so any devices disabled earlier stay
		// disabled.
		if( ReInput.isReady == false )
		{
			return;
		}

		Controller[] joysticks = ReInput.controllers.GetControllers( ControllerType.Joystick );

		if( joysticks != null )
		{
			for( int i = 0; i < joysticks.Length; ++i )
			{
				joysticks[i].enabled = enabled;
			}
		}

		Controller[] keyboards = ReInput.controllers.GetControllers( ControllerType.Keyboard );

		if( keyboards != null )
		{
			for( int i = 0; i < keyboards.Length; ++i )
			{
				keyboards[i].enabled = enabled;
			}
		}

		Controller[] mice = ReInput.controllers.GetControllers( ControllerType.Mouse );

		if( mice != null )
		{
			for( int i = 0; i < mice.Length; ++i )
			{
				mice[i].enabled = enabled;
			}
		}
	}
}
