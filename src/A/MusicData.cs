/*
 * Asset for a background music track that is either a fixed clip or a random choice among other
 * music assets.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Music/BGM Data")]
public class MusicData : ScriptableObject
{
	public bool isRandom;
	[SerializeField]
	MusicData[] randomAudioPossibilities;
	[SerializeField]
	AudioClip audioClip;
	public string displayName;

	public AudioClip GetAudioClip()
	{
		if (isRandom)
		{
			// Each pick calls GetAudioClip again, so a random entry that is itself random is
			// resolved down to a fixed clip.
			return randomAudioPossibilities[Random.Range(0,randomAudioPossibilities.Length)].GetAudioClip();
		}
		else
		{
			return audioClip;
		}
	}
}
