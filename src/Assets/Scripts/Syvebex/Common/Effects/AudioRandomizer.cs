/*
 * Plays one clip chosen at random from audioClips once at start, through the object's AudioSource,
 * adding one if none exists.
 */
using UnityEngine;

public class AudioRandomizer : MonoBehaviour
{
	public AudioClip[] audioClips;
    private AudioSource audioSource;
	// Use this for initialization
	void Start ()
	{
        audioSource = GetComponent <AudioSource> ();
        if (audioSource == null) audioSource = gameObject.AddComponent <AudioSource> ();
		int rand = UnityEngine.Random.Range (0, audioClips.Length);
        audioSource.PlayOneShot (audioClips [rand]);
	}
}
