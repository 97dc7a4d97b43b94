// Tests of the puzzles from assembly to connect-the-dots, each played through the pointer to its completion.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh scene with NewScene, wires one puzzle through Make, plays it with
/// clicks, presses and Scene.Step, and ends in AssertCompletes.
/// </summary>
public class AssemblyToConnectDotsPuzzleTests {
	// A test queue's action: counts its runs.
	public class Ran : Action {
		/// <summary>
		/// Counts every start of the action; the tests expect 0 before a queue should fire and
		/// exactly 1 after it, so a second run fails them.
		/// </summary>
		public int m_runs;
		public override string ActionName { get { return "Ran"; } }
		/// <summary>
		/// The action ends as soon as it has counted, so m_runs is already raised when the queue
		/// that started it moves on.
		/// </summary>
		protected override IEnumerator _StartAction(ActionProcessor processor) { m_runs++; yield break; }
	}

	/// <summary>
	/// kHelp is both where NewScene puts the help box and where Help clicks, so the two must move
	/// together; kSize is the 50 by 50 box used for every clickable object.
	/// </summary>
	static readonly Vector3 kHelp = new Vector3(0, 300, 0), kSize = new Vector3(50, 50, 1);
	/// <summary>
	/// Set by each NewScene and read by AssertCompletes, so a test must build its scene through
	/// NewScene before it asserts completion.
	/// </summary>
	static ParticleEmitter s_fanfare;

	// A scene with input, the help button and a fanfare.
	static void NewScene() {
		Scene.NewWithInput();
		Scene.Box("Help", kHelp, kSize).AddComponent<PuzzleHelp>();
		CompletionFanfare fanfare = new GameObject("Fanfare").AddComponent<CompletionFanfare>();
		fanfare.m_duration = 0.2f;
		// AssertCompletes finds the fanfare by this clip name among the playing effect sources.
		fanfare.m_sound = Scene.Audio("Fanfare", 1f);
		s_fanfare = fanfare.m_effect = fanfare.gameObject.AddComponent<ParticleEmitter>();
		// Emission starts off, so the particle count checked in AssertCompletes comes from the
		// completion rather than from an emitter running from the start.
		s_fanfare.emit = false;
	}

	/// <summary>
	/// The returned Ran shares its GameObject with the ActionQueue, which callers reach through
	/// GetComponent to hand to a puzzle.
	/// </summary>
	static Ran Queue(string name) {
		return new GameObject(name, typeof(ActionQueue)).AddComponent<Ran>();
	}

	// A puzzle with its MetaState and its completion queue.
	static T Make<T>(StateInt state, out Ran done) where T : PuzzleBase {
		GameObject obj = new GameObject(typeof(T).Name);
		obj.AddComponent<MetaState>().m_stateVar = state;
		done = Queue("Completed");
		T puzzle = obj.AddComponent<T>();
		puzzle.m_actionQueueOnCompleted = done.GetComponent<ActionQueue>();
		return puzzle;
	}

	/// <summary>
	/// State 1 is the playing state in these tests: connect-dots turns Active when its MetaState
	/// reaches 1, and the rings stop turning once the value moves to 2.
	/// </summary>
	static StateInt InProgress() {
		StateInt state = ScriptableObject.CreateInstance<StateInt>();
		state.Value = 1;
		return state;
	}

	static StateBool Var(bool value) {
		StateBool variable = ScriptableObject.CreateInstance<StateBool>();
		variable.Value = value;
		return variable;
	}

	static PopupMessage Popup(string key) {
		PopupMessage message = ScriptableObject.CreateInstance<PopupMessage>();
		message.key = key;
		return message;
	}

	static void Click(Component target) {
		Scene.Click(target.transform.position);
	}

	// Clicks help; one more step draws what it showed.
	static void Help() {
		Scene.Click(kHelp);
		Scene.Step();
	}

	/// <summary>
	/// Steps until the completion queue has run, then requires exactly one run, a fanfare with
	/// particles, a playing source whose clip is named Fanfare in AudioManager's private
	/// s_sfxSources list, and the puzzle no longer Active.
	/// </summary>
	static void AssertCompletes(PuzzleBase puzzle, Ran done) {
		// The loop stops on the first step after which m_runs is nonzero; if 50 steps pass without
		// a run, the next assertion fails with 0.
		for (int i = 0; i < 50 && done.m_runs == 0; i++) { Scene.Step(); }
		Assert.Equal(1, done.m_runs);
		Assert.True(s_fanfare.particleCount > 0);
		Assert.True(Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources").Exists(delegate(AudioSource s) { return s.clip.name == "Fanfare" && s.isPlaying; }));
		Assert.False(puzzle.Active);
	}

	/// <summary>
	/// Parts sit on y = 0 at the given x with no states; the door gets its own states in the
	/// assembly test.
	/// </summary>
	static AssemblyPart Part(string name, float x, bool canLift) {
		AssemblyPart part = Scene.Box(name, new Vector3(x, 0, 0), kSize).AddComponent<AssemblyPart>();
		part.m_canLift = canLift;
		part.m_states = new PartState[0];
		return part;
	}

	/// <summary>
	/// The hint name doubles as the clip name and the subtitle text, and that text is what appears
	/// after "Label:" in Engine.Controls.
	/// </summary>
	static AssemblyReaction Reaction(AssemblyPart activated, AssemblyPart held, StateBool effect, string hint, params StateBool[] requirements) {
		AssemblyReaction reaction = new AssemblyReaction();
		reaction.m_activatedPart = activated;
		reaction.m_heldPart = held;
		reaction.m_effect = effect;
		reaction.m_requirements = requirements;
		reaction.m_hint = ScriptableObject.CreateInstance<SubtitledAudio>();
		reaction.m_hint.clip = Scene.Audio(hint, 1f);
		reaction.m_hint.text = hint;
		return reaction;
	}

	static PartState State(SpriteUV appearance, bool disabled, params StateBool[] requirements) {
		PartState state = new PartState();
		state.m_appearance = appearance;
		state.m_disabled = disabled;
		state.m_requirements = requirements;
		return state;
	}

	[Fact]
	public void AssemblyLiftsCombinesHintsAndCompletes() {
		NewScene();
		// unlocking is a separate queue from done, so the unlock reaction's launch can be told
		// apart from the puzzle's completion.
		Ran done, unlocking = Queue("Unlock");
		AssemblyPuzzle puzzle = Make<AssemblyPuzzle>(InProgress(), out done);
		AssemblyPart key = Part("Key", -200, true), keyhole = Part("Lock", 0, false), door = Part("Door", 200, false);
		// The key's start point; every drop, wrong or right, must bring it back here.
		Vector3 rest = key.transform.position;
		// With this offset, pressing at (-100, 100) leads the key to x = -100 + 10 = -90, as
		// asserted below.
		key.m_dragOffset = new Vector2(10, 0);
		// The door needs a Sprite so the final check can read which state's appearance it shows.
		door.gameObject.AddComponent<Sprite>();
		SpriteUV open = Scene.Uv(10, 10);
		StateBool unlocked = Var(false), opened = Var(false);
		// The second state needs opened and disables the door, so after completion the door shows
		// open and leaves the input layer.
		door.m_states = new PartState[] { State(Scene.Uv(10, 10), false), State(open, true, opened) };
		puzzle.m_parts = new AssemblyPart[] { key, keyhole, door };
		// Dropping the key onto the keyhole sets unlocked and launches the unlocking queue; its
		// help hint is "Try the key".
		AssemblyReaction unlock = Reaction(keyhole, key, unlocked, "Try the key");
		unlock.m_actionLaunch = unlocking.GetComponent<ActionQueue>();
		// The door reaction has no held part and needs unlocked, so a plain click on the door
		// works only after the key has been used.
		puzzle.m_reactions = new AssemblyReaction[] { unlock, Reaction(door, null, opened, "Open the door", unlocked) };
		Scene.Step();
		Assert.True(puzzle.Active);
		// Help hints, but not over a playing hint; a lifted part follows the pointer; wrong drops hint.
		Help();
		Assert.Contains("Label:Try the key", Engine.Controls);
		Scene.Step(5);
		Help();
		Scene.Step(3);
		Assert.DoesNotContain("Label:Try the key", Engine.Controls);
		Scene.Press(rest);
		Scene.Press(new Vector3(-100, 100, 0));
		Assert.Equal(new Vector3(-90, 100, -900), key.transform.position);
		Scene.Release(new Vector3(-100, 100, 0));
		Assert.Contains("Label:Try the key", Engine.Controls);
		Scene.Step(11);
		Scene.Press(rest);
		// Dropping the key on the door matches no reaction: the hint shows again, the key goes
		// back to rest and unlocked stays false.
		Scene.Release(door.transform.position);
		Assert.Contains("Label:Try the key", Engine.Controls);
		Assert.Equal(rest, key.transform.position);
		Assert.False(unlocked.Value);
		Scene.Press(rest);
		// The right drop sets unlocked and runs the unlocking queue exactly once, but the puzzle
		// is not done until the door is clicked.
		Scene.Release(keyhole.transform.position);
		Assert.True(unlocked.Value);
		Assert.Equal(1, unlocking.m_runs);
		Assert.Equal(rest, key.transform.position);
		Assert.Equal(0, done.m_runs);
		// The door is switched off and back on; the click that follows must still reach it and
		// finish the puzzle.
		door.gameObject.active = false;
		door.gameObject.active = true;
		Click(door);
		AssertCompletes(puzzle, done);
		Assert.Equal(open, door.GetComponent<Sprite>().GetSpriteUV());
		Assert.False(Layer.IsInputLayer(door.gameObject));
	}

	[Fact]
	public void ButtonCodeRightSequenceCompletesWrongPressStartsAgain() {
		NewScene();
		Ran done;
		// No state variable is given, yet the puzzle is Active after one step.
		ButtonCodePuzzle puzzle = Make<ButtonCodePuzzle>(null, out done);
		ButtonCodeButton[] buttons = new ButtonCodeButton[3];
		for (int i = 0; i < 3; i++) {
			buttons[i] = Scene.Box("Button" + i, new Vector3(100 * i, 0, 0), kSize).AddComponent<ButtonCodeButton>();
			// Each button's private m_input equals its index, so buttons[input] below presses the
			// symbol input.
			Scene.Set(buttons[i], "m_input", i);
		}
		Scene.Set(puzzle, "m_buttons", buttons);
		Scene.Set(puzzle, "m_correctSequence", new int[] { 2, 0, 1 });
		Scene.Step();
		Assert.True(puzzle.Active);
		// 2 0 [0: wrong, back to none] 1 2 0 [2: wrong but the first symbol, so at 1] 0 1
		foreach (int input in new int[] { 2, 0, 0, 1, 2, 0, 2, 0 }) { Click(buttons[input]); }
		// After the loop the sequence 2, 0, 1 is matched as far as 2 and 0, so nothing has
		// completed and one more click on 1 finishes it.
		Assert.Equal(0, done.m_runs);
		Click(buttons[1]);
		AssertCompletes(puzzle, done);
	}

	/// <summary>
	/// The button's x follows its first position, at y = -100, with a 0.3 s swap animation and its
	/// own holder for each end.
	/// </summary>
	static ButtonSwapButton SwapButton(int first, int second) {
		GameObject obj = Scene.Box("Swap" + first, new Vector3(100 * first, -100, 0), kSize);
		ButtonSwapButton button = obj.AddComponent<ButtonSwapButton>();
		Animation animation = obj.AddComponent<Animation>();
		animation.clip = Scene.Clip("Swap", 0.3f);
		Scene.Set(button, "m_animation", animation);
		Scene.Set(button, "m_firstPosition", first);
		Scene.Set(button, "m_secondPosition", second);
		Scene.Set(button, "m_firstHolder", new GameObject("Holder").transform);
		Scene.Set(button, "m_secondHolder", new GameObject("Holder").transform);
		return button;
	}

	[Fact]
	public void ButtonSwapSwapsIconsAndCompletesOnce() {
		NewScene();
		Ran done;
		ButtonSwapPuzzle puzzle = Make<ButtonSwapPuzzle>(InProgress(), out done);
		ButtonSwapIcon[] icons = new ButtonSwapIcon[3];
		for (int i = 0; i < 3; i++) { icons[i] = new GameObject("Icon" + i).AddComponent<ButtonSwapIcon>(); }
		// A copy, so the local icons array keeps the starting order 0, 1, 2 whatever the puzzle
		// does to its own array.
		puzzle.m_icons = (ButtonSwapIcon[])icons.Clone();
		// From 0, 1, 2, swapping positions 1 and 2 gives 0, 2, 1, and then swapping 0 and 1 gives
		// 2, 0, 1, the target.
		puzzle.m_targetOrder = new ButtonSwapIcon[] { icons[2], icons[0], icons[1] };
		puzzle.m_buttons = new ButtonSwapButton[] { SwapButton(0, 1), SwapButton(1, 2) };
		puzzle.m_helpPopup = Popup("Swap them");
		StateBool clue = Var(false);
		Scene.Set(puzzle, "m_noCluePopup", Popup("Find the clue"));
		Scene.Set(puzzle, "m_hasClueVar", clue);
		// Until Clear is called the puzzle stays inactive; after it, the next step makes it
		// Active.
		ProfileLock profileLock = new ProfileLock();
		Scene.Step();
		Assert.False(puzzle.Active);
		profileLock.Clear();
		Scene.Step();
		Assert.True(puzzle.Active);
		// Help branches on the clue; the target order completes once (not again after swapping back).
		Help();
		Assert.Contains("Label:Find the clue", Engine.Controls);
		clue.Value = true;
		Help();
		Assert.Contains("Label:Swap them", Engine.Controls);
		Click(puzzle.m_buttons[1]);
		// Right after the click position 1 still holds icons[1]; the new order shows only after
		// the steps that let the swap play.
		Assert.Equal(icons[1], puzzle.Icons[1]);
		Scene.Step(3);
		Assert.Equal(new ButtonSwapIcon[] { icons[0], icons[2], icons[1] }, puzzle.Icons);
		Assert.Equal(0, done.m_runs);
		Click(puzzle.m_buttons[0]);
		AssertCompletes(puzzle, done);
		// Two swaps of positions 0 and 1 go from 2, 0, 1 to 0, 2, 1 and back, so the order ends on
		// the target either way and the run count must stay 1.
		Click(puzzle.m_buttons[0]);
		Scene.Step(3);
		Click(puzzle.m_buttons[0]);
		Scene.Step(5);
		Assert.Equal(puzzle.m_targetOrder, puzzle.Icons);
		Assert.Equal(1, done.m_runs);
	}

	/// <summary>
	/// Each ring has its own MetaState on the shared state variable, four states, and no linked
	/// rings unless a test sets m_meddlesWith.
	/// </summary>
	static ConcentricMeddle Ring(StateInt state, float x, int start) {
		GameObject obj = Scene.Box("Ring", new Vector3(x, 0, 0), kSize);
		obj.AddComponent<MetaState>().m_stateVar = state;
		ConcentricMeddle ring = obj.AddComponent<ConcentricMeddle>();
		ring.m_numStates = 4;
		ring.m_startState = start;
		ring.m_meddlesWith = new ConcentricMeddle[0];
		return ring;
	}

	[Fact]
	public void ConcentricRingsTurnWrapTakeTheItemAndComplete() {
		NewScene();
		StateInt state = InProgress();
		Ran done, placed = Queue("Placed");
		ConcentricMeddlePuzzle puzzle = Make<ConcentricMeddlePuzzle>(state, out done);
		// inner starts at 0 and outer at 1; only inner is linked, to outer.
		ConcentricMeddle inner = Ring(state, -100, 0), outer = Ring(state, 100, 1);
		inner.m_meddlesWith = new ConcentricMeddle[] { outer };
		puzzle.m_meddles = new ConcentricMeddle[] { inner, outer };
		puzzle.m_requiredItem = ScriptableObject.CreateInstance<InventoryItem>();
		puzzle.m_itemPlacedActionQueue = placed.GetComponent<ActionQueue>();
		puzzle.m_itemCatcher = Scene.Box("Catcher", new Vector3(0, 100, 0), kSize).AddComponent<ItemCatcher>();
		Scene.Step();
		Assert.True(puzzle.Active);
		// Another item is refused, the required one taken (InventoryTests drops it on the catcher); a ring turns the rings it meddles with, wrapping.
		Assert.False(puzzle.ItemUsed(ScriptableObject.CreateInstance<InventoryItem>()));
		Assert.Equal(0, placed.m_runs);
		Assert.True(puzzle.ItemUsed(puzzle.m_requiredItem));
		Assert.Equal(1, placed.m_runs);
		// Inner turns 0 to 1 and takes outer from 1 to 2; the two outer clicks then go 2 to 3 and
		// wrap 3 to 0.
		Click(inner);
		Click(outer);
		Click(outer);
		Assert.Equal(1, inner.State);
		Assert.Equal(0, outer.State);
		Assert.Equal(0, done.m_runs);
		Click(outer);
		AssertCompletes(puzzle, done);
		Assert.Equal(0, inner.State);
		Assert.Equal(0, outer.State);
		// Once the state variable moves from 1 to 2, a click on a ring no longer turns inner.
		state.Value = 2;
		Scene.Step();
		Click(inner);
		Assert.Equal(0, inner.State);
	}

	[Fact]
	public void ConnectDotsDrawsLinesToTheLiveDotAndCompletes() {
		NewScene();
		Ran done;
		ConnectDotsPuzzle puzzle = Make<ConnectDotsPuzzle>(null, out done);
		ConnectDotsDot[] dots = new ConnectDotsDot[3];
		// The dots lie at x = -100, 0 and 100 along y = 0.
		for (int i = 0; i < 3; i++) { dots[i] = Scene.Box("Dot" + i, new Vector3(100 * i - 100, 0, 0), kSize).AddComponent<ConnectDotsDot>(); }
		puzzle.m_dots = dots;
		puzzle.m_connectSpeed = 500;
		puzzle.m_tileWidth = 25;
		puzzle.m_hideLinesAfterSeconds = 0.5f;
		ConnectDotsHelper helper = puzzle.m_helper = new GameObject("Helper", typeof(Sprite)).AddComponent<ConnectDotsHelper>();
		helper.m_uv = Scene.Uv(10, 10);
		helper.m_speed = 1000;
		Scene.Step();
		Assert.False(puzzle.Active);
		// Setting the MetaState directly makes the puzzle Active at once, with the helper already
		// on the first dot.
		puzzle.GetComponent<MetaState>().State = 1;
		Assert.True(puzzle.Active);
		Assert.Equal(dots[0].transform.position, helper.transform.position);
		// Only the live dot takes a click; the helper leads for two clicks, then fades; lines hide.
		Click(dots[2]);
		// Dot 0 is live, so this click starts the chain and the helper moves on to dot 1 within
		// one step.
		Click(dots[0]);
		Scene.Step();
		Assert.Equal(dots[1].transform.position, helper.transform.position);
		Assert.Equal(helper.m_uv, helper.GetComponent<Sprite>().GetSpriteUV());
		// After the second click the helper reaches dot 2 and its sprite loses its UV, while only
		// the first line, dot 0 to dot 1, exists.
		Click(dots[1]);
		Scene.Step(5);
		Assert.Equal(dots[2].transform.position, helper.transform.position);
		Assert.Null(helper.GetComponent<Sprite>().GetSpriteUV());
		LineRenderer[] lines = puzzle.GetComponentsInChildren<LineRenderer>();
		Assert.Single(lines);
		Assert.Equal(dots[0].transform.position, lines[0].GetPosition(0));
		Assert.Equal(dots[1].transform.position, lines[0].GetPosition(1));
		Assert.Equal(0, done.m_runs);
		Click(dots[2]);
		AssertCompletes(puzzle, done);
		// Completion leaves two lines, and after six more steps none remain.
		Assert.Equal(2, puzzle.GetComponentsInChildren<LineRenderer>().Length);
		Scene.Step(6);
		Assert.Empty(puzzle.GetComponentsInChildren<LineRenderer>());
	}
}
