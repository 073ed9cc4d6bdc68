/*
 * Scales an AudioSource's volume by the profile's BGM, SFX or voice setting for its type,
 * re-applies it whenever the profile raises a volume change, and can tween BGM volume down.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class AudioSourceControlled : MonoBehaviour {

	public Type type;

	public enum Type {
		SFX,
		BGM,
		VOICE
	}

	[HideInInspector] public AudioSource audioSource;

	private float originalVolume;

	/// <summary>
	/// Returns the last BGM-typed instance found in the scene, or null if there is none.
	/// </summary>
	public static AudioSourceControlled GetBGMSource() {
		AudioSourceControlled sc = null;
		AudioSourceControlled[] allSC = FindObjectsOfType<AudioSourceControlled>();
		foreach (AudioSourceControlled item in allSC) {
			if (item.type == Type.BGM) {
				sc = item;
			}
		}
		return sc;
	}

	void Awake () {
		audioSource = GetComponent<AudioSource>();
		// Stored once so each Refresh multiplies the inspector volume (0.5 with a setting of 0.8
		// gives 0.4) instead of compounding earlier results.
		originalVolume = audioSource.volume;
		// Without a profile the source keeps its original volume and never subscribes to changes.
		if(Profile.Instance != null) {
			Refresh();
			Profile.Instance.audio.onChangeVolume += Refresh;
		}
	}

	public void FadeOut(float duration) {
		FadeOut(duration, 0f);
	}

	public void FadeOut(float duration, float volume) {
		if (Profile.Instance.audio.bgmEnabled) {
			// Tweens from bgmVolume to bgmVolume times the given fraction, ignoring
			// originalVolume, and does nothing while BGM is disabled.
			LeanTween.value(Profile.Instance.audio.bgmVolume, (Profile.Instance.audio.bgmVolume * volume), duration).setOnUpdate(LoopFadeOut);	
		}
	}

	public void ResetVolume() {
		if(audioSource != null) {
			audioSource.volume = Profile.Instance.audio.bgmVolume;
		}
	}

	void LoopFadeOut(float val) {
		if(audioSource != null) {
			audioSource.volume = val;
		}
	}

	void Refresh() {
		float value = 0;

		switch (type) {
			case Type.BGM:
				value = Profile.Instance.audio.bgmVolume;
				break;
			case Type.SFX:
				value = Profile.Instance.audio.sfxVolume;
				break;
			case Type.VOICE:
				value = Profile.Instance.audio.voiceVolume;
				break;
		}

		audioSource.volume = originalVolume * value;
	}

	void OnDestroy() {
		if(Profile.Instance != null) {
			// Removes the handler so the profile event no longer calls Refresh on this destroyed
			// component.
			Profile.Instance.audio.onChangeVolume -= Refresh;
		}
	}
}
