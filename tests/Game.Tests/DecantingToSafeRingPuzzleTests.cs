// Tests of the puzzles from decanting to safe rings, each played through the pointer to its completion.
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a scene with input, wires a puzzle through Finale, plays it with the pointer
/// and ends in AssertDone.
/// </summary>
public class DecantingToSafeRingPuzzleTests
{
	// The completion queue's action: notes whether the fanfare sparked and the puzzle is inactive.
	public class DoneAction : Action
	{
		public PuzzleBase m_puzzle;
		public ParticleEmitter m_sparks;
		public int m_runs;
		public bool m_ok;
		public override string ActionName { get { return "Done"; } }
		protected override IEnumerator _StartAction(ActionProcessor processor)
		{
			m_runs++;
			// Read when the completion queue runs, so the fanfare must already have particles and
			// the puzzle must already be inactive at that moment.
			m_ok = m_sparks.particleCount > 0 && !m_puzzle.Active;
			yield break;
		}
	}

	/// <summary>
	/// The fanfare here has no sound; its emitter starts idle, so particles seen at completion come
	/// from the fanfare firing.
	/// </summary>
	static DoneAction Finale(PuzzleBase puzzle)
	{
		CompletionFanfare fanfare = new GameObject("Fanfare").AddComponent<CompletionFanfare>();
		fanfare.m_effect = fanfare.gameObject.AddComponent<ParticleEmitter>();
		fanfare.m_effect.emit = false;
		fanfare.m_duration = 0.5f;
		puzzle.m_actionQueueOnCompleted = new GameObject("Queue").AddComponent<ActionQueue>();
		DoneAction done = puzzle.m_actionQueueOnCompleted.gameObject.AddComponent<DoneAction>();
		done.m_puzzle = puzzle;
		done.m_sparks = fanfare.m_effect;
		return done;
	}

	/// <summary>
	/// Twenty steps give the completion queue time to run; it must have run once and seen both the
	/// sparks and the inactive puzzle.
	/// </summary>
	static void AssertDone(DoneAction done)
	{
		Scene.Step(20);
		Assert.Equal(1, done.m_runs);
		Assert.True(done.m_ok);
	}

	// Sets serialized fields: name, value, name, value ...
	static void Set(object target, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2)
			Scene.Set(target, (string)fields[i], fields[i + 1]);
	}

	static T Var<T>() where T : StateVariable
	{
		return ScriptableObject.CreateInstance<T>();
	}

	static Vector3 V(float x, float y)
	{
		return new Vector3(x, y, 0);
	}

	static T Put<T>(float x, float y) where T : Component
	{
		return Scene.Box(typeof(T).Name, V(x, y), new Vector3(10, 10, 1)).AddComponent<T>();
	}

	/// <summary>
	/// The second press at the destination moves the pointer while it is held, so the release lands
	/// at to.
	/// </summary>
	static void Drag(Vector3 from, Vector3 to)
	{
		Scene.Press(from);
		Scene.Press(to);
		Scene.Release(to);
	}

	static DecantingVessel Vessel(int start, int max, int goal)
	{
		Animation anim = new GameObject("Vessel").AddComponent<Animation>();
		anim.clip = Scene.Clip("level", 1);
		DecantingVessel v = anim.gameObject.AddComponent<DecantingVessel>();
		Set(v, "m_animation", anim, "m_startQuantity", start, "m_maxQuantity", max, "m_goalQuantity", goal, "m_changeRate", 5f,
			"m_fillingSfx", new AudioClip[0], "m_emptyingSfx", new AudioClip[0]);
		return v;
	}

	/// <summary>
	/// A null from makes the control a tap that fills to; a null to makes it a drain that empties
	/// from.
	/// </summary>
	static DecantingControl Control(float x, DecantingVessel from, DecantingVessel to)
	{
		DecantingControl c = Put<DecantingControl>(x, 0);
		Set(c, "m_flowEmitters", new ParticleEmitter[0], "m_from", from, "m_to", to);
		return c;
	}

	[Fact]
	public void Decanting_PoursWhatFitsThroughTurnedAndArrowedControlsToTheGoal()
	{
		Scene.NewWithInput();
		// a holds 4 of 5 with goal 2; b holds 0 of 3.
		DecantingVessel a = Vessel(4, 5, 2), b = Vessel(0, 3, 9);
		DecantingPuzzle puzzle = new GameObject("Decanting").AddComponent<DecantingPuzzle>();
		Set(puzzle, "m_vessels", new DecantingVessel[] { a, b });
		DoneAction done = Finale(puzzle);
		// drain empties b, pour moves a into b, tap fills a, and other moves b into a; they sit 20
		// apart on y = 0.
		DecantingControl drain = Control(0, b, null), pour = Control(20, a, b), tap = Control(40, null, a), other = Control(60, b, a);
		SpriteSequence seq = ScriptableObject.CreateInstance<SpriteSequence>();
		seq.sprites = new SpriteUV[] { Scene.Uv(4, 4) };
		// The rotator at x = 80 switches input between drain and pour, with four copies of one
		// sprite sequence.
		Set(Put<TubeDecantingControlRotator>(80, 0), "m_controls", new DecantingControl[] { drain, pour },
			"m_spriteAnim", new GameObject("Turn").AddComponent<SpriteAnimation>(), "m_spriteSequences", new SpriteSequence[] { seq, seq, seq, seq });
		SphereDecantingArrowControl[] arrows = { Put<SphereDecantingArrowControl>(0, 40), Put<SphereDecantingArrowControl>(20, 40) };
		for (int i = 0; i < 2; i++)
		{
			arrows[i].gameObject.AddComponent<MeshRenderer>();
			// Arrow 0 drives the tap and arrow 1 the other control.
			Set(arrows[i], "m_worldArrow", new GameObject().AddComponent<MeshRenderer>(), "m_control", i == 0 ? tap : other, "m_allArrows", arrows);
		}
		// Layer 2 is Unity's Ignore Raycast layer, so the tap starts out of reach of clicks.
		tap.gameObject.layer = 2;
		Scene.Step();
		// Tube: drain, then pour takes input; drain empties B; arrow turns the tap on; pour moves what fits.
		Scene.Click(V(20, 0));
		Scene.Click(V(0, 0));
		// The click on pour did nothing, since a still holds 4, and b, already empty, stays 0.
		Scene.Step(10);
		Assert.Equal(4, a.Quantity);
		Assert.Equal(0, b.Quantity);
		// Choosing the tap's arrow moves the other control onto layer 2.
		Scene.Click(V(0, 40));
		Assert.Equal(2, other.gameObject.layer);
		Scene.Press(V(40, 0));
		// While held, the tap fills a to its max of 5 at once, while the displayed level is still
		// at 4.5.
		Assert.Equal(5, a.Quantity);
		Assert.Equal(4.5f, Scene.Get<float>(a, "m_displayedQuantity"), 3);
		Scene.Release(V(40, 0));
		// Turning the tube hands input to pour and puts drain on layer 2.
		Scene.Click(V(80, 0));
		Scene.Step(2);
		Assert.Equal(2, drain.gameObject.layer);
		Scene.Click(V(20, 0));
		// Pouring moves only what b has room for: 3 of a's 5, leaving a at its goal 2 and b full
		// at 3.
		Assert.Equal(2, a.Quantity);
		Assert.Equal(3, b.Quantity);
		Scene.Step(5);
		// Five steps later the displayed level has caught up with b's 3.
		Assert.Equal(3f, Scene.Get<float>(b, "m_displayedQuantity"));
		AssertDone(done);
	}

	/// <summary>
	/// Builds an inventory display with no slots and one inactive scroll button for both sides,
	/// then a 200 by 200 board whose two pieces start at (0, -150), join each other and have goal
	/// points (0, 0) and (20, 0).
	/// </summary>
	static JigsawPuzzle Jigsaw(StateString state, InventoryItem item, StateInt used, bool absolute)
	{
		InventoryDisplay display = new GameObject("Inventory").AddComponent<InventoryDisplay>();
		display.m_itemSlots = new GameObject[0];
		GameObject off = new GameObject("Scroll");
		off.active = false;
		display.m_inventoryScrollLeft = display.m_inventoryScrollRight = off.AddComponent<InventoryScrollButton>();
		display.m_inventoryItemCursorFollower = new GameObject("Cursor").AddComponent<CursorFollower>();
		JigsawPuzzle puzzle = Scene.Box("Jigsaw", V(0, 0), new Vector3(200, 200, 1)).AddComponent<JigsawPuzzle>();
		puzzle.m_serializedState = state;
		puzzle.m_floatingAssembly = true;
		puzzle.m_absoluteAssembly = absolute;
		puzzle.m_dragger = new GameObject("Dragger").AddComponent<JigsawPieceDragger>();
		puzzle.m_pieces = new JigsawPiece[] { Put<JigsawPiece>(0, -150), Put<JigsawPiece>(0, -150) };
		for (int i = 0; i < 2; i++)
		{
			puzzle.m_pieces[i].m_item = item;
			puzzle.m_pieces[i].m_itemConsumedCountVar = used;
			puzzle.m_pieces[i].m_joinsWith = new JigsawPiece[] { puzzle.m_pieces[1 - i] };
			Set(puzzle.m_pieces[i], "m_goalPoint", new Vector2(20 * i, 0));
		}
		return puzzle;
	}

	[Fact]
	public void Jigsaw_DroppedPiecesJoinAndComplete_TheLayoutIsSavedAndRestored_AbsoluteLockAndSkip()
	{
		Scene.NewWithInput();
		StateInt have = Var<StateInt>(), used = Var<StateInt>();
		have.Value = 2;
		InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
		item.m_intEnablers = new StateInt[] { have };
		// used is also each piece's consumed-count variable, which Skip below raises to 2.
		item.m_intDisablers = new StateInt[] { used };
		StateString state = Var<StateString>();
		JigsawPuzzle puzzle = Jigsaw(state, item, used, false);
		DoneAction done = Finale(puzzle);
		Sprite look = new GameObject("Look").AddComponent<Sprite>();
		look.m_spriteUV = Scene.Uv(8, 8);
		// The appearance watches entry 1 of the saved layout string.
		Set(look.gameObject.AddComponent<JigsawAppearance>(), "m_stateString", state, "m_index", 1);
		Scene.Step();
		// Dropped items place pieces; joined pieces complete; the saved layout restores; absolute lock; skip.
		InventoryDisplay.CurrentlySelectedItem = item;
		Scene.Click(V(-50, 0));
		InventoryDisplay.CurrentlySelectedItem = item;
		Scene.Click(V(50, 30));
		JigsawPiece p0 = puzzle.m_pieces[0], p1 = puzzle.m_pieces[1];
		Assert.Equal(V(-50, 0), (Vector3)(Vector2)p0.transform.position);
		// Both pieces are placed but not joined, so each entry is p and the appearance shows
		// nothing.
		Assert.Equal("p p", state.Value);
		Assert.Null(look.GetSpriteUV());
		// p1's goal is 20 to the right of p0's, so from p0 at (-50, 0) it lands at (-30, 0); the
		// drop at (-28, 3) was 2 and 3 away from that.
		Drag(V(50, 30), V(-28, 3));
		Assert.Equal(p0, p1.ClusterRoot);
		Assert.Equal(V(-30, 0), (Vector3)(Vector2)p1.transform.position);
		// Entry 1 is now 0, which lights the appearance.
		Assert.Equal("p 0", state.Value);
		Assert.NotNull(look.GetSpriteUV());
		AssertDone(done);
		// A new scene with the same state string rebuilds the joined pair, this time with absolute
		// assembly.
		Scene.NewWithInput();
		puzzle = Jigsaw(state, item, used, true);
		done = Finale(puzzle);
		Scene.Step();
		Assert.Equal(puzzle.m_pieces[0], puzzle.m_pieces[1].ClusterRoot);
		// Dropped near the origin, the pair takes its goal points, so piece 1 sits at (20, 0) and
		// the layout saves as "0 1".
		Drag(V(0, -150), V(3, -2));
		Assert.Equal(V(20, 0), (Vector3)(Vector2)puzzle.m_pieces[1].transform.position);
		Assert.Equal("0 1", state.Value);
		AssertDone(done);
		Scene.NewWithInput();
		// The layout and the count are cleared; Skip then consumes both items and saves the
		// completed layout.
		state.Value = "";
		used.Value = 0;
		puzzle = Jigsaw(state, item, used, false);
		puzzle.m_moveToAbsoluteOnComplete = true;
		done = Finale(puzzle);
		Scene.Step();
		puzzle.Skip();
		Assert.Equal(2, used.Value);
		Assert.Equal("0 1", state.Value);
		AssertDone(done);
	}

	/// <summary>
	/// The mass hangs 5 below its hook at (x, 0), with its pivot back up at the hook's height.
	/// </summary>
	static LeverBalanceMass Mass(float x, float multiplier, float mass)
	{
		LeverBalanceHook hook = new GameObject("Hook").AddComponent<LeverBalanceHook>();
		hook.transform.position = V(x, 0);
		hook.m_multiplier = multiplier;
		LeverBalanceMass m = Put<LeverBalanceMass>(x, -5);
		m.gameObject.AddComponent<Draggable>();
		m.transform.parent = hook.transform;
		Transform pivot = new GameObject("Pivot").transform;
		pivot.parent = m.transform;
		pivot.localPosition = V(0, 5);
		Set(m, "m_pivot", pivot, "m_mass", mass);
		return m;
	}

	[Fact]
	public void LeverBalance_SwappedMassesBalanceTheFilledLever_HelpFollowsTheVessels()
	{
		Scene.NewWithInput();
		// light (mass 1) hangs at x = -30 and heavy (mass 3) at x = 30.
		LeverBalanceMass light = Mass(-30, -1, 1), heavy = Mass(30, 1, 3);
		GameObject obj = new GameObject("Lever");
		light.transform.parent.parent = heavy.transform.parent.parent = obj.transform;
		obj.AddComponent<MetaState>().State = 1;
		Animation anim = obj.AddComponent<Animation>();
		anim.clip = Scene.Clip("unready", 1);
		LeverBalancePuzzle puzzle = obj.AddComponent<LeverBalancePuzzle>();
		StateBool left = Var<StateBool>(), right = Var<StateBool>();
		left.Value = true;
		PopupMessage unready = ScriptableObject.CreateInstance<PopupMessage>();
		puzzle.m_helpPopup = ScriptableObject.CreateInstance<PopupMessage>();
		puzzle.m_helpPopup.key = "LeverHelp";
		unready.key = "LeverUnready";
		Set(puzzle, "m_animation", anim, "m_unreadyPopup", unready, "m_readyClip", Scene.Clip("ready", 1), "m_unreadyClip", anim.clip,
			"m_leftVesselStateBool", left, "m_rightVesselStateBool", right, "m_leftVesselMass", 1f, "m_rightVesselMass", 1f,
			"m_leverRangeMin", -4f, "m_leverRangeMax", 4f, "m_changeRate", 0.001f, "m_massMoveSFX", new AudioClip[0]);
		DoneAction done = Finale(puzzle);
		Put<PuzzleHelp>(0, 100);
		Scene.Step();
		// Help by the vessels; the lever's time is the balance (3 in -4..4); swap; complete; masses stay put.
		Scene.Click(V(0, 100));
		Scene.Step();
		// The right vessel is still false, so help gives the unready popup.
		Assert.Contains("Label:LeverUnready", Engine.Controls);
		// 0.875 is 3 mapped onto -4..4: (3 + 4) / 8.
		Assert.Equal(0.875f, Scene.Get<float>(puzzle, "m_displayedBalance"), 3);
		right.Value = true;
		Scene.Click(V(0, 100));
		Scene.Step();
		Assert.Contains("Label:LeverHelp", Engine.Controls);
		// Dropping light near the other hook swaps the masses, and light now hangs at (30, -5) on
		// the right hook.
		Drag(V(-30, -5), V(25, -5));
		Assert.Equal(light, light.Hook.Mass);
		Assert.Equal(V(30, -5), light.transform.position);
		Scene.Step(10);
		// 0.5 is the middle of -4..4, a balance of 0.
		Assert.Equal(0.5f, Scene.Get<float>(puzzle, "m_displayedBalance"), 3);
		AssertDone(done);
		Drag(V(30, -5), V(-25, -5));
		Assert.Equal(V(30, -5), light.transform.position);
		Assert.Equal(heavy, heavy.Hook.Mass);
	}

	[Fact]
	public void LinearCombo_ButtonsStepTheDial_TheActivatorSpinsOrCompletes()
	{
		Scene.NewWithInput();
		// Four symbols with goal symbol 1; the button adds 1 per click.
		LinearComboDial dial = new GameObject("Dial").AddComponent<LinearComboDial>();
		dial.m_symbolCount = 4;
		dial.m_goalSymbol = 1;
		LinearComboPuzzle puzzle = new GameObject("Lock").AddComponent<LinearComboPuzzle>();
		puzzle.m_dials = new LinearComboDial[] { dial };
		puzzle.m_activationBool = Var<StateBool>();
		puzzle.m_activationBool.Value = true;
		DoneAction done = Finale(puzzle);
		LinearComboDialButton up = Put<LinearComboDialButton>(0, 0);
		up.m_dial = dial;
		up.m_adjustment = 1;
		Put<LinearComboActivator>(40, 0).m_puzzle = puzzle;
		Scene.Step();
		Assert.True(puzzle.Active);
		// Off its goal the activator spins the dial to a snapped random symbol; buttons step it to the goal.
		Scene.Click(V(40, 0));
		Scene.Step(20);
		// Each symbol scrolls the dial by a quarter, so symbol 3 sits at 0.75.
		Assert.Equal(dial.m_symbol * 0.25f, dial.GetComponent<UVScroller>().BgOffset.y, 3);
		// At most four clicks, each stepping (before + 1) % 4, so 3 goes to 0 and any start
		// reaches 1 in three clicks or fewer.
		for (int i = 0; dial.m_symbol != 1 && i < 4; i++)
		{
			int before = dial.m_symbol;
			Scene.Click(V(0, 0));
			Scene.Step(3);
			Assert.Equal((before + 1) % 4, dial.m_symbol);
		}
		Assert.Equal(0, done.m_runs);
		// At the goal symbol the activator completes the puzzle instead of spinning.
		Scene.Click(V(40, 0));
		AssertDone(done);
	}

	static SafeRing Ring(float x, StateInt position, params bool[] lenses)
	{
		// The ring keeps its turn in the given position variable, takes 0.3 s to move and has two
		// lights sharing one UV.
		SafeRing ring = Put<SafeRing>(x, 0);
		ring.Lenses = lenses;
		ring.PositionVar = position;
		ring.RingMoveTime = 0.3f;
		ring.LightOn = new Sprite[] { new GameObject().AddComponent<Sprite>(), new GameObject().AddComponent<Sprite>() };
		ring.LightOn[0].m_spriteUV = ring.LightOn[1].m_spriteUV = Scene.Uv(4, 4);
		return ring;
	}

	[Fact]
	public void SafeRings_TurnedRingsLetLightsThroughOpenLensesToCompletion()
	{
		Scene.NewWithInput();
		StateInt pos0 = Var<StateInt>(), pos1 = Var<StateInt>();
		pos1.Value = 2;
		// r0 starts at position 0 and r1 at 2, each with four lens flags.
		SafeRing r0 = Ring(0, pos0, false, true, true, false), r1 = Ring(40, pos1, true, false, false, true);
		SafeRingPuzzle puzzle = new GameObject("Safe").AddComponent<SafeRingPuzzle>();
		puzzle.gameObject.AddComponent<MetaState>().State = 1;
		// The lights stand at positions 0 and 1.
		puzzle.LightPositions = new int[] { 0, 1 };
		puzzle.Rings = new SafeRing[] { r0, r1 };
		DoneAction done = Finale(puzzle);
		Scene.Step();
		// A turned ring shuts lights from it outward; then each light shines through the open lenses.
		Scene.Click(V(40, 0));
		Scene.Step(5);
		// One click turns r1 from 2 to 3.
		Assert.Equal(3, pos1.Value);
		Assert.NotNull(r1.LightOn[1].GetSpriteUV());
		Assert.Null(r0.LightOn[0].GetSpriteUV());
		Assert.Equal(0, done.m_runs);
		Scene.Press(V(0, 0));
		Assert.Null(r1.LightOn[1].GetSpriteUV());
		Scene.Release(V(0, 0));
		// r0 turns from 0 to 1, and after completion r1's light 0 is lit.
		Assert.Equal(1, pos0.Value);
		AssertDone(done);
		Assert.NotNull(r1.LightOn[0].GetSpriteUV());
	}
}
