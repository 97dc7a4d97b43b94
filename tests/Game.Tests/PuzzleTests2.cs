// Tests of the second half of the puzzles (issue 9): decanting, jigsaw, lever balance, linear combination lock, safe rings.
using System.Collections;
using UnityEngine;
using Xunit;

public class PuzzleTests2
{
	// The completion queue's action: notes the fanfare's sparks and whether the puzzle was still active.
	public class DoneAction : Action
	{
		public PuzzleBase m_puzzle;
		public ParticleEmitter m_sparks;
		public int m_runs;
		public bool m_fanfare;
		public bool m_wasActive;

		public override string ActionName
		{
			get { return "Done"; }
		}

		protected override IEnumerator _StartAction(ActionProcessor processor)
		{
			m_runs++;
			m_fanfare = m_sparks.particleCount > 0;
			m_wasActive = m_puzzle.Active;
			yield break;
		}
	}

	static DoneAction Finale(PuzzleBase puzzle)
	{
		GameObject fanfare = new GameObject("Fanfare");
		CompletionFanfare cf = fanfare.AddComponent<CompletionFanfare>();
		cf.m_effect = fanfare.AddComponent<ParticleEmitter>();
		cf.m_effect.emit = false;
		cf.m_duration = 0.5f;
		GameObject queue = new GameObject("Queue");
		puzzle.m_actionQueueOnCompleted = queue.AddComponent<ActionQueue>();
		DoneAction done = queue.AddComponent<DoneAction>();
		done.m_puzzle = puzzle;
		done.m_sparks = cf.m_effect;
		return done;
	}

	static void AssertDone(DoneAction done)
	{
		Scene.Step(20);
		Assert.Equal(1, done.m_runs);
		Assert.True(done.m_fanfare);
		Assert.False(done.m_wasActive);
	}

	static T Var<T>(string name) where T : StateVariable
	{
		T v = ScriptableObject.CreateInstance<T>();
		v.name = "PuzzleTests2." + name;
		return v;
	}

	static T Put<T>(string name, float x, float y) where T : Component
	{
		return Scene.Box(name, new Vector3(x, y, 0), new Vector3(10, 10, 1)).AddComponent<T>();
	}

	static DecantingVessel Vessel(int start, int max, int goal)
	{
		GameObject obj = new GameObject("Vessel");
		Animation anim = obj.AddComponent<Animation>();
		anim.clip = Scene.Clip("unready", 1);
		anim.clip = Scene.Clip("level", 1);
		DecantingVessel v = obj.AddComponent<DecantingVessel>();
		Scene.Set(v, "m_animation", anim);
		Scene.Set(v, "m_startQuantity", start);
		Scene.Set(v, "m_maxQuantity", max);
		Scene.Set(v, "m_goalQuantity", goal);
		Scene.Set(v, "m_changeRate", 5f);
		Scene.Set(v, "m_fillingSfx", new AudioClip[0]);
		Scene.Set(v, "m_emptyingSfx", new AudioClip[0]);
		return v;
	}

	static DecantingControl Control(float x, DecantingVessel from, DecantingVessel to)
	{
		DecantingControl c = Put<DecantingControl>("Control", x, 0);
		Scene.Set(c, "m_flowEmitters", new ParticleEmitter[0]);
		c.From = from;
		c.To = to;
		return c;
	}

	[Fact]
	public void Decanting_PoursWhatFitsThroughRotatedAndArrowedControlsToTheGoal()
	{
		Scene.NewWithInput();
		DecantingVessel a = Vessel(4, 5, 2), b = Vessel(1, 3, 9);
		DecantingPuzzle puzzle = new GameObject("Decanting").AddComponent<DecantingPuzzle>();
		Scene.Set(puzzle, "m_vessels", new DecantingVessel[] { a, b });
		DoneAction done = Finale(puzzle);
		DecantingControl drainB = Control(0, b, null), pour = Control(20, a, b), tap = Control(40, null, a), other = Control(60, b, a);
		TubeDecantingControlRotator tube = Put<TubeDecantingControlRotator>("Tube", 80, 0);
		SpriteAnimation anim = new GameObject("TubeSprite").AddComponent<SpriteAnimation>();
		SpriteSequence seq = ScriptableObject.CreateInstance<SpriteSequence>();
		seq.sprites = new SpriteUV[] { Scene.Uv(4, 4) };
		Scene.Set(tube, "m_controls", new DecantingControl[] { drainB, pour });
		Scene.Set(tube, "m_spriteAnim", anim);
		Scene.Set(tube, "m_spriteSequences", new SpriteSequence[] { seq, seq, seq, seq });
		SphereDecantingArrowControl[] arrows = { Put<SphereDecantingArrowControl>("Arrow", 0, 40), Put<SphereDecantingArrowControl>("Arrow", 20, 40) };
		DecantingControl[] arrowed = { tap, other };
		for (int i = 0; i < 2; i++)
		{
			arrows[i].gameObject.AddComponent<MeshRenderer>();
			Scene.Set(arrows[i], "m_worldArrow", new GameObject("World").AddComponent<MeshRenderer>());
			Scene.Set(arrows[i], "m_control", arrowed[i]);
			Scene.Set(arrows[i], "m_allArrows", arrows);
		}
		tap.gameObject.layer = 2;
		Scene.Step();
		Assert.True(puzzle.Active);

		// The tube's first orientation: the drain takes input, the pour does not.
		Scene.Click(new Vector3(20, 0, 0));
		Scene.Step(10);
		Assert.Equal(4, a.Quantity);
		Scene.Click(Vector3.zero);
		Scene.Step(10);
		Assert.Equal(0, b.Quantity);

		// The arrow turns the tap on, the other off; the tap fills A to capacity and the level follows.
		Scene.Click(new Vector3(0, 40, 0));
		Assert.Equal(0, tap.gameObject.layer);
		Assert.Equal(2, other.gameObject.layer);
		Assert.False(arrows[1].On);
		Scene.Press(new Vector3(40, 0, 0));
		Assert.Equal(5, a.Quantity);
		Assert.Equal(4.5f, Scene.Get<float>(a, "m_displayedQuantity"), 3);
		Scene.Release(new Vector3(40, 0, 0));
		Scene.Step(10);
		Assert.Equal(5f, Scene.Get<float>(a, "m_displayedQuantity"));
		Assert.Equal(0, done.m_runs);

		// The tube turns; the pour then moves only what fits into B, leaving A at its goal.
		Scene.Click(new Vector3(80, 0, 0));
		Scene.Step(2);
		Assert.Equal(2, drainB.gameObject.layer);
		Scene.Click(new Vector3(20, 0, 0));
		Assert.Equal(2, a.Quantity);
		Assert.Equal(3, b.Quantity);
		AssertDone(done);
	}

	static void Inventory()
	{
		InventoryDisplay display = new GameObject("Inventory").AddComponent<InventoryDisplay>();
		display.m_itemSlots = new GameObject[0];
		GameObject off = new GameObject("Scroll");
		off.active = false;
		display.m_inventoryScrollLeft = display.m_inventoryScrollRight = off.AddComponent<InventoryScrollButton>();
		display.m_inventoryItemCursorFollower = new GameObject("Cursor").AddComponent<CursorFollower>();
	}

	static JigsawPuzzle Jigsaw(StateString state, InventoryItem item, StateInt used, bool absolute)
	{
		Inventory();
		JigsawPuzzle puzzle = Scene.Box("Jigsaw", Vector3.zero, new Vector3(200, 200, 1)).AddComponent<JigsawPuzzle>();
		puzzle.m_serializedState = state;
		puzzle.m_floatingAssembly = true;
		puzzle.m_absoluteAssembly = absolute;
		puzzle.m_dragger = new GameObject("Dragger").AddComponent<JigsawPieceDragger>();
		puzzle.m_pieces = new JigsawPiece[2];
		for (int i = 0; i < 2; i++)
		{
			JigsawPiece piece = Scene.Box("Piece", new Vector3(0, -150, 0), new Vector3(20, 20, 1)).AddComponent<JigsawPiece>();
			piece.m_item = item;
			piece.m_itemConsumedCountVar = used;
			Scene.Set(piece, "m_goalPoint", new Vector2(20 * i, 0));
			puzzle.m_pieces[i] = piece;
		}
		puzzle.m_pieces[0].m_joinsWith = new JigsawPiece[] { puzzle.m_pieces[1] };
		puzzle.m_pieces[1].m_joinsWith = new JigsawPiece[] { puzzle.m_pieces[0] };
		return puzzle;
	}

	static void Drag(Vector3 from, Vector3 to)
	{
		Scene.Press(from);
		Scene.Move(to);
		Scene.Release(to);
	}

	[Fact]
	public void Jigsaw_DroppedPiecesJoinSaveRestoreLockAndSkip()
	{
		Scene.NewWithInput();
		StateInt have = Var<StateInt>("have"), used = Var<StateInt>("used");
		have.Value = 2;
		InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
		item.m_intEnablers = new StateInt[] { have };
		item.m_intDisablers = new StateInt[] { used };
		StateString state = Var<StateString>("jigsaw");
		JigsawPuzzle puzzle = Jigsaw(state, item, used, false);
		DoneAction done = Finale(puzzle);
		Sprite look = new GameObject("Look").AddComponent<Sprite>();
		look.m_spriteUV = Scene.Uv(8, 8);
		JigsawAppearance appearance = look.gameObject.AddComponent<JigsawAppearance>();
		Scene.Set(appearance, "m_stateString", state);
		Scene.Set(appearance, "m_index", 1);
		Scene.Step();

		// Dropping the item on the puzzle places a piece at the pointer and counts the item consumed.
		InventoryDisplay.CurrentlySelectedItem = item;
		Scene.Click(new Vector3(-50, 0, 0));
		InventoryDisplay.CurrentlySelectedItem = item;
		Scene.Click(new Vector3(50, 30, 0));
		JigsawPiece p0 = puzzle.m_pieces[0], p1 = puzzle.m_pieces[1];
		Assert.Equal(new Vector2(-50, 0), (Vector2)p0.transform.position);
		Assert.Equal(0, item.Quantity);
		Assert.Equal("p p", state.Value);
		Assert.Null(look.GetSpriteUV());

		// Dragged near its neighbour, the piece joins its cluster with the seam closed, and all joined completes.
		Drag(new Vector3(50, 30, 0), new Vector3(-28, 3, 0));
		Assert.Equal(p0, p1.ClusterRoot);
		Assert.Equal(new Vector2(-30, 0), (Vector2)p1.transform.position);
		Assert.Equal("p 0", state.Value);
		Assert.NotNull(look.GetSpriteUV());
		AssertDone(done);

		// The saved layout comes back at Start; in absolute mode the cluster dragged near its goal locks there.
		Scene.NewWithInput();
		puzzle = Jigsaw(state, item, used, true);
		done = Finale(puzzle);
		Scene.Step();
		p0 = puzzle.m_pieces[0];
		p1 = puzzle.m_pieces[1];
		Assert.Equal(p0, p1.ClusterRoot);
		Drag(new Vector3(0, -150, 0), new Vector3(3, -2, 0));
		Assert.True(p1.AbsoluteInPlace);
		Assert.Equal(new Vector2(20, 0), (Vector2)p1.transform.position);
		Assert.Equal("0 1", state.Value);
		AssertDone(done);

		// Skip places and locks every piece.
		Scene.NewWithInput();
		state.Value = "";
		used.Value = 0;
		puzzle = Jigsaw(state, item, used, false);
		done = Finale(puzzle);
		Scene.Step();
		puzzle.Skip();
		Assert.Equal(2, used.Value);
		Assert.Equal("0 1", state.Value);
		AssertDone(done);
	}

	static LeverBalanceMass Mass(float x, float multiplier, float mass)
	{
		LeverBalanceHook hook = new GameObject("Hook").AddComponent<LeverBalanceHook>();
		hook.transform.position = new Vector3(x, 0, 0);
		hook.m_multiplier = multiplier;
		LeverBalanceMass m = Put<LeverBalanceMass>("Mass", x, -5);
		m.gameObject.AddComponent<Draggable>();
		m.transform.parent = hook.transform;
		Transform pivot = new GameObject("Pivot").transform;
		pivot.parent = m.transform;
		pivot.localPosition = new Vector3(0, 5, 0);
		Scene.Set(m, "m_pivot", pivot);
		Scene.Set(m, "m_mass", mass);
		return m;
	}

	[Fact]
	public void LeverBalance_SwappedMassesBalanceTheFilledLeverAndHelpFollowsTheVessels()
	{
		Scene.NewWithInput();
		// The masses start first: LeverBalanceHook does not find its mass before the mass hangs itself on it.
		LeverBalanceMass light = Mass(-30, -1, 1), heavy = Mass(30, 1, 3);
		GameObject obj = new GameObject("Lever");
		light.transform.parent.parent = heavy.transform.parent.parent = obj.transform;
		obj.AddComponent<MetaState>().State = 1;
		Animation anim = obj.AddComponent<Animation>();
		anim.clip = Scene.Clip("unready", 1);
		LeverBalancePuzzle puzzle = obj.AddComponent<LeverBalancePuzzle>();
		StateBool left = Var<StateBool>("left"), right = Var<StateBool>("right");
		left.Value = true;
		PopupMessage help = ScriptableObject.CreateInstance<PopupMessage>(), unready = ScriptableObject.CreateInstance<PopupMessage>();
		help.key = "LeverHelp";
		unready.key = "LeverUnready";
		puzzle.m_helpPopup = help;
		object[] fields = { "m_animation", anim, "m_unreadyPopup", unready, "m_readyClip", Scene.Clip("ready", 1), "m_unreadyClip", anim.clip,
			"m_leftVesselStateBool", left, "m_rightVesselStateBool", right, "m_leftVesselMass", 1f, "m_rightVesselMass", 1f,
			"m_leverRangeMin", -4f, "m_leverRangeMax", 4f, "m_changeRate", 0.001f, "m_massMoveSFX", new AudioClip[0] };
		for (int i = 0; i < fields.Length; i += 2)
			Scene.Set(puzzle, (string)fields[i], fields[i + 1]);
		DoneAction done = Finale(puzzle);
		Put<PuzzleHelp>("Help", 0, 100);
		Scene.Step();

		// Help asks for the vessels while one is empty; the lever's time stands for the balance (3 of -4..4).
		Scene.Click(new Vector3(0, 100, 0));
		Scene.Step();
		Assert.Contains("Label:LeverUnready", Engine.Controls);
		Assert.Equal(0.875f, Scene.Get<float>(puzzle, "m_displayedBalance"), 3);
		right.Value = true;
		Scene.Click(new Vector3(0, 100, 0));
		Scene.Step();
		Assert.Contains("Label:LeverHelp", Engine.Controls);

		// Dropping a mass by another hook swaps the two; the balance is then zero with both vessels filled.
		Drag(new Vector3(-30, -5, 0), new Vector3(25, -5, 0));
		LeverBalanceHook leftHook = heavy.Hook;
		Assert.Equal(-30f, leftHook.transform.position.x);
		Assert.Equal(light, light.Hook.Mass);
		Assert.Equal(new Vector3(30, -5, 0), light.transform.position);
		Scene.Step(10);
		Assert.Equal(0.5f, Scene.Get<float>(puzzle, "m_displayedBalance"), 3);
		AssertDone(done);

		// Once complete, a dragged mass goes back to its hook.
		Drag(new Vector3(30, -5, 0), new Vector3(-25, -5, 0));
		Assert.Equal(new Vector3(30, -5, 0), light.transform.position);
		Assert.Equal(heavy, leftHook.Mass);
	}

	[Fact]
	public void LinearCombo_ButtonsStepTheDialAndTheActivatorSpinsOrCompletes()
	{
		Scene.NewWithInput();
		LinearComboDial dial = new GameObject("Dial").AddComponent<LinearComboDial>();
		dial.m_symbolCount = 4;
		dial.m_goalSymbol = 1;
		LinearComboPuzzle puzzle = new GameObject("Lock").AddComponent<LinearComboPuzzle>();
		puzzle.m_dials = new LinearComboDial[] { dial };
		puzzle.m_activationBool = Var<StateBool>("lock");
		puzzle.m_activationBool.Value = true;
		DoneAction done = Finale(puzzle);
		LinearComboDialButton up = Put<LinearComboDialButton>("Up", 0, 0);
		up.m_dial = dial;
		up.m_adjustment = 1;
		Put<LinearComboActivator>("Go", 40, 0).m_puzzle = puzzle;
		Scene.Step();
		Assert.True(puzzle.Active);

		// Off its goal, the activator spins the dial for a while to a random symbol, snapped in place.
		Scene.Click(new Vector3(40, 0, 0));
		Assert.True(SkippableLockout.Active);
		Scene.Step(20);
		Assert.False(SkippableLockout.Active);
		Assert.Equal(dial.m_symbol * 0.25f, dial.GetComponent<UVScroller>().BgOffset.y % 1f, 3);
		Assert.Equal(0, done.m_runs);

		// Each press moves the dial one symbol on; at its goal the activator completes.
		for (int i = 0; dial.m_symbol != 1 && i < 4; i++)
		{
			int before = dial.m_symbol;
			Scene.Click(Vector3.zero);
			Scene.Step(3);
			Assert.Equal((before + 1) % 4, dial.m_symbol);
		}
		Scene.Click(new Vector3(40, 0, 0));
		AssertDone(done);
	}

	static SafeRing Ring(float x, StateInt position, params bool[] lenses)
	{
		SafeRing ring = Put<SafeRing>("Ring", x, 0);
		ring.Lenses = lenses;
		ring.PositionVar = position;
		ring.RingMoveTime = 0.3f;
		ring.LightOn = new Sprite[2];
		for (int i = 0; i < 2; i++)
		{
			ring.LightOn[i] = new GameObject("Light").AddComponent<Sprite>();
			ring.LightOn[i].m_spriteUV = Scene.Uv(4, 4);
		}
		return ring;
	}

	[Fact]
	public void SafeRings_TurnedRingsLetLightsThroughOpenLensesToCompletion()
	{
		Scene.NewWithInput();
		StateInt pos0 = Var<StateInt>("ring0"), pos1 = Var<StateInt>("ring1");
		pos1.Value = 2;
		SafeRing r0 = Ring(0, pos0, false, true, true, false), r1 = Ring(40, pos1, true, false, false, true);
		SafeRingPuzzle puzzle = new GameObject("Safe").AddComponent<SafeRingPuzzle>();
		puzzle.gameObject.AddComponent<MetaState>().State = 1;
		puzzle.LightPositions = new int[] { 0, 1 };
		puzzle.Rings = new SafeRing[] { r0, r1 };
		DoneAction done = Finale(puzzle);
		Scene.Step();
		Assert.Null(r0.LightOn[1].GetSpriteUV());

		// The outer ring turns one lens on; light 1 then shines through both rings, light 0 stops at ring 0.
		Scene.Click(new Vector3(40, 0, 0));
		Scene.Step(5);
		Assert.Equal(3, pos1.Value);
		Assert.Equal(270f, r1.transform.eulerAngles.z, 3);
		Assert.NotNull(r0.LightOn[1].GetSpriteUV());
		Assert.NotNull(r1.LightOn[1].GetSpriteUV());
		Assert.Null(r0.LightOn[0].GetSpriteUV());
		Assert.Equal(0, done.m_runs);

		// Turning the inner ring shuts the lights from it outward; once turned every light is through.
		Scene.Press(Vector3.zero);
		Assert.Null(r1.LightOn[1].GetSpriteUV());
		Scene.Release(Vector3.zero);
		Scene.Step(5);
		Assert.Equal(1, pos0.Value);
		Assert.NotNull(r1.LightOn[0].GetSpriteUV());
		AssertDone(done);
	}
}
