/*
 * Plays menu music from one persistent object. The first instance survives scene loads, and later
 * copies destroy themselves. The static methods do nothing while no instance exists. PlayTrack
 * restarts playback only when the clip changes. For the same clip it resumes, and plays from the
 * start if resuming left it silent.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MenuBGM : MonoBehaviour
{
	[Header("Tracks")]
	public AudioClip titleTrack;
	public AudioClip[] tracks;

	private static MenuBGM instance;
	private AudioSource audioSource;

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		audioSource = GetComponent<AudioSource>();
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	public static void Play()
	{
		if(instance != null)
		{
			instance.PlayTrack(instance.titleTrack);
		}
	}

	public static void Play(int track)
	{
		if(instance != null)
		{
			instance.PlayTrack(instance.tracks[track]);
		}
	}

	public static void Pause()
	{
		if(instance != null)
		{
			instance.audioSource.Pause();
		}
	}

	public static void Unpause()
	{
		if(instance != null)
		{
			instance.audioSource.UnPause();
		}
	}

	private void PlayTrack(AudioClip clip)
	{
		if(audioSource.clip != clip)
		{
			audioSource.clip = clip;
			audioSource.Play();
		}
		else if(!audioSource.isPlaying)
		{
			audioSource.UnPause();
			if(!audioSource.isPlaying)
			{
				audioSource.Play();
			}
		}
	}
}
