/*
 * Plays the splash sequence. The image holds for fadeOutDuration seconds and fades over the same
 * time, then the movie plays. When the movie ends it fades out, and the title scene loads through
 * Preloader with an alpha transition. With the default of 2, the image is gone after 4 seconds.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using UnityEngine;
using UnityEngine.UI;

public class SceneLogos : MonoBehaviour
{
    public Image splashIndigoGaming;	
    public MoviePlayer splashIndigoEnt;

    public float fadeOutDuration = 2;

	private void Start()
	{
        LeanTween.alpha(splashIndigoGaming.rectTransform, 0, fadeOutDuration)
            .setDelay(fadeOutDuration)
            .setOnComplete(StartMovie);

        splashIndigoEnt.onMovieEnded += OnMovieEnded;
	}

	void StartMovie()
	{
        splashIndigoGaming.gameObject.SetActive(false);
        splashIndigoEnt.gameObject.SetActive(true);

        splashIndigoEnt.Play();
    }

    void OnMovieEnded()
    {
        LeanTween.alpha(splashIndigoEnt.transform as RectTransform, 0, fadeOutDuration)
			.setOnComplete(NextScene);
    }

    void NextScene()
    {
		MenuBGM.Play();

        Preloader.Instance.useAlphaTransition = true;
        Preloader.Instance.keepEnabledOnTransition = false;
        Preloader.Instance.LoadScene("SceneTitle");
    }

    // Update is called once per frame
    void Update()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            // Cancelling the image tween also drops its StartMovie completion, so the movie is not
            // started afterward.
            LeanTween.cancel(splashIndigoGaming.gameObject);

            splashIndigoEnt.Stop();

            splashIndigoGaming.gameObject.SetActive(false);
            splashIndigoEnt.gameObject.SetActive(false);
        }
    }
}
