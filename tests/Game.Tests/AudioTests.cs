// Tests of sound channels and volumes; voice lines, popups and the fanfare play in InputTests, HintTests and the puzzle tests.
using UnityEngine;
using Xunit;

/// <summary>
/// Both tests start from Scene.New and read AudioManager's private sources by reflection to see
/// which clip plays.
/// </summary>
public class AudioTests
{
	static T Child<T>(Transform parent)
	{
		GameObject go = new GameObject(typeof(T).Name, typeof(T));
		go.transform.parent = parent;
		return go.GetComponent<T>();
	}

	/// <summary>
	/// One flag per state name of the owning MetaState, in order; true lets the clip play in that
	/// state.
	/// </summary>
	static LinkedBool[] PlaysIn(bool first, bool second)
	{
		LinkedBool[] info = { new LinkedBool(), new LinkedBool() };
		info[0].val = first;
		info[1].val = second;
		return info;
	}

	[Fact]
	public void PlaySFXAndTheLeverBalanceClickPlayAtTheSavedEffectsVolumeAndAUniqueClipIsNotDoubled()
	{
		Scene.New();
		AudioManager.SFXVolume = 0.5f;
		GameSettings.SaveSettings();
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("SFXVolume", 1f));
		AudioClip clip = Scene.Audio("Click", 0.3f);
		AudioSource source = AudioManager.PlaySFX(clip);
		Assert.True(source.isPlaying);
		Assert.Same(clip, source.clip);
		Assert.Equal(0.5f, source.volume);
		Assert.Null(AudioManager.PlaySFX((AudioClip)null));
		Scene.Step();
		// A second plain PlaySFX of the same clip gets another source, while the unique call
		// returns the one already playing.
		Assert.NotSame(source, AudioManager.PlaySFX(clip));
		Assert.Same(source, AudioManager.PlaySFX(new AudioClip[] { clip }, true));
		// Not restarted: it ends 0.3 s after its first start.
		Scene.Step(2);
		Assert.False(source.isPlaying);
		LeverBalanceClickAudio click = new GameObject("Lever").AddComponent<LeverBalanceClickAudio>();
		Scene.Set(click, "m_pitchCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(10, 2)));
		Scene.Set(click, "m_volumeCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 1)));
		Scene.Step();
		click.transform.eulerAngles = new Vector3(0, 0, 5);
		Scene.Step();
		source = click.GetComponent<AudioSource>();
		// Angle 5 is midway along both curves: pitch 1.5, and volume 0.5 from the curve times the
		// saved 0.5 effects volume gives 0.25.
		Assert.Equal(1.5f, source.pitch, 3);
		Assert.Equal(0.25f, source.volume, 3);
	}

	[Fact]
	public void VarBGMPlaysTheHighestPriorityRequestAndFallsBackWhenItIsCancelled()
	{
		Scene.New();
		MetaState room = new GameObject("Room").AddComponent<MetaState>();
		room.m_stateNames = new string[] { "Dark", "Lit" };
		// Tense and wind may play only in Dark, state 0; calm plays in both states.
		VarBGM tense = Child<VarBGM>(room.transform);
		tense.m_bgm = Scene.Audio("Tense", 5f);
		tense.m_info = PlaysIn(true, false);
		VarBGM calm = Child<VarBGM>(room.transform);
		calm.m_bgm = Scene.Audio("Calm", 5f);
		calm.m_priority = 5;
		calm.m_info = PlaysIn(true, true);
		VarAmbient wind = Child<VarAmbient>(room.transform);
		wind.m_ambient = Scene.Audio("Wind", 5f);
		wind.m_info = PlaysIn(true, false);
		Scene.Step();
		AudioSource music = Scene.Get<AudioSource>(typeof(AudioManager), "s_bgmSource");
		AudioSource ambience = Scene.Get<AudioSource>(typeof(AudioManager), "s_ambSource");
		Assert.Same(tense.m_bgm, music.clip);
		Assert.True(music.isPlaying);
		Assert.True(ambience.isPlaying);
		// In Lit only calm's flag is true, so the music switches to calm and the ambience stops.
		room.State = 1;
		Assert.Same(calm.m_bgm, music.clip);
		Assert.True(music.isPlaying);
		Assert.False(ambience.isPlaying);
		// With calm destroyed no request allows Lit, so the music stops.
		Object.Destroy(calm.gameObject);
		Scene.Step();
		Assert.False(music.isPlaying);
	}
}
