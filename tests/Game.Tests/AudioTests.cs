// Tests for issue 7: sound channels, volumes, subtitles, popups and the completion fanfare.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioTests
{
	static T Child<T>(Transform parent)
	{
		GameObject go = new GameObject(typeof(T).Name, typeof(T));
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

	static ButtonCodePuzzle NewPuzzle()
	{
		ButtonCodePuzzle puzzle = new GameObject("Puzzle").AddComponent<ButtonCodePuzzle>();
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
		Scene.Step();
		Assert.NotSame(source, AudioManager.PlaySFX(clip));
		Assert.Same(source, AudioManager.PlaySFX(new AudioClip[] { clip }, true));
		// Not restarted: it ends 0.3 s after its first start.
		Scene.Step(2);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void VarBGMPlaysTheHighestPriorityRequestAndFallsBackWhenItIsCancelled()
	{
		Scene.New();
		MetaState room = new GameObject("Room").AddComponent<MetaState>();
		room.m_stateNames = new string[] { "Dark", "Lit" };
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
		LeverBalanceClickAudio click = new GameObject("Lever").AddComponent<LeverBalanceClickAudio>();
		Scene.Set(click, "m_pitchCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(10, 2)));
		Scene.Set(click, "m_volumeCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 1)));
		Scene.Step();
		click.transform.eulerAngles = new Vector3(0, 0, 5);
		Scene.Step();
		AudioSource source = click.GetComponent<AudioSource>();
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
		line.text = "Not here.";
		Power power = ScriptableObject.CreateInstance<Power>();
		power.m_unusableSubtitles = new SubtitledAudio[] { line };
		PowerButton button = new GameObject("Power").AddComponent<PowerButton>();
		button.m_power = power;
		Subtitles.PlaySubtitle(null);
		Assert.False(Subtitles.IsPlaying);
		button.OnInputUp();
		Assert.True(Subtitles.IsPlaying);
		AudioSource voice = Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources")[0];
		Assert.Same(line.clip, voice.clip);
		Assert.Equal(0.6f, voice.volume);
		Scene.Step();
		Assert.Contains("Label:Not here.", Engine.Controls);
		Scene.Step(2);
		Assert.False(Subtitles.IsPlaying);
		Assert.DoesNotContain("Label:Not here.", Engine.Controls);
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
		CompletionFanfare fanfare = new GameObject("Fanfare").AddComponent<CompletionFanfare>();
		fanfare.m_sound = Scene.Audio("Fanfare", 0.5f);
		fanfare.m_duration = 0.5f;
		ButtonCodePuzzle puzzle = NewPuzzle();
		Scene.Step();
		puzzle.Press(3);
		Assert.Contains(Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources"), delegate(AudioSource s) { return s.clip == fanfare.m_sound && s.isPlaying; });
		Scene.Step(4);
		Assert.True(SkippableLockout.Active);
		Scene.Step(2);
		Assert.False(SkippableLockout.Active);
	}
}
