using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds on AudioSources of one GameObject that it makes and keeps across scene
/// loads. Effects get a source each, for as long as they play; music and ambience are channels that play the clip of
/// their highest-priority outstanding request. Volumes are kept in PlayerPrefs.
/// </summary>
public static class AudioManager {
	const string kSFXVolumeKey = "SFXVolume";
	const string kVoiceVolumeKey = "VoiceVolume";
	const string kBGMVolumeKey = "BGMVolume";
	const string kAmbVolumeKey = "AmbVolume";

	static GameObject s_object;
	static List<AudioSource> s_sfxSources = new List<AudioSource>();
	static AudioSource s_bgmSource;
	static AudioSource s_ambSource;
	static List<AudioRequest> s_bgmRequests = new List<AudioRequest>();
	static List<AudioRequest> s_ambRequests = new List<AudioRequest>();

	public static float SFXVolume {
		get {
			return PlayerPrefs.GetFloat(kSFXVolumeKey, 1f);
		} set {
			PlayerPrefs.SetFloat(kSFXVolumeKey, value);
		}
	}

	public static float VoiceVolume {
		get {
			return PlayerPrefs.GetFloat(kVoiceVolumeKey, 1f);
		} set {
			PlayerPrefs.SetFloat(kVoiceVolumeKey, value);
		}
	}

	public static float BGMVolume {
		get {
			return PlayerPrefs.GetFloat(kBGMVolumeKey, 1f);
		} set {
			PlayerPrefs.SetFloat(kBGMVolumeKey, value);
			if (s_object) {
				s_bgmSource.volume = value;
			}
		}
	}

	public static float AmbVolume {
		get {
			return PlayerPrefs.GetFloat(kAmbVolumeKey, 1f);
		} set {
			PlayerPrefs.SetFloat(kAmbVolumeKey, value);
			if (s_object) {
				s_ambSource.volume = value;
			}
		}
	}

	public static AudioSource PlaySFX(AudioClip clip) {
		return PlaySFX(clip, false);
	}

	public static AudioSource PlaySFX(AudioClip[] clips) {
		return PlaySFX(Randomx.Element(clips), false);
	}

	public static AudioSource PlaySFX(AudioClip[] clips, bool unique) {
		return PlaySFX(Randomx.Element(clips), unique);
	}

	/// <summary>
	/// Plays the clip at the effects volume on a source of its own, which goes when the clip has
	/// played (a caller holding it sees it gone), and returns it. A unique clip that is still
	/// playing is not started again; its source is returned.
	/// </summary>
	public static AudioSource PlaySFX(AudioClip clip, bool unique) {
		if (clip == null) {
			return null;
		}
		MakeObject();
		s_sfxSources.RemoveAll(delegate(AudioSource source) { return !source; });
		if (unique) {
			foreach (AudioSource source in s_sfxSources) {
				if (source.clip == clip && source.isPlaying) {
					return source;
				}
			}
		}
		AudioSource played = s_object.AddComponent<AudioSource>();
		s_sfxSources.Add(played);
		played.clip = clip;
		played.volume = SFXVolume;
		played.Play();
		Object.Destroy(played, clip.length);
		return played;
	}

	public static AudioRequest PlayBGM(AudioClip clip, int priority) {
		MakeObject();
		AudioRequest request = new AudioRequest(clip, priority);
		s_bgmRequests.Add(request);
		UpdateChannel(s_bgmRequests, s_bgmSource);
		return request;
	}

	public static AudioRequest PlayAmb(AudioClip clip, int priority) {
		MakeObject();
		AudioRequest request = new AudioRequest(clip, priority);
		s_ambRequests.Add(request);
		UpdateChannel(s_ambRequests, s_ambSource);
		return request;
	}

	public static void CancelBGM(AudioRequest request) {
		s_bgmRequests.Remove(request);
		if (s_object) {
			UpdateChannel(s_bgmRequests, s_bgmSource);
		}
	}

	public static void CancelAmb(AudioRequest request) {
		s_ambRequests.Remove(request);
		if (s_object) {
			UpdateChannel(s_ambRequests, s_ambSource);
		}
	}

	/// <summary>
	/// Makes the sound object when there is none (at first use, or after it has been destroyed),
	/// and starts with no outstanding requests.
	/// </summary>
	static void MakeObject() {
		if (s_object) {
			return;
		}
		s_object = new GameObject("Audio Manager");
		Object.DontDestroyOnLoad(s_object);
		s_sfxSources.Clear();
		s_bgmRequests.Clear();
		s_ambRequests.Clear();
		s_bgmSource = s_object.AddComponent<AudioSource>();
		s_bgmSource.loop = true;
		s_bgmSource.volume = BGMVolume;
		s_ambSource = s_object.AddComponent<AudioSource>();
		s_ambSource.loop = true;
		s_ambSource.volume = AmbVolume;
	}

	/// <summary>
	/// Plays the clip of the highest-priority request (the latest among equals), going on
	/// without a restart when it is already playing, and stops when no request is left.
	/// </summary>
	static void UpdateChannel(List<AudioRequest> requests, AudioSource source) {
		AudioRequest top = null;
		foreach (AudioRequest request in requests) {
			if (top == null || request.m_priority >= top.m_priority) {
				top = request;
			}
		}
		if (top == null) {
			source.Stop();
			source.clip = null;
		} else if (source.clip != top.m_clip || !source.isPlaying) {
			source.clip = top.m_clip;
			source.Play();
		}
	}
}
