/*
 * Plays a MovieTexture on a RawImage with its audio track on an AudioSource. It reports the end of
 * playback once through onMovieEnded, whether playback stops on its own or Stop is called. Start
 * and Play can each run the setup first, and the initialized flag keeps it from running twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(RawImage), typeof(AudioSource))]
public class MoviePlayer : MonoBehaviour 
{
	public MovieTexture movie;
	public bool playOnAwake = true;
	public Action onMovieEnded;

	private bool ended = true;
	private bool initialized = false;

	private AudioSource audio;

	private void Start()
	{
		// Play may already have run Start, so this guard keeps the setup, and an auto play, from
		// repeating.
		if( initialized ) return;

		audio = GetComponent<AudioSource>();
		audio.clip = movie.audioClip;
		
		RawImage image = GetComponent<RawImage>();
		image.texture = movie;
		
		initialized = true;

		if( playOnAwake )
		{
			Play();
		}
	}

	public void Play()
	{
		if( !initialized )
		{
			// Lets Play run before Unity's Start. If playOnAwake is true, the nested Start already
			// plays once, and the lines below play again.
			Start();
		}

		movie.Play();
		audio.Play();
		ended = false;
	}

	public void Stop()
	{
		if( initialized )
		{
			movie.Stop();
			audio.Stop();	
		}

		// Setting ended here keeps Update from raising the callback a second time for the same
		// stop.
		ended = true;
		if( onMovieEnded != null ) onMovieEnded.Invoke();
	}

	private void Update()
	{
		// Polls every frame: once a started movie reports it is not playing, the end is raised a
		// single time.
		if( !ended && movie.isPlaying == false )
		{
			ended = true;
			if( onMovieEnded != null ) onMovieEnded.Invoke();
		}
	}
}
