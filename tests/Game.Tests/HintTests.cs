// Tests of the hint/skip meter and button, help button, hint popup, challenges and task line.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HintTests
{
	static readonly Vector3 kHintPos = new Vector3(400, -300, 0);
	static readonly Vector3 kHelpPos = new Vector3(300, -300, 0);

	// A fresh scene with input, and the statics these parts keep put back.
	public HintTests()
	{
		// xUnit builds a new instance of the class for each test, so these resets run before every
		// test; without them a registered puzzle, multiplier or challenge from one test would
		// carry into the next.
		Scene.NewWithInput();
		HintStatus.RegisteredHintUser = null;
		HintStatus.SkipTimeMultiplier = 1f;
		PuzzleHelp.RegisteredPuzzle = null;
		HintDisplay.CurrentChallenge = null;
	}

	static T Asset<T>(string name) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		// The prefix keeps these assets' names apart from those of other tests.
		asset.name = "HintTests." + name;
		return asset;
	}

	static TaggedText Text(string key)
	{
		TaggedText text = Asset<TaggedText>(key);
		// The text equals the key, so label and control asserts can compare against the key
		// itself.
		text.text = key;
		return text;
	}

	// A hint button of five icons and a two-second ready sound.
	static HintButton NewHintButton()
	{
		GameObject obj = Scene.Box("Hint", kHintPos, new Vector3(50, 50, 1));
		obj.AddComponent<MeshRenderer>();
		HintButton button = obj.AddComponent<HintButton>();
		SpriteSequence icons = Asset<SpriteSequence>("Icons");
		icons.sprites = new SpriteUV[5];
		for (int i = 0; i < 5; i++)
			icons.sprites[i] = Scene.Uv(32, 32);
		// The button's fields are private, so Scene.Set fills them by name.
		Scene.Set(button, "m_icon", new GameObject("Icon", typeof(Sprite)).GetComponent<Sprite>());
		Scene.Set(button, "m_iconSequence", icons);
		Scene.Set(button, "m_label", new GameObject("Label", typeof(Local3dText)).GetComponent<Local3dText>());
		Scene.Set(button, "m_borderLabels", new Local3dText[0]);
		Scene.Set(button, "m_hintText", Text("Hint"));
		Scene.Set(button, "m_skipText", Text("Skip"));
		Scene.Set(button, "m_skipChargingText", Text("Charging"));
		Scene.Set(button, "m_emitter", new ParticleEmitter[] { new GameObject("Sparks", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>() });
		Scene.Set(button, "m_readySFX", Scene.Audio("Ready", 2f));
		return button;
	}

	static ButtonCodePuzzle NewPuzzle()
	{
		ButtonCodePuzzle puzzle = new GameObject("Puzzle", typeof(ButtonCodePuzzle)).GetComponent<ButtonCodePuzzle>();
		Scene.Set(puzzle, "m_buttons", new ButtonCodeButton[0]);
		// A one-step code with no buttons is enough to make the puzzle a registered hint user.
		Scene.Set(puzzle, "m_correctSequence", new int[] { 1 });
		return puzzle;
	}

	static ChallengeNode Node(string task, string hint)
	{
		ChallengeNode node = Asset<ChallengeNode>(task);
		node.m_taskKey = task;
		node.m_hintKey = hint;
		// Each node gets its own done variable; setting it true moves the graph on to the next
		// node, as the task-line test shows.
		node.m_doneVar = Asset<StateBool>(task + " done");
		return node;
	}

	static void NewGraph(params ChallengeNode[] nodes)
	{
		new GameObject("Challenges", typeof(ChallengeGraph)).GetComponent<ChallengeGraph>().m_nodes = nodes;
	}

	[Fact]
	public void TheActivePuzzleFillsTheHintButtonWhichSkipsItOnlyWhenFull()
	{
		AssemblyPuzzle puzzle = new GameObject("Assembly", typeof(MetaState)).AddComponent<AssemblyPuzzle>();
		// Putting the MetaState in progress makes the puzzle active, so after one step it
		// registers as the hint user.
		puzzle.GetComponent<MetaState>().State = (int)MetaState.States.InProgress;
		AssemblyReaction reaction = new AssemblyReaction();
		reaction.m_effect = Asset<StateBool>("Assembled");
		puzzle.m_reactions = new AssemblyReaction[] { reaction };
		puzzle.m_parts = new AssemblyPart[0];
		HintButton button = NewHintButton();
		SpriteSequence icons = Scene.Get<SpriteSequence>(button, "m_iconSequence");
		Local3dText label = Scene.Get<Local3dText>(button, "m_label");
		ParticleEmitter sparks = Scene.Get<ParticleEmitter[]>(button, "m_emitter")[0];
		// With the sparks off, any particles counted later come only from the full-meter burst.
		sparks.emit = false;
		Scene.Step();
		Assert.Same(puzzle, HintStatus.RegisteredHintUser);
		// Half the skip time: the middle icon and the charging text; a press does nothing.
		Scene.Step(1, HintStatus.kSkipTime / 2);
		Sprite icon = Scene.Get<Sprite>(button, "m_icon");
		Assert.Same(icons.sprites[2], icon.GetSpriteUV());
		Assert.Equal("Charging", label.GetComponent<TextMesh>().text);
		Scene.Click(kHintPos);
		// A press below full must neither run the puzzle's reaction nor start a skip lockout.
		Assert.False(reaction.m_effect.Value);
		Assert.False(SkippableLockout.Active);
		// Full: the skip text, the ready sound and one burst of sparks; a press skips the puzzle.
		Scene.Step(1, HintStatus.kSkipTime / 2 - 0.4f);
		Scene.Step(1, 0.2f);
		Assert.Same(icons.sprites[4], icon.GetSpriteUV());
		Assert.Equal("Skip", label.GetComponent<TextMesh>().text);
		AudioClip ready = Scene.Get<AudioClip>(button, "m_readySFX");
		// The ready sound may be on any sfx source, so every source is searched for it playing.
		Assert.Contains(Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources"), delegate (AudioSource s) { return s && s.clip == ready && s.isPlaying; });
		Scene.Step(2);
		// Two more steps must give exactly 10 sparks, a single burst.
		Assert.Equal(10, sparks.particleCount);
		Scene.Click(kHintPos);
		// A press when full skips: the reaction's variable is set, and a lockout runs that has
		// ended within 20 steps.
		Assert.True(reaction.m_effect.Value);
		Assert.True(SkippableLockout.Active);
		Scene.Step(20);
		Assert.False(SkippableLockout.Active);
		puzzle.GetComponent<MetaState>().State = (int)MetaState.States.Completed;
		Scene.Step();
		// Once the puzzle is completed, the label is blanked.
		Assert.Equal("", label.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void TheHelpButtonShowsTheActivePuzzlesHelpUntilOKAndTheMeterIsActiveTimeOverTheSkipTimeAndGivesTheMode()
	{
		Scene.Box("Help", kHelpPos, new Vector3(50, 50, 1)).AddComponent<PuzzleHelp>();
		Scene.Step();
		Scene.Click(kHelpPos);
		Scene.Step();
		// With no registered puzzle, a help press opens nothing.
		Assert.Empty(Engine.Controls);
		ButtonCodePuzzle puzzle = NewPuzzle();
		puzzle.m_helpPopup = Asset<PopupMessage>("Help");
		puzzle.m_helpPopup.key = "Press the moons in order";
		// The multiplier doubles the skip time, so half of kSkipTime gives fullness
		// (kSkipTime/2)/(2·kSkipTime) = 0.25, still CANTSKIP.
		HintStatus.SkipTimeMultiplier = 2f;
		Scene.Step(1, HintStatus.kSkipTime / 2);
		Assert.Same(puzzle, PuzzleHelp.RegisteredPuzzle);
		Assert.Equal(0.25f, HintStatus.Fullness, 3);
		Assert.Equal(HintMode.CANTSKIP, HintStatus.DetectCurrentMode());
		Scene.Click(kHelpPos);
		Scene.Step();
		int ok = Engine.Controls.IndexOf("Button:OK");
		// The help text is expected as the label just before the OK button.
		Assert.Equal("Label:Press the moons in order", Engine.Controls[ok - 1]);
		bool closed = false;
		// Showing the same popup with a callback lets the test see that the OK press runs the
		// close handler.
		PopupMessageDisplay.ShowMessage(puzzle.m_helpPopup, delegate { closed = true; });
		Engine.Press(ok);
		Scene.Step(2);
		Assert.True(closed);
		Assert.DoesNotContain("Button:OK", Engine.Controls);
		// The active time is now about 2.5·kSkipTime against a skip time of 2·kSkipTime, or 1.25,
		// so Fullness must be capped at 1.
		Scene.Step(1, HintStatus.kSkipTime * 2);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.Equal(HintMode.SKIP, HintStatus.DetectCurrentMode());
		// Deactivating unregisters the puzzle at once, without a step, and the mode falls back to
		// HINT.
		puzzle.Active = false;
		Assert.Null(HintStatus.RegisteredHintUser);
		Assert.Equal(HintMode.HINT, HintStatus.DetectCurrentMode());
	}

	[Fact]
	public void WithNoPuzzleTheFullHintButtonShowsTheCurrentChallengesHintAndWithNoChallengeLogsAnError()
	{
		NewHintButton();
		Scene.Step();
		// With no puzzle registered, the meter reads full.
		Assert.Equal(1f, HintStatus.Fullness);
		TextWriter console = System.Console.Error;
		StringWriter log = new StringWriter();
		// Console.Error is swapped for a StringWriter to catch the log, and restored in finally so
		// a throwing click cannot leave it redirected for later tests.
		System.Console.SetError(log);
		try
		{
			Scene.Click(kHintPos);
			Scene.Step();
		}
		finally
		{
			System.Console.SetError(console);
		}
		Assert.Contains("Can't show null hint!", log.ToString());
		Assert.DoesNotContain("Button:OK", Engine.Controls);
		// Once a graph exists, the first unfinished node's hint is shown.
		NewGraph(Node("Find the key", "Look under the mat"), Node("Open the door", "Use the key"));
		Scene.Step();
		Scene.Click(kHintPos);
		Scene.Step();
		Assert.Contains("Label:Look under the mat", Engine.Controls);
	}

	[Fact]
	public void TheTaskLineFadesInEachNewTaskAndIsBlankWhileTheGUIIsHidden()
	{
		ChallengeNode find = Node("Find the key", "Look under the mat");
		ChallengeNode open = Node("Open the door", "Use the key");
		NewGraph(find, open);
		TaskDisplay task = new GameObject("Task", typeof(MeshRenderer), typeof(TextMesh)).AddComponent<TaskDisplay>();
		task.m_text = task.GetComponent<TextMesh>();
		task.m_fadeTime = 1f;
		Scene.Step();
		// The first node becomes the current challenge, and its task key is the text.
		Assert.Equal("Find the key", task.m_text.text);
		Assert.Same(find, Hand.CurrentChallenge);
		Scene.Step(5);
		// A fade time of 1 should be about halfway after five steps and fully white after eleven.
		Assert.InRange(task.renderer.material.color.a, 0.3f, 0.7f);
		Scene.Step(6);
		Assert.Equal(Color.white, task.renderer.material.color);
		find.m_doneVar.Value = true;
		// Setting the done variable moves the current challenge on at once, before any step.
		Assert.Same(open, Hand.CurrentChallenge);
		Scene.Step();
		Assert.Equal("Open the door", task.m_text.text);
		// The new task restarts the fade from a low alpha.
		Assert.True(task.renderer.material.color.a < 0.3f);
		SystemGUI.PushState("pause");
		Scene.Step();
		// While a system GUI state is pushed, the text is blanked.
		Assert.Equal(string.Empty, task.m_text.text);
	}
}
