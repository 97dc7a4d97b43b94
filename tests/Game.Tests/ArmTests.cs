// Tests of the helper arm, its button, the power buttons and launchers, the usable effect and the arm tutorial.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ArmTests
{
	// Notes, when its queue starts, whether the use clip already plays.
	public class Probe : Action
	{
		public Animation m_arm;
		public bool m_ran, m_usePlaying;

		public override string ActionName
		{
			get { return "Probe"; }
		}

		protected override IEnumerator _StartAction(ActionProcessor processor)
		{
			m_ran = true;
			// Reading the Use clip's state at the moment the launched queue starts lets the test
			// check that the queue runs before Use has begun.
			m_usePlaying = m_arm["Use"].enabled;
			yield break;
		}
	}

	/// <summary>
	/// The hand button and power button boxes are placed at these points, and clicks at the same
	/// points hit them.
	/// </summary>
	static readonly Vector3 kHandButton = new Vector3(-200, 0, 0);
	static readonly Vector3 kPower = Vector3.zero;

	Hand m_hand;
	Animation m_arm;
	Power m_power;
	PowerButton m_button;

	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name, typeof(T)).GetComponent<T>();
	}

	static StateBool Flag(bool value)
	{
		StateBool flag = ScriptableObject.CreateInstance<StateBool>();
		flag.Value = value;
		return flag;
	}

	/// <summary>
	/// Registering each clip on the arm under its name is what lets the tests read its state as
	/// m_arm[name].
	/// </summary>
	AnimationClip Clip(string name, float length)
	{
		AnimationClip clip = Scene.Clip(name, length);
		m_arm.AddClip(clip, name);
		return clip;
	}

	// The hidden hand with its arm, its power button on Ignore Raycast as in the prefab, the hand button.
	public ArmTests()
	{
		Scene.NewWithInput();
		PowerButton.Suppressed = false;
		Hand.CurrentChallenge = null;
		m_hand = Make<Hand>("Hand");
		m_arm = Make<Animation>("Arm");
		m_arm.transform.parent = m_hand.transform;
		m_power = ScriptableObject.CreateInstance<Power>();
		m_power.m_enabledVar = Flag(true);
		m_power.m_onSelectedAnimation = Clip("Select", 0.3f);
		m_power.m_onUsedAnimation = Clip("Use", 1f);
		m_power.m_onUnlockAnimation = Clip("Unlock", 0.4f);
		m_power.m_usableIconMaterial = new Material((Shader)null);
		m_power.m_unusableIconMaterial = new Material((Shader)null);
		// There are two can't-use lines; the test asserts only that the line played is one of
		// them.
		m_power.m_unusableSubtitles = new SubtitledAudio[] { Line("No"), Line("Nope") };
		m_button = Scene.Box("Power", kPower, new Vector3(50, 50, 1)).AddComponent<PowerButton>();
		m_button.gameObject.layer = 2;
		m_button.m_power = m_power;
		m_button.m_buttonRenderer = m_button.gameObject.AddComponent<MeshRenderer>();
		m_button.m_usableParticleSystem = new ParticleEmitter[0];
		Scene.Box("Hand Button", kHandButton, new Vector3(50, 50, 1)).AddComponent<HandButton>();
		m_hand.m_arm = m_arm;
		m_hand.m_armAppearAnim = Clip("Appear", 0.5f);
		m_hand.m_armRetractAnim = Clip("Retract", 0.5f);
		m_hand.m_armIdleAnim = Clip("Idle", 2f);
		m_hand.m_armFreakoutAnim = Clip("Freakout", 0.6f);
		m_hand.m_armSlowAppearAnim = Clip("SlowAppear", 0.8f);
		m_hand.m_armCamera = Make<Camera>("Arm Camera");
		m_hand.m_blocker = new GameObject("Blocker");
		m_hand.m_powerButtons = new PowerButton[] { m_button };
		m_hand.m_armAppearSFX = Scene.Audio("Whoosh", 1f);
		m_hand.m_hintFadeInTime = m_hand.m_hintFadeOutTime = 0.3f;
		ArmText text = m_hand.m_hintText = Make<ArmText>("Hint");
		text.m_text = string.Empty;
		text.m_font = ScriptableObject.CreateInstance<SpriteFont>();
		// The font knows only H and i, the letters of the hint key that the show test sets.
		text.m_font.m_chars = new SpriteFont.SpriteChar[] { new SpriteFont.SpriteChar(), new SpriteFont.SpriteChar() };
		text.m_font.m_chars[0].m_index = 'H';
		text.m_font.m_chars[1].m_index = 'i';
		// The Power Manager shares the hand's array, so both see the one power button.
		Make<PowerManager>("Power Manager").m_powerButtons = m_hand.m_powerButtons;
		Scene.Step();
	}

	static SubtitledAudio Line(string text)
	{
		SubtitledAudio line = ScriptableObject.CreateInstance<SubtitledAudio>();
		line.text = text;
		line.clip = Scene.Audio(text, 1f);
		return line;
	}

	// A launcher of the power under a two-state MetaState, flagged for the second state only.
	PowerLauncher Launcher(ActionQueue queue)
	{
		PowerLauncher launcher = Make<PowerLauncher>("Launcher");
		launcher.transform.parent = Make<MetaState>("Room").transform;
		// Two state names give the MetaState two states. m_info is written only after
		// SyncToMetaState, and setting its entry 1 to true is what makes state 1 the usable one in
		// the tests.
		launcher.Controller.m_stateNames = new string[2];
		launcher.m_power = m_power;
		launcher.m_actionQueue = queue;
		launcher.SyncToMetaState();
		launcher.m_info[1].val = true;
		Scene.Step();
		return launcher;
	}

	static void Show()
	{
		// Six steps let the half-second appear clip finish and leave Idle playing, as the first
		// test checks.
		Scene.Click(kHandButton);
		Scene.Step(6);
	}

	[Fact]
	public void HandButtonShowsTheArmWithSoundAndHintThenHidesIt()
	{
		ChallengeNode challenge = ScriptableObject.CreateInstance<ChallengeNode>();
		challenge.m_hintKey = "Hi";
		Hand.CurrentChallenge = challenge;
		Scene.Click(kHandButton);
		// While the arm is shown, its camera is on and the blocker sits on layer 0. The appear
		// clip is caught mid-blend, neither starting nor finished.
		Assert.True(Hand.Shown && m_hand.m_armCamera.enabled);
		Assert.Equal(0, m_hand.m_blocker.layer);
		Assert.InRange(m_arm["Appear"].weight, 0.1f, 0.9f);
		AudioSource sound = Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources")[0];
		Assert.True(sound.isPlaying && sound.clip == m_hand.m_armAppearSFX);
		// The hint starts fully faded out. Six steps later it has passed 1, and by then the
		// challenge's hint key has become its text.
		Assert.Equal(0f, m_hand.m_hintText.m_fadeParam);
		Scene.Step(6);
		Assert.Equal("Hi", m_hand.m_hintText.m_text);
		Assert.True(m_hand.m_hintText.m_fadeParam > 1f);
		Assert.True(m_arm["Idle"].enabled && !m_arm["Appear"].enabled);

		Scene.Click(kHandButton);
		Assert.False(Hand.Shown);
		Assert.InRange(m_arm["Retract"].weight, 0.1f, 0.9f);
		Assert.Equal(2, m_hand.m_blocker.layer);
		// After the hide click, the blocker goes back to layer 2 at once, but the camera stays on
		// until the retract clip has played out.
		Assert.True(m_hand.m_armCamera.enabled);
		Scene.Step(6);
		Assert.False(m_hand.m_armCamera.enabled || m_arm["Retract"].enabled);
	}

	[Fact]
	public void PowerButtonTakesInputWhileShownAndEnabledAndIsUsableWhileALauncherIsOnAnInputLayerAsIsTheUsableEffect()
	{
		ParticleEmitter emitter = Make<ParticleEmitter>("Sparks");
		Scene.Set(Make<PowerUsableEffect>("Effect"), "m_emitters", new ParticleEmitter[] { emitter });
		PowerLauncher launcher = Launcher(null);
		// In state 0 the launcher's flag is off, so the button has no user, the sparks don't emit
		// and the icon is the unusable one.
		Assert.False(m_button.UserExists || emitter.emit);
		Assert.Same(m_power.m_unusableIconMaterial, m_button.m_buttonRenderer.sharedMaterial);
		launcher.Controller.State = 1;
		Scene.Step();
		Assert.True(m_button.UserExists && PowerManager.AnyPowerUsable && emitter.emit);
		Assert.Same(m_power.m_usableIconMaterial, m_button.m_buttonRenderer.sharedMaterial);
		// The lockout counts: two Adds need two Subtracts before the sparks emit again.
		SkippableLockout.Add();
		SkippableLockout.Add();
		Assert.False(emitter.emit);
		SkippableLockout.Subtract();
		Assert.True(SkippableLockout.Active);
		SkippableLockout.Subtract();
		Assert.True(emitter.emit);
		// Turning the power off stops it being usable even with the launcher still in state 1.
		// Moving the launcher to layer 2 then drops the button's user.
		m_power.m_enabledVar.Value = false;
		Scene.Step();
		Assert.False(PowerManager.AnyPowerUsable || emitter.emit);
		launcher.gameObject.layer = 2;
		Scene.Step();
		Assert.False(m_button.UserExists);

		Show();
		// While the power is off, the shown button stays on layer 2. Turning it on moves it to
		// layer 0 straight away, with no step, and hiding the arm puts it back on 2.
		Assert.Equal(2, m_button.gameObject.layer);
		m_power.m_enabledVar.Value = true;
		Assert.Equal(0, m_button.gameObject.layer);
		Scene.Click(kHandButton);
		Assert.Equal(2, m_button.gameObject.layer);
	}

	[Fact]
	public void PowerButtonPlaysACantUseLineOrLaunchesAUsablePowerThenStaysSuppressed()
	{
		Subtitles subtitles = Make<Subtitles>("Subtitles");
		Show();
		Scene.Click(kPower);
		// The first click on an unusable power plays one of its can't-use lines. A second click
		// while that line plays leaves the end time alone, so the line is not restarted.
		Assert.True(Subtitles.IsPlaying);
		Assert.Contains(Scene.Get<SubtitledAudio>(subtitles, "m_subtitle"), m_power.m_unusableSubtitles);
		float end = Scene.Get<float>(subtitles, "m_endTime");
		Scene.Click(kPower);
		Assert.Equal(end, Scene.Get<float>(subtitles, "m_endTime"));

		Probe probe = new GameObject("Queue", typeof(ActionQueue), typeof(Probe)).GetComponent<Probe>();
		probe.m_arm = m_arm;
		Launcher(probe.GetComponent<ActionQueue>()).Controller.State = 1;
		Scene.Step();
		Scene.Click(kPower);
		// The click plays Select and raises the lockout but does not yet run the queue. Five steps
		// later the queue has run before Use began, Use plays, the lockout is gone and the button
		// is off input.
		Assert.True(m_arm["Select"].enabled && SkippableLockout.Active);
		Assert.False(probe.m_ran);
		Scene.Step(5);
		Assert.True(probe.m_ran && !probe.m_usePlaying);
		Assert.True(m_arm["Use"].enabled && !SkippableLockout.Active);
		Assert.Equal(2, m_button.gameObject.layer);
		Scene.Step(10);
		// Ten more steps on, the arm has hidden itself.
		Assert.False(Hand.Shown || m_hand.m_armCamera.enabled);

		Scene.Click(kHandButton);
		// Showing the arm again keeps the button on layer 2 until the appear clip has finished,
		// six steps on.
		Assert.Equal(2, m_button.gameObject.layer);
		Scene.Step(6);
		Assert.Equal(0, m_button.gameObject.layer);
	}

	[Fact]
	public void UnlockAnimationActionPlaysTheUnlockClipOnTheHand()
	{
		ActionQueue queue = new GameObject("Unlock", typeof(ActionQueue), typeof(PowerUnlockAnimationAction)).GetComponent<ActionQueue>();
		queue.GetComponent<PowerUnlockAnimationAction>().m_power = m_power;
		// m_lockout makes the queue hold the skippable lockout while the unlock clip plays. It is
		// still held after three steps and gone after five, with the clip's time at its full 0.4
		// seconds.
		queue.m_lockout = true;
		queue.StartActionQueue();
		Assert.True(m_arm["Unlock"].enabled);
		Scene.Step(3);
		Assert.True(SkippableLockout.Active);
		Scene.Step(2);
		Assert.Equal(0.4f, m_arm["Unlock"].time);
		Assert.False(SkippableLockout.Active);
	}

	static ArmTutorial Tutorial(bool enabled)
	{
		ArmTutorial tutorial = Make<ArmTutorial>("Tutorial");
		// m_enabler decides whether the tutorial stays; each step is a renderer with an animation
		// of its own.
		tutorial.m_enabler = Flag(enabled);
		tutorial.m_step0 = new GameObject("Tap the arm", typeof(MeshRenderer), typeof(Animation)).transform;
		tutorial.m_step1 = new GameObject("Pick a power", typeof(MeshRenderer), typeof(Animation)).transform;
		tutorial.m_step0.animation.clip = Scene.Clip("Tap", 1f);
		tutorial.m_step1.animation.clip = Scene.Clip("Pick", 1f);
		return tutorial;
	}

	[Fact]
	public void FreakoutAndSlowShowPlayTheirClipsAndArmTutorialShowsTheStepForTheArm()
	{
		ArmTutorial tutorial = Tutorial(true), unwanted = Tutorial(false);
		Scene.Step();
		// One step on, the tutorial whose flag is false compares equal to null, as a destroyed
		// Unity object does.
		Assert.True(unwanted == null);
		Renderer step0 = tutorial.m_step0.renderer, step1 = tutorial.m_step1.renderer;
		// Before the arm shows, only the first step, tapping the arm, is visible and animating.
		Assert.True(step0.enabled && step0.animation.isPlaying && !step1.enabled);
		Hand.SlowShow();
		Assert.True(m_hand.m_armCamera.enabled && m_arm["SlowAppear"].enabled);
		Scene.Step(9);
		// After the slow appear clip, the arm idles and the tutorial moves on to its second step.
		Assert.True(m_arm["Idle"].enabled && !m_arm["SlowAppear"].enabled);
		Assert.True(step1.enabled && !step0.enabled);
		// The second step hides while the lockout is active and comes back one step after it ends.
		SkippableLockout.Add();
		Scene.Step();
		Assert.False(step1.enabled);
		SkippableLockout.Subtract();
		Scene.Step();
		Assert.True(step1.enabled);

		Hand.Freakout();
		// Freakout shows the arm and plays its clip. Within seven steps it hides the arm and turns
		// its camera off by itself.
		Assert.True(Hand.Shown && m_arm["Freakout"].enabled);
		Scene.Step(7);
		Assert.False(Hand.Shown || m_hand.m_armCamera.enabled);
	}
}
