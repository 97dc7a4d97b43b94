// Tests for issue 7: effects, music and ambience channels, volumes, subtitles, popups and the completion fanfare.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AudioTests
{
	// AudioManager's own sources, read from its private statics.
	static object Manager(string field)
	{
		return typeof(AudioManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	static List<AudioSource> SfxSources()
	{
		return (List<AudioSource>)Manager("s_sfxSources");
	}

	static T Child<T>(Transform parent, string name)
	{
		GameObject go = new GameObject(name, typeof(T));
		go.transform.parent = parent;
		return go.GetComponent<T>();
	}

	static LinkedBool[] PlaysIn(bool first, bool second)
	{
		LinkedBool[] info = { new LinkedBool(), new LinkedBool() };
		info[0].val = first;
		info[1].val = second;
		return info;
	}

	// SkippableLockout's count outlives a scene: a test elsewhere that stopped while holding it
	// would show here.
	static void ClearLockout()
	{
		typeof(SkippableLockout).GetField("s_count", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
	}

	static ButtonCodePuzzle NewPuzzle()
	{
		ButtonCodePuzzle puzzle = new GameObject("Puzzle", typeof(ButtonCodePuzzle)).GetComponent<ButtonCodePuzzle>();
		Scene.Set(puzzle, "m_buttons", new ButtonCodeButton[0]);
		Scene.Set(puzzle, "m_correctSequence", new int[] { 3 });
		return puzzle;
	}

	[Fact]
	public void PlaySFXPlaysAtTheEffectsVolumeAndDoesNotDoubleAUniqueClip()
	{
		Scene.New();
		AudioManager.SFXVolume = 0.5f;
		AudioClip clip = Scene.Audio("Click", 0.3f);
		AudioSource source = AudioManager.PlaySFX(clip);
		Assert.True(source.isPlaying);
		Assert.Same(clip, source.clip);
		Assert.Equal(0.5f, source.volume);
		Assert.Null(AudioManager.PlaySFX((AudioClip)null));
		Assert.Null(AudioManager.PlaySFX(new AudioClip[0]));

		Scene.Step();
		Assert.NotSame(source, AudioManager.PlaySFX(clip));
		Assert.Same(source, AudioManager.PlaySFX(new AudioClip[] { clip }, true));

		// Not started again: it ends 0.3 s after its first start.
		Scene.Step(2);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void VarBGMPlaysTheHighestPriorityRequestAndFallsBackWhenItIsCancelled()
	{
		Scene.New();
		MetaState room = new GameObject("Room", typeof(MetaState)).GetComponent<MetaState>();
		room.m_stateNames = new string[] { "Dark", "Lit" };
		VarBGM tense = Child<VarBGM>(room.transform, "Tense");
		tense.m_bgm = Scene.Audio("Tense", 5f);
		tense.m_info = PlaysIn(true, false);
		VarBGM calm = Child<VarBGM>(room.transform, "Calm");
		calm.m_bgm = Scene.Audio("Calm", 5f);
		calm.m_priority = 5;
		calm.m_info = PlaysIn(true, true);
		VarAmbient wind = Child<VarAmbient>(room.transform, "Wind");
		wind.m_ambient = Scene.Audio("Wind", 5f);
		wind.m_info = PlaysIn(true, false);
		Scene.Step();

		AudioSource music = (AudioSource)Manager("s_bgmSource");
		AudioSource ambience = (AudioSource)Manager("s_ambSource");
		Assert.Same(tense.m_bgm, music.clip);
		Assert.True(music.isPlaying);
		Assert.True(ambience.isPlaying);

		room.State = 1;
		Assert.Same(calm.m_bgm, music.clip);
		Assert.True(music.isPlaying);
		Assert.False(ambience.isPlaying);

		Object.Destroy(calm.gameObject);
		Scene.Step();
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void LeverBalanceClickAudioFollowsTheTurnAtTheEffectsVolume()
	{
		Scene.New();
		AudioManager.SFXVolume = 0.5f;
		GameSettings.SaveSettings();
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("SFXVolume", 1f));

		GameObject lever = new GameObject("Lever", typeof(LeverBalanceClickAudio));
		LeverBalanceClickAudio click = lever.GetComponent<LeverBalanceClickAudio>();
		Scene.Set(click, "m_pitchCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(10, 2)));
		Scene.Set(click, "m_volumeCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 1)));
		Scene.Step();
		lever.transform.eulerAngles = new Vector3(0, 0, 5);
		Scene.Step();

		AudioSource source = lever.GetComponent<AudioSource>();
		Assert.Equal(1.5f, source.pitch, 3);
		Assert.Equal(0.25f, source.volume, 3);
	}

	[Fact]
	public void PowerButtonWithoutAUserPlaysALineWhoseSubtitleShowsUntilItEnds()
	{
		Scene.New();
		AudioManager.VoiceVolume = 0.6f;
		SubtitledAudio line = ScriptableObject.CreateInstance<SubtitledAudio>();
		line.clip = Scene.Audio("Nope", 0.25f);
		line.text = "I can't use that here.";
		Power power = ScriptableObject.CreateInstance<Power>();
		power.m_unusableSubtitles = new SubtitledAudio[] { line };
		PowerButton button = new GameObject("Power", typeof(PowerButton)).GetComponent<PowerButton>();
		button.m_power = power;

		Subtitles.PlaySubtitle(null);
		Assert.False(Subtitles.IsPlaying);
		button.OnInputUp();
		Assert.True(Subtitles.IsPlaying);
		AudioSource voice = SfxSources()[0];
		Assert.Same(line.clip, voice.clip);
		Assert.Equal(0.6f, voice.volume);
		Scene.Step();
		Assert.Contains("Label:I can't use that here.", Engine.Controls);

		Scene.Step(2);
		Assert.False(Subtitles.IsPlaying);
		Assert.False(voice.isPlaying);
		Assert.DoesNotContain("Label:I can't use that here.", Engine.Controls);
	}

	[Fact]
	public void PuzzleHelpPopupShowsUntilOKClosesItAndCallsBack()
	{
		Scene.New();
		ButtonCodePuzzle puzzle = NewPuzzle();
		PopupMessage help = ScriptableObject.CreateInstance<PopupMessage>();
		help.key = "Press the buttons in order.";
		puzzle.m_helpPopup = help;
		puzzle.OnHelpRequest();
		Scene.Step();
		int ok = Engine.Controls.IndexOf("Button:OK");
		Assert.Equal("Label:Press the buttons in order.", Engine.Controls[ok - 1]);

		bool closed = false;
		PopupMessageDisplay.ShowMessage(help, delegate { closed = true; });
		Engine.Press(ok);
		Scene.Step(2);
		Assert.True(closed);
		Assert.DoesNotContain("Button:OK", Engine.Controls);
	}

	[Fact]
	public void PuzzleCompletionWaitsForTheFanfareToFinish()
	{
		Scene.New();
		ClearLockout();
		CompletionFanfare fanfare = new GameObject("Fanfare", typeof(CompletionFanfare)).GetComponent<CompletionFanfare>();
		fanfare.m_sound = Scene.Audio("Fanfare", 0.5f);
		fanfare.m_duration = 0.5f;
		ButtonCodePuzzle puzzle = NewPuzzle();
		Scene.Step();

		puzzle.Press(3);
		Assert.Contains(SfxSources(), delegate(AudioSource s) { return s.clip == fanfare.m_sound && s.isPlaying; });
		Scene.Step(4);
		Assert.True(SkippableLockout.Active);
		Scene.Step(2);
		Assert.False(SkippableLockout.Active);
	}
}
