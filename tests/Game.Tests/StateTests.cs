// Tests of state variables, meta states, profiles and options.
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class StateTests
{
	/// <summary>
	/// An action whose start only bumps m_runs and ends at once, so a test can count which queue
	/// was started.
	/// </summary>
	public class CountAction : Action
	{
		public int m_runs;

		public override string ActionName
		{
			get { return "Count"; }
		}

		protected override IEnumerator _StartAction(ActionProcessor processor)
		{
			m_runs++;
			yield break;
		}
	}

	/// <summary>
	/// Counts ProfileReset calls, so the repair test can check that a registered dependent is reset
	/// exactly once.
	/// </summary>
	class Dependent : IProfileDependent
	{
		public int m_resets;

		public void ProfileReset()
		{
			m_resets++;
		}
	}

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from its own Scene.New().
	/// </summary>
	public StateTests()
	{
		Scene.New();
	}

	/// <summary>
	/// The "StateTests." prefix is part of the saved key, as in the line "StateTests.run.count=3"
	/// that the profile test reads back.
	/// </summary>
	static T Var<T>(string name) where T : StateVariable
	{
		T variable = ScriptableObject.CreateInstance<T>();
		variable.name = "StateTests." + name;
		return variable;
	}

	static StateBool Flag(string name, bool value)
	{
		StateBool flag = Var<StateBool>(name);
		flag.Value = value;
		return flag;
	}

	static OptionBool Option(string name)
	{
		OptionBool option = ScriptableObject.CreateInstance<OptionBool>();
		option.name = "StateTests." + name;
		return option;
	}

	/// <summary>
	/// Pairs option with value by index: m_options[0] takes m_values[0].
	/// </summary>
	static OptionSet Set(OptionBool option, bool value)
	{
		OptionSet set = ScriptableObject.CreateInstance<OptionSet>();
		set.m_options = new OptionBool[] { option };
		set.m_values = new bool[] { value };
		return set;
	}

	/// <summary>
	/// A null entry gives a journal page with no variable, whose age the ages test expects to start
	/// at 1 and rise on each real change.
	/// </summary>
	static Book NewBook(params StateBool[] vars)
	{
		GameObject obj = new GameObject("Book");
		Book book = obj.AddComponent<Book>();
		book.m_scrollbar = obj.AddComponent<Scrollbar>();
		book.m_journalListLength = 0;
		book.m_journalPageData = new JournalPageData[vars.Length];
		for (int i = 0; i < vars.Length; i++)
		{
			book.m_journalPageData[i] = new JournalPageData();
			book.m_journalPageData[i].m_var = vars[i];
		}
		return book;
	}

	static MetaState NewMetaState(int states)
	{
		MetaState meta = new GameObject("Meta").AddComponent<MetaState>();
		meta.m_stateNames = new string[states];
		return meta;
	}

	/// <summary>
	/// The new component's object is parented under meta, so it sits below the meta state in the
	/// hierarchy.
	/// </summary>
	static T Child<T>(MetaState meta)
	{
		GameObject obj = new GameObject(typeof(T).Name);
		obj.transform.parent = meta.transform;
		return obj.AddComponent<T>();
	}

	static int[] Ages(Book book)
	{
		int[] ages = new int[book.m_journalPageData.Length];
		for (int i = 0; i < ages.Length; i++)
			ages[i] = book.m_journalPageData[i].Age;
		return ages;
	}

	[Fact]
	public void BookAgesEntriesOnRealChangesOnly()
	{
		StateBool a = Var<StateBool>("ages.a"), b = Var<StateBool>("ages.b");
		Book book = NewBook(a, b, null);
		Scene.Step();
		StateManager.Subscribe(a, book);
		Assert.Equal(new int[] { -1, -1, 1 }, Ages(book));

		// The second write of true is no change, so ages move once: a from -1 to 0 and the null
		// page from 1 to 2.
		a.Value = true;
		a.Value = true;
		Assert.Equal(new int[] { 0, -1, 2 }, Ages(book));
		// b's change sets its page to 0 and ages each page that already had an age by one, giving
		// 1, 0, 3.
		b.Value = true;
		Assert.Equal(new int[] { 1, 0, 3 }, Ages(book));

		// Once b is unsubscribed, its change leaves every age as it was.
		StateManager.Unsubscribe(b, book);
		b.Value = false;
		Assert.Equal(new int[] { 1, 0, 3 }, Ages(book));
	}

	[Fact]
	public void ProfileSavedAndLoadedInAFreshRunKeepsValuesAndAges()
	{
		StateBool found = Var<StateBool>("run.found");
		// These variables are not kept in locals; only their saved values matter later.
		Var<StateInt>("run.count").Value = 3;
		Var<StateString>("run.place").Value = "Hall";
		OptionBool expert = Option("expert");
		OptionManager.Add(Set(expert, true), OptionLayer.Profile, false);
		AudioManager.SFXVolume = 0.25f;
		GameSettings.SaveSettings();
		Book book = NewBook(found, null);
		Scene.Step();
		found.Value = true;
		// The ages are copied now, because the later scene must rebuild the same numbers from the
		// profile.
		int[] ages = Ages(book);
		ProfileManager.CurrentProfile.Save();

		// A fresh run: the title's first frame has the place; a save there keeps the lines of the rest.
		Scene.New(true);
		StateString place = Var<StateString>("run.place");
		Scene.Step();
		Assert.Equal("Hall", place.Value);
		ProfileManager.CurrentProfile.Save();
		// The second save happens before count is registered again, yet its line is still in the
		// states file.
		Assert.Contains("StateTests.run.count=3", File.ReadAllLines(Path.Combine(ProfileManager.CurrentProfile.Folder, "states")));

		// A later scene: its variables and journal get their saved values as they register.
		found = Var<StateBool>("run.found");
		StateInt count = Var<StateInt>("run.count");
		book = NewBook(found, null);
		Scene.Step();
		Assert.False(ProfileManager.CurrentProfile.Corrupted);
		Assert.True(found.Value);
		Assert.Equal(3, count.Value);
		Assert.Equal(ages, Ages(book));
		Assert.True(Option("expert").Value);
		Assert.Equal(0.25f, AudioManager.SFXVolume);
	}

	[Fact]
	public void CorruptedProfileIsMarkedAndRepaired()
	{
		// The three profile files are written by hand, and the journal holds a line that is not a
		// number.
		string folder = Path.Combine(Application.persistentDataPath, "Profile");
		Directory.CreateDirectory(folder);
		File.WriteAllLines(Path.Combine(folder, "states"), new string[] { "StateTests.bad.found=True" });
		File.WriteAllLines(Path.Combine(folder, "journal"), new string[] { "not a number" });
		File.WriteAllLines(Path.Combine(folder, "options"), new string[] { "StateTests.bad.expert=True" });
		OptionBool expert = Option("bad.expert");
		StateBool found = Var<StateBool>("bad.found");
		NewBook(found);
		Dependent dependent = new Dependent();
		ProfileManager.RegisterDependent(dependent);
		Scene.Step();
		// The profile is marked corrupted, yet the readable states and options were still applied.
		Assert.True(ProfileManager.CurrentProfile.Corrupted);
		Assert.True(found.Value);
		Assert.True(expert.Value);

		// The repair drops the profile option, deletes the bad journal file, clears found and
		// resets the dependent once.
		ProfileManager.EnsureProfilesValid();
		Assert.False(expert.Value);
		Assert.False(ProfileManager.CurrentProfile.Corrupted);
		Assert.False(File.Exists(Path.Combine(folder, "journal")));
		Assert.False(found.Value);
		Assert.Equal(1, dependent.m_resets);
	}

	[Fact]
	public void VarBGMKeepsItsRequestWhileTheStateWantsMusic()
	{
		// Three states, with music wanted in states 1 and 2 only.
		MetaState meta = NewMetaState(3);
		meta.m_stateVar = Var<StateInt>("music.state");
		VarBGM bgm = Child<VarBGM>(meta);
		bgm.m_bgm = Scene.Audio("music", 10f);
		bgm.SyncToMetaState();
		bgm.m_info[1].val = bgm.m_info[2].val = true;
		meta.m_stateVar.Value = 1;
		Scene.Step();
		// The pending request is read from a private field by name.
		AudioRequest request = Scene.Get<AudioRequest>(bgm, "m_outstandingRequest");
		Assert.NotNull(request);

		// Moving between two states that both want music keeps the same request object, while
		// state 0 clears it.
		meta.State = 2;
		Assert.Same(request, Scene.Get<AudioRequest>(bgm, "m_outstandingRequest"));
		meta.State = 0;
		Assert.Null(Scene.Get<AudioRequest>(bgm, "m_outstandingRequest"));
	}

	[Fact]
	public void EntranceActionLauncherStartsTheFirstDefinitionThatApplies()
	{
		// The definition type is a non-public nested type, so it is built by reflection and its
		// fields are set by name.
		System.Type type = typeof(EntranceActionLauncher).GetNestedType("EntranceActionLauncherDefn", System.Reflection.BindingFlags.NonPublic);
		System.Array definitions = System.Array.CreateInstance(type, 4);
		CountAction[] actions = new CountAction[4];
		// Not triggered, prevented, the first that applies, a later one.
		for (int i = 0; i < 4; i++)
		{
			object definition = System.Activator.CreateInstance(type, true);
			GameObject queue = new GameObject("Queue" + i, typeof(ActionQueue));
			actions[i] = queue.AddComponent<CountAction>();
			Scene.Set(definition, "m_actionQueue", queue.GetComponent<ActionQueue>());
			Scene.Set(definition, "m_trigger", Flag("entrance.trigger" + i, i > 0));
			Scene.Set(definition, "m_preventer", Flag("entrance.preventer" + i, i == 1));
			definitions.SetValue(definition, i);
		}
		Scene.Set(new GameObject("Entrance").AddComponent<EntranceActionLauncher>(), "m_definitions", definitions);
		// After three frames only index 2 has run, exactly once. Index 0 is not triggered and
		// index 1 is prevented. Index 3 would apply but is never started.
		Scene.Step(3);
		for (int i = 0; i < 4; i++)
			Assert.Equal(i == 2 ? 1 : 0, actions[i].m_runs);
	}

	[Fact]
	public void PowerLauncherAndParticlesFollowTheirStateFlags()
	{
		Power power = ScriptableObject.CreateInstance<Power>();
		power.m_enabledVar = Flag("power.enabled", true);
		MetaState meta = NewMetaState(2);
		PowerLauncher launcher = Child<PowerLauncher>(meta);
		launcher.m_power = power;
		launcher.SyncToMetaState();
		// The launcher is active only in state 1, and the particles are off in state 0.
		launcher.m_info[1].val = true;
		PeriodicParticles particles = Child<PeriodicParticles>(meta);
		ParticleEmitter emitter = particles.gameObject.AddComponent<ParticleEmitter>();
		emitter.emit = false;
		particles.m_sfx = new AudioClip[0];
		particles.m_minDelay = particles.m_maxDelay = 1f;
		particles.m_missedDelay = 0.5f;
		particles.SyncToMetaState();
		particles.m_info[0].val = false;
		PowerButton button = new GameObject("Button").AddComponent<PowerButton>();
		button.m_power = power;
		new GameObject("Powers").AddComponent<PowerManager>().m_powerButtons = new PowerButton[] { button };
		// Twenty frames in state 0 give no usable power and no particles.
		Scene.Step(20);
		Assert.False(PowerManager.AnyPowerUsable);
		Assert.Equal(0, emitter.particleCount);

		// In state 1 the button gets a user, a power becomes usable and the emitter starts.
		meta.State = 1;
		Scene.Step(6);
		Assert.True(button.UserExists && PowerManager.AnyPowerUsable);
		Assert.True(emitter.particleCount > 0);
		meta.State = 0;
		Scene.Step();
		Assert.False(button.UserExists);
		// With no enabled variable, the power is still usable once state 1 returns.
		power.m_enabledVar = null;
		meta.State = 1;
		Scene.Step();
		Assert.True(PowerManager.AnyPowerUsable);
	}

	[Fact]
	public void ProfileLayerOptionOverridesTheDefaultAndAReplacedLayerFallsBack()
	{
		// SettingsDifficultyMenu's toggles take this path too: MenuTests plays them.
		OptionBool expert = Option("layer.expert");
		// With true, the profile layer holds only this set, so expert reads true.
		OptionManager.Add(Set(expert, true), OptionLayer.Profile, true);
		Assert.True(expert.Value);
		expert.m_default = true;
		// A later false entry in the profile layer wins over the default of true set on the line
		// above.
		OptionManager.Add(Set(expert, false), OptionLayer.Profile, false);
		Assert.False(expert.Value);
		// An empty set added with true leaves expert with no profile entry, so it falls back to
		// its default of true.
		OptionManager.Add(ScriptableObject.CreateInstance<OptionSet>(), OptionLayer.Profile, true);
		Assert.True(expert.Value);
	}
}
