// Tests of the system GUI, its menus, the journal book screen and scene loading.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the title menus, the settings screen and the journal book through a stepped frame loop,
/// and checks the list of drawn controls that Engine.Controls reports. Helpers build components and
/// ScriptableObjects and set their private serialized fields by name through Scene.Set. MainMenu
/// builds the shared title scene and keeps the variables and options that later steps read or
/// change in instance fields. Each test starts with Scene.New, so profile files go to a fresh
/// folder and the game's statics are reset before the scene is built. A click presses a control by
/// its index in Engine.Controls, then frames are stepped so the next draw shows the result.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Filled by MainMenu and used by the tests after it: the profile's location, the
	/// unlock-animation flag, and the two options that the bonus and difficulty screens act on.
	/// </summary>
	StateString m_location;
	StateBool m_shouldPlay;
	OptionBool m_unlocked;
	OptionBool m_expert;

	// A component on a new object, its fields set from name/value pairs.
	static T Make<T>(params object[] fields)
	{
		// Each component gets its own GameObject named after its type. The arguments must come as
		// name/value pairs: with an odd count, fields[i + 1] runs past the end and throws.
		T component = new GameObject(typeof(T).Name).AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
			Scene.Set(component, (string)fields[i], fields[i + 1]);
		return component;
	}

	static SystemGUIMenuSignup Signup(SystemGUIMenu menu, int drawOrder)
	{
		// The lower drawOrder is drawn first. MainMenu gives Exit 2, Play 0 and Bonus 1, and the
		// first test expects Play, Bonus Content, Exit.
		SystemGUIMenuSignup signup = new SystemGUIMenuSignup();
		signup.menu = menu;
		signup.drawOrder = drawOrder;
		return signup;
	}

	static OptionBool Option(bool value)
	{
		OptionBool option = ScriptableObject.CreateInstance<OptionBool>();
		// Only the default is set. The bonus test later changes m_default itself to change what
		// the teaser shows.
		option.m_default = value;
		return option;
	}

	// A set giving the option the value and turning the marker on.
	static OptionSet Options(OptionBool option, bool value, OptionBool marker)
	{
		// The two arrays pair up by index: the option gets the given value and the marker gets
		// true.
		OptionSet set = ScriptableObject.CreateInstance<OptionSet>();
		set.m_options = new OptionBool[] { option, marker };
		set.m_values = new bool[] { value, true };
		return set;
	}

	static T Variable<T>(string name) where T : ScriptableObject
	{
		T variable = ScriptableObject.CreateInstance<T>();
		// The name is what the saved profile uses as the key, as in the "Location=Gallery" and
		// "PlayedUnlock=True" lines checked by the bonus test.
		variable.name = name;
		return variable;
	}

	// Clicks the control in the next pass and steps once more, so that Controls shows the result.
	static void Click(string control)
	{
		// Checking first makes a missing control fail by name, instead of pressing the index -1
		// that IndexOf would give.
		Assert.Contains(control, Engine.Controls);
		Engine.Press(Engine.Controls.IndexOf(control));
		Scene.Step(2);
	}

	static Color FaderColour()
	{
		// Passing the Type makes Scene's field lookup search that type, so the private static
		// s_instance can be read. Its m_colour is then read from the instance.
		return Scene.Get<Color>(Scene.Get<object>(typeof(FullscreenFader), "s_instance"), "m_colour");
	}

	static int Playing(AudioClip clip)
	{
		// Counts the sources in AudioManager's private static s_sfxSources list that hold this
		// clip and are playing. The tests expect 1, meaning the sound started exactly once.
		return Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources").FindAll(delegate(AudioSource source)
			{ return source.clip == clip && source.isPlaying; }).Count;
	}

	// The title scene in the "main" state: Exit, Play, Bonus Content signed up out of order, quit, teaser, difficulty.
	void MainMenu()
	{
		Scene.New();
		// The menu below draws only in the "main" mode, so this state makes it draw.
		SystemGUI.SetStateStack("main");
		// The bonus test relies on this starting false, because the unlock animation must be what
		// turns it on.
		SystemGUI.LockGUI = false;
		SystemGUIMenu menu = Make<SystemGUIMenu>("m_modes", new string[] { "main" });
		menu.gameObject.AddComponent<SystemGUI>();
		m_location = Variable<StateString>("Location");
		m_shouldPlay = Variable<StateBool>("ShouldPlayUnlock");
		m_unlocked = Option(false);
		m_expert = Option(false);
		// Its confirm state "quit" matches the ConfirmQuitScreen's mode on the next line, which is
		// how pressing Exit brings up that screen.
		Make<QuitWithConfirmButton>("m_menu", Signup(menu, 2), "m_confirmQuitState", "quit");
		Make<ConfirmQuitScreen>("m_mode", "quit");
		Make<PlayDifficultyButton>("m_menu", Signup(menu, 0), "m_profileLocationVar", m_location, "m_startScene", "Intro");
		// "Gallery" is the scene that Bonus Content loads, and the profile saves it once the
		// unlock has played. The teaser appears under "ce_tease", and the unlock lasts
		// m_unlockTime, here 1 second.
		ExtraContentButton bonus = Make<ExtraContentButton>("m_menu", Signup(menu, 1), "m_hijackScene", "Gallery",
			"m_collectorsVisibleOption", Option(true), "m_collectorsUnlockedOption", m_unlocked, "m_profileLocationVar", m_location,
			"m_shouldPlayUnlockAnimVar", m_shouldPlay, "m_havePlayedUnlockAnimVar", Variable<StateBool>("PlayedUnlock"), "m_teaseState", "ce_tease",
			"m_lockedButtonStyle", "button", "m_unlockedButtonStyle", "button", "m_unlockTime", 1f);
		foreach (string texture in new string[] { "m_lockBody", "m_lockShackle", "m_shingBar", "m_shingStar" })
			Scene.Set(bonus, texture, new Texture2D(8, 8));
		TaggedText back = ScriptableObject.CreateInstance<TaggedText>();
		back.text = "Back";
		Make<ExtraContentTeaserScreen>("m_collectorsUnlockedOption", m_unlocked, "m_backButtonText", back);
		// Both difficulty sets share one marker and both write m_expert.
		OptionBool marker = Option(false);
		Make<DifficultyScreen>("m_casualSet", Options(m_expert, false, marker), "m_expertSet", Options(m_expert, true, marker));
		// One step so the first draw fills Engine.Controls.
		Scene.Step();
	}

	[Fact]
	public void MainMenuDrawsItsButtonsInDrawOrderAndTheStateStackPicksWhatIsDrawn()
	{
		MainMenu();
		Assert.Equal(new string[] { "Button:Play", "Button:Bonus Content", "Button:Exit" }, Engine.Controls);

		Click("Button:Exit");
		// Exit replaced the main buttons with the confirm screen's label and its two buttons.
		Assert.Equal(new string[] { "Label:" + ConfirmQuitScreen.kConfirmQuitKey, "Button:Quit", "Button:Cancel" }, Engine.Controls);
		Click("Button:Cancel");
		// Exit being back in slot 2 shows that Cancel returned to the full main menu.
		Assert.Equal("Button:Exit", Engine.Controls[2]);
		Assert.False(Engine.QuitRequested);
		Click("Button:Exit");
		Click("Button:Quit");
		Assert.True(Engine.QuitRequested);

		// Only the teaser's Back button shows at index 1, so ce_tease, the last state given,
		// decides what is drawn.
		SystemGUI.SetStateStack("difficulty", "main", "ce_tease");
		Scene.Step();
		Assert.Equal("Button:Back", Engine.Controls[1]);
		// An empty stack closes the GUI, so nothing is drawn.
		SystemGUI.SetStateStack();
		Scene.Step();
		Assert.False(SystemGUI.IsOpen);
		Assert.Empty(Engine.Controls);
	}

	[Fact]
	public void PlayRepairsACorruptedProfileOrLoadsTheStartSceneAfterDifficultyOrTheSavedScene()
	{
		MainMenu();
		m_location.Value = "Cellar";
		// This is where the profile's state lines are stored. The line written below has no value,
		// which makes the profile load as corrupted.
		string states = Path.Combine(Path.Combine(Application.persistentDataPath, "Profile"), "states");
		Directory.CreateDirectory(Path.GetDirectoryName(states));
		File.WriteAllLines(states, new string[] { "no value here" });
		// Clearing the cached profile makes CurrentProfile read the file again and find the bad
		// line.
		Scene.Static(typeof(ProfileManager), "s_currentProfile", null);
		Assert.True(ProfileManager.CurrentProfile.Corrupted);
		// On a corrupted profile, Play repairs it and loads no scene, so loadedLevelName stays
		// empty.
		Click("Button:Play");
		Scene.Step(5);
		Assert.False(ProfileManager.CurrentProfile.Corrupted);
		Assert.Equal("", Application.loadedLevelName);

		// After the repair, Play goes to the difficulty screen and then to the start scene, not to
		// the "Cellar" set earlier.
		Click("Button:Play");
		Assert.Equal(new string[] { "Label:Difficulty", "Button:Casual", "Button:Expert" }, Engine.Controls);
		Click("Button:Expert");
		Assert.True(m_expert.Value);
		Assert.False(SystemGUI.IsOpen);
		// The fade starts from black (red 0). With steps of 0.1 s, "Intro" loads within the next 7
		// steps and the fader hides within 8 more.
		Assert.True(FullscreenFader.Visible);
		Assert.Equal(0f, FaderColour().r);
		Assert.Equal("", Application.loadedLevelName);
		Scene.Step(7);
		Assert.Equal("Intro", Application.loadedLevelName);
		Scene.Step(8);
		Assert.False(FullscreenFader.Visible);

		// A fresh scene and profile folder with a saved location skip the difficulty screen and
		// load that location.
		MainMenu();
		m_location.Value = "Cellar";
		Click("Button:Play");
		Assert.False(SystemGUI.IsOpen);
		Scene.Step(7);
		Assert.Equal("Cellar", Application.loadedLevelName);
	}

	[Fact]
	public void LockedBonusContentShowsTheTeaserThenUnlockingLocksTheGuiAndSavesTheBonusScene()
	{
		MainMenu();
		Click("Button:Bonus Content");
		// While the option is locked, the teaser shows the buy text above Back.
		Assert.Equal(new string[] { "Label:" + ExtraContentTeaserScreen.kTeaserBuyCEKey, "Button:Back" }, Engine.Controls);
		Click("Button:Back");
		Assert.Equal("Button:Play", Engine.Controls[0]);
		// Changing the option's default makes the teaser show the already-owned text.
		m_unlocked.m_default = true;
		Click("Button:Bonus Content");
		Assert.Equal("Label:" + ExtraContentTeaserScreen.kTeaserHaveCEKey, Engine.Controls[0]);
		Click("Button:Back");

		// The flag is read on the next step, which locks the GUI for the unlock animation.
		m_shouldPlay.Value = true;
		Scene.Step();
		Assert.True(SystemGUI.LockGUI);
		// While locked, these clicks change nothing: Play is still at index 0.
		Click("Button:Exit");
		Click("Button:Bonus Content");
		Assert.Equal("Button:Play", Engine.Controls[0]);
		// 14 steps are 1.4 s, longer than the 1 s unlock. After that the GUI is unlocked and the
		// profile has been written with the bonus scene and the played flag.
		Scene.Step(14);
		Assert.False(SystemGUI.LockGUI);
		string[] saved = File.ReadAllLines(Path.Combine(Path.Combine(Application.persistentDataPath, "Profile"), "states"));
		Assert.Contains("Location=Gallery", saved);
		Assert.Contains("PlayedUnlock=True", saved);
		Click("Button:Bonus Content");
		Scene.Step(7);
		Assert.Equal("Gallery", Application.loadedLevelName);
	}

	[Fact]
	public void SettingsSetVolumesFullscreenAndDifficultyOnAChangeThenOkPops()
	{
		Scene.New();
		SystemGUI.SetStateStack("main", "options");
		SystemGUI.LockGUI = false;
		// Clips 2 s long are still playing when the volumes are checked.
		AudioClip voice = Scene.Audio("voice", 2f);
		AudioClip effect = Scene.Audio("effect", 2f);
		OptionBool expert = Option(false);
		OptionBool marker = Option(false);
		// The expert set turns on its own fresh option rather than the marker, so marker turns
		// true only when the casual set is applied.
		Make<SettingsDifficultyMenu>("m_version", "1.2.3", "m_voiceVolumeFeedback", new AudioClip[] { voice },
			"m_SFXVolumeFeedback", new AudioClip[] { effect }, "m_isExpertOption", expert, "m_casualSet",
			Options(expert, false, marker), "m_expertSet", Options(expert, true, Option(false))).gameObject.AddComponent<SystemGUI>();
		Scene.Step();
		// Sliders 2, 4, 6; toggles 8 (fullscreen), 11 (casual), 13 (expert).
		Assert.Equal("Label:1.2.3", Engine.Controls[Engine.Controls.Count - 1]);

		// Slider 2 sets music and slider 6 sets effects. The checks show that ambience follows the
		// effects volume (0.75), and that the voice slider keeps its last value of 0.25.
		Engine.Slide(2, 0.25f);
		Engine.Slide(4, 0.5f);
		Engine.Slide(6, 0.75f);
		Engine.Press(8);
		Engine.Press(11);
		Scene.Step();
		Engine.Slide(4, 0.25f);
		Scene.Step();
		Assert.Equal(0.25f, AudioManager.BGMVolume);
		Assert.Equal(0.25f, AudioManager.VoiceVolume);
		Assert.Equal(0.75f, AudioManager.SFXVolume);
		Assert.Equal(0.75f, AudioManager.AmbVolume);
		// Each of the voice and effects sliders plays its feedback clip. Moving the voice slider
		// twice still leaves one voice clip playing.
		Assert.Equal(1, Playing(voice));
		Assert.Equal(1, Playing(effect));
		Assert.True(Screen.fullScreen);
		// Pressing casual while it is already selected applies no set, so the marker stays false.
		Assert.False(marker.Value);

		Engine.Press(13);
		Scene.Step();
		Assert.True(expert.Value);
		// Changing from expert back to casual applies the casual set: expert turns false and the
		// marker turns on.
		Engine.Press(11);
		Scene.Step();
		Assert.False(expert.Value);
		Assert.True(marker.Value);

		// OK pops the options state. "main" stays, so the GUI is still open, but nothing in this
		// scene draws for it.
		Click("Button:" + SettingsMenu.kOkKey);
		Assert.True(SystemGUI.IsOpen);
		Assert.Empty(Engine.Controls);
	}

	static JournalPageData Page(string name, bool discovered)
	{
		JournalPageData page = new JournalPageData();
		page.m_name = name;
		// The page's StateBool decides whether the list shows its name as a button or "???".
		page.m_var = Variable<StateBool>(name);
		page.m_var.Value = discovered;
		page.m_prefab = new GameObject("Page " + name);
		// The prefab is inactive. Clicking an entry puts a "(Clone)" of it under m_journalItems.
		page.m_prefab.active = false;
		return page;
	}

	[Fact]
	public void BookOpensAndClosesListsEntriesLoadsAPageAndScrolls()
	{
		// The book's buttons are clicked through the pointer, so HybridInput has to run.
		Scene.NewWithInput();
		Vector3 open = new Vector3(-400, -300, 0), close = new Vector3(300, 250, 0);
		GameObject root = new GameObject("Book Root");
		Book book = new GameObject("Book").AddComponent<Book>();
		book.transform.parent = root.transform;
		book.m_journalItems = new GameObject("Items");
		book.m_journalItems.transform.parent = book.transform;
		book.m_checkboxes = new Sprite[3];
		for (int i = 0; i < 3; i++)
			book.m_checkboxes[i] = new GameObject("Box", typeof(Sprite)).GetComponent<Sprite>();
		// Three rows for four pages, so D can only be reached by scrolling.
		book.m_journalListLength = 3;
		book.m_journalPageData = new JournalPageData[] { Page("A", true), Page("B", false), Page("C", true), Page("D", true) };
		book.m_bookOpenSound = Scene.Audio("open", 1f);
		book.m_bookCloseSound = Scene.Audio("close", 1f);
		book.m_pageTurnSound = new AudioClip[] { Scene.Audio("turn", 1f) };
		// The scrollbar's collider is 200 tall at x 400, matching its 200-long track, so the
		// presses below at y 90 and -150 drag along it.
		book.m_scrollbar = Scene.Box("Scrollbar", new Vector3(400, 0, 0), new Vector3(20, 200, 1)).AddComponent<Scrollbar>();
		book.m_scrollbar.m_thumb = new GameObject("Thumb").transform;
		book.m_scrollbar.m_trackLength = 200;
		book.m_scrollbar.transform.parent = root.transform;
		Scene.Box("Close", close, new Vector3(40, 40, 1)).AddComponent<CloseBookButton>().transform.parent = root.transform;
		Scene.Box("Book Button", open, new Vector3(60, 60, 1)).AddComponent<MeshRenderer>().gameObject.AddComponent<FadingButton3D>().gameObject.AddComponent<BookButton>();
		Scene.Step();
		// Hides the book's root until the book button opens it.
		Book.ResetAndHide();
		Assert.False(root.active);

		Scene.Click(open);
		Assert.True(Book.Open);
		Assert.True(root.active);
		Assert.Equal(1, Playing(book.m_bookOpenSound));
		// Three steps are enough for the opening scale to reach one.
		Scene.Step(3);
		Assert.Equal(Vector3.one, book.transform.localScale);
		Assert.Equal(new string[] { "Button:A", "Label:???", "Button:C" }, Engine.Controls);
		// Row 1 holds undiscovered B: its checkbox is hidden, while C's is shown.
		Assert.False(book.m_checkboxes[1].renderer.enabled);
		Assert.True(book.m_checkboxes[2].renderer.enabled);

		Click("Button:C");
		List<string> pages = new List<string>();
		foreach (Transform page in book.m_journalItems.transform)
			pages.Add(page.name);
		Assert.Equal(new string[] { "Page C(Clone)" }, pages);
		Assert.Equal(1, Playing(book.m_pageTurnSound[0]));

		// Pressing high on the scrollbar, dragging down to -150 and releasing scrolls the list
		// down by one row.
		Scene.Press(new Vector3(400, 90, 0));
		Scene.Press(new Vector3(400, -150, 0));
		Scene.Release(new Vector3(400, -150, 0));
		Assert.Equal(new string[] { "Label:???", "Button:C", "Button:D" }, Engine.Controls);

		Scene.Click(close);
		Assert.False(Book.Open);
		Assert.False(root.active);
		Assert.Equal(1, Playing(book.m_bookCloseSound));
		// The first click opens the book again and the second closes it.
		Scene.Click(open);
		Scene.Click(open);
		Assert.False(Book.Open);
		Assert.False(root.active);
	}
}
