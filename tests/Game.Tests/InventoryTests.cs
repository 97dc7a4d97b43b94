// Tests of the inventory bar (counts, scrolling, using items, pickups) and the item parade.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	static readonly Vector3 kCatcherPos = new Vector3(0, 100, 0);

	InventoryDisplay m_display;
	GameObject[] m_slots = new GameObject[6];
	SpriteUV[] m_digits = new SpriteUV[10];
	CursorFollower m_follower;
	AudioClip m_cancel = Scene.Audio("Cancel", 1f);
	AudioClip m_getItem = Scene.Audio("Get", 1f);

	public InventoryTests()
	{
		Scene.NewWithInput();
		// Digit UVs go by index, so m_digits[3] is the picture of a 3.
		for (int i = 0; i < m_digits.Length; i++)
			m_digits[i] = Scene.Uv(8, 8);
	}

	static T Asset<T>(string name) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		asset.name = name;
		return asset;
	}

	static StateBool Bool(string name, bool value)
	{
		StateBool variable = Asset<StateBool>("InventoryTests." + name);
		variable.Value = value;
		return variable;
	}

	/// <summary>
	/// One-element array, since the item's int fields take arrays.
	/// </summary>
	static StateInt[] Int(string name, int value)
	{
		StateInt variable = Asset<StateInt>("InventoryTests." + name);
		variable.Value = value;
		return new StateInt[] { variable };
	}

	static bool SfxPlaying(AudioClip clip)
	{
		// Unlike EffectTests' check, every sfx source is searched for the clip playing.
		return Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources").Exists(delegate (AudioSource s) { return s && s.clip == clip && s.isPlaying; });
	}

	static InventoryItem Item(string name, params StateBool[] enablers)
	{
		InventoryItem item = Asset<InventoryItem>(name);
		item.m_icon = Scene.Uv(32, 32);
		item.m_enablers = enablers;
		return item;
	}

	static InventoryItem Held(string name)
	{
		// One true enabler gives a quantity of 1.
		return Item(name, Bool(name, true));
	}

	static Sprite Child(GameObject parent)
	{
		Sprite sprite = new GameObject("Part", typeof(Sprite)).GetComponent<Sprite>();
		sprite.transform.parent = parent.transform;
		return sprite;
	}

	// A bar of four visible slots (1 to 4; 0 and 5 park the items out of view) holding the items.
	void NewBar(params InventoryItem[] items)
	{
		GameObject prefab = new GameObject("Slot Item");
		InventoryDisplayItem shown = prefab.AddComponent<InventoryDisplayItem>();
		shown.m_icon = Child(prefab);
		shown.m_numeratorSprite = Child(prefab);
		shown.m_denominatorSprite = Child(prefab);
		shown.m_separatorSprite = Child(prefab);
		shown.m_numeratorAlonePos = shown.m_numeratorWithDenomPos = prefab.transform;
		shown.m_quantitySpriteUVs = m_digits;
		// The template is kept inactive so it does not show up among the bar's items.
		prefab.active = false;
		m_display = new GameObject("Inventory").AddComponent<InventoryDisplay>();
		m_display.m_itemList = Asset<InventoryItemList>("Items");
		m_display.m_itemList.m_inventoryItems = items;
		m_display.m_itemDisplayPrefab = shown;
		m_display.m_transitionOutScale = 0.5f;
		m_display.m_getItemSound = m_getItem;
		m_display.m_cancelItemSound = m_cancel;
		// Six slots from x -250 to 250 in steps of 100 at y -300; only slots 1 to 4 get buttons,
		// numbered 0 to 3.
		for (int i = 0; i < m_slots.Length; i++)
		{
			m_slots[i] = Scene.Box("Slot" + i, new Vector3(-250 + 100 * i, -300, 0), new Vector3(80, 80, 1));
			if (i > 0 && i < m_slots.Length - 1)
				m_slots[i].AddComponent<InventoryButton>().m_slotNumber = i - 1;
		}
		m_display.m_itemSlots = m_slots;
		// Scroll arrows at x ±350 move the bar by -1 and +1.
		m_display.m_inventoryScrollLeft = ScrollButton(-350, -1);
		m_display.m_inventoryScrollRight = ScrollButton(350, 1);
		m_follower = new GameObject("Cursor", typeof(CursorFollower)).GetComponent<CursorFollower>();
		m_display.m_inventoryItemCursorFollower = m_follower;
	}

	static InventoryScrollButton ScrollButton(float x, int adjustment)
	{
		InventoryScrollButton button = Scene.Box("Scroll", new Vector3(x, -300, 0), new Vector3(80, 80, 1)).AddComponent<InventoryScrollButton>();
		button.m_sprite = button.gameObject.AddComponent<Sprite>();
		button.m_adjustment = adjustment;
		return button;
	}

	InventoryDisplayItem[] Shown()
	{
		// Without includeInactive, GetComponentsInChildren skips inactive objects, so this returns
		// only the active item displays.
		return m_display.GetComponentsInChildren<InventoryDisplayItem>();
	}

	// A puzzle whose catcher takes the key: using it sets the lock's picture.
	Sprite NewKeyhole(InventoryItem key)
	{
		ConcentricMeddlePuzzle puzzle = new GameObject("Rings", typeof(MetaState)).AddComponent<ConcentricMeddlePuzzle>();
		puzzle.m_meddles = new ConcentricMeddle[0];
		puzzle.m_requiredItem = key;
		puzzle.m_itemCatcher = Scene.Box("Keyhole", kCatcherPos, new Vector3(80, 80, 1)).AddComponent<ItemCatcher>();
		SetSpriteUVAction unlock = new GameObject("Unlock", typeof(ActionQueue)).AddComponent<SetSpriteUVAction>();
		unlock.m_target = new GameObject("Lock", typeof(Sprite)).GetComponent<Sprite>();
		unlock.m_uv = Scene.Uv(20, 20);
		// Placing the required item runs this queue, which sets the lock sprite to the 20×20 UV.
		puzzle.m_itemPlacedActionQueue = unlock.GetComponent<ActionQueue>();
		return unlock.m_target;
	}

	[Fact]
	public void QuantityAndSeekingCountEnablersDisablersAndIntVariables()
	{
		InventoryItem item = Item("Item", Bool("Got", true), Bool("NotYet", false));
		item.m_disablers = new StateBool[] { Bool("Lost", true) };
		item.m_seekers = new StateBool[] { Bool("Sought", true) };
		item.m_intEnablers = Int("Bought", 3);
		item.m_intDisablers = Int("Spent", 1);
		item.m_intSeekers = Int("Wanted", 2);
		// 1 from the true enabler, 0 from the false one, 3 from the int enabler, −1 from the true
		// disabler and −1 from the int disabler gives 2.
		Assert.Equal(1 + 3 - 1 - 1, item.Quantity);
		// Seeking is 1 from the true bool seeker plus 2 from the int seeker.
		Assert.Equal(1 + 2, item.Seeking);
		// What each variable adds now: a bool enabler one even while false.
		StateVariable[] vars = { item.m_enablers[1], item.m_disablers[0], item.m_intEnablers[0], item.m_intDisablers[0], item.m_seekers[0], item.m_intSeekers[0] };
		// Int variables add their value with its sign, and seekers add nothing to the quantity.
		int[] effects = { 1, -1, 3, -1, 0, 0 };
		for (int i = 0; i < vars.Length; i++)
			Assert.Equal(effects[i], item.VarQuantityEffect(vars[i]));
	}

	[Fact]
	public void TheBarShowsEachHeldItemWithItsCountRebuildsOnChangeAndScrolls()
	{
		StateBool mapFound = Bool("MapFound", false);
		InventoryItem coins = Item("Coins");
		coins.m_intEnablers = Int("Coins", 3);
		InventoryItem gem = Item("Gem");
		gem.m_seekers = new StateBool[] { Bool("GemSought", true) };
		NewBar(Held("Key"), coins, gem, Held("Rope"), Held("Lamp"), Item("Map", mapFound));
		Scene.Step();
		InventoryDisplayItem[] shown = Shown();
		// Five shown: Map has quantity 0, while Gem is held 0 times but sought, so it stays.
		Assert.Equal(5, shown.Length);
		Assert.Equal(m_slots[1].transform.position, shown[0].transform.position);
		// Key, a single held item, shows no numerator; Coins shows 3; Gem shows 0 over 1.
		Assert.Null(shown[0].m_numeratorSprite.GetSpriteUV());
		Assert.Same(m_digits[3], shown[1].m_numeratorSprite.GetSpriteUV());
		Assert.Same(m_digits[0], shown[2].m_numeratorSprite.GetSpriteUV());
		Assert.Same(m_digits[1], shown[2].m_denominatorSprite.GetSpriteUV());
		// Lamp is the fifth item, past the four visible slots, so it is scaled to the
		// transition-out scale of 0.5.
		Assert.Equal(0.5f, shown[4].transform.localScale.x);
		mapFound.Value = true;
		// Setting Map's enabler rebuilds the bar at once, without a step.
		Assert.Equal(6, Shown().Length);
		Vector3 right = new Vector3(350, -300, 0);
		Scene.Press(right);
		Scene.Press(right);
		Scene.Release(right);
		Scene.Step(5);
		// Scrolling right by one moves Key out at 0.5 scale, puts Coins in slot 1 and brings Lamp
		// to full scale.
		Assert.Equal(0.5f, shown[0].transform.localScale.x);
		Assert.Equal(m_slots[1].transform.position, shown[1].transform.position);
		Assert.Equal(1f, shown[4].transform.localScale.x);
	}

	[Fact]
	public void ClickingASlotSelectsItsItemWhichACatcherThatTakesItUsesAndAnyOtherDropSendsBack()
	{
		InventoryItem key = Held("Key"), rope = Held("Rope");
		NewBar(key, rope);
		Sprite lockSprite = NewKeyhole(key);
		TextMesh tab = new GameObject("Tab", typeof(TextMesh), typeof(InventoryTab)).GetComponent<TextMesh>();
		tab.GetComponent<InventoryTab>().m_text = tab;
		Scene.Step(10);
		// The rope, refused by the catcher or dropped elsewhere, flies back with the cancel sound.
		Vector3[] drops = { kCatcherPos, new Vector3(0, 250, 0) };
		for (int i = 0; i < drops.Length; i++)
		{
			// Pressing slot 2 takes the rope, then the drag and release carry it to the drop
			// point. The selection clears, the cancel sound plays, and the slot stays empty for
			// the 15 steps the rope takes to fly back.
			Scene.Press(m_slots[2].transform.position);
			Scene.Press(drops[i]);
			Scene.Release(drops[i]);
			Assert.Null(InventoryDisplay.CurrentlySelectedItem);
			Assert.True(SfxPlaying(m_cancel));
			Assert.Null(Shown()[1].m_icon.GetSpriteUV());
			Scene.Step(15);
			Assert.Same(rope.m_icon, Shown()[1].m_icon.GetSpriteUV());
		}
		// No refused drop has set the lock's picture.
		Assert.Null(lockSprite.GetSpriteUV());
		Vector3 slot = m_slots[1].transform.position;
		Scene.Release(slot);
		// A release over slot 1, with nothing held, is a hover that names the key on the tab.
		Assert.Equal("Key", tab.text);
		Scene.Press(slot);
		Assert.Same(key, InventoryDisplay.CurrentlySelectedItem);
		Assert.True(m_follower.gameObject.active);
		Assert.Same(key.m_icon, m_follower.GetComponent<Sprite>().GetSpriteUV());
		// Pressing picks the key: the follower shows its icon at the slot's x and the slot
		// empties.
		Assert.Equal(slot.x, m_follower.transform.position.x);
		Assert.Null(Shown()[0].m_icon.GetSpriteUV());
		Scene.Release(slot);
		// Releasing on the same slot keeps the selection, so the key can be carried without
		// holding.
		Assert.Same(key, InventoryDisplay.CurrentlySelectedItem);
		Scene.Click(kCatcherPos);
		Scene.Step();
		// Clicking the catcher uses the key: the lock picture is set, the selection clears, the
		// follower hides, and the cancel sound does not play.
		Assert.NotNull(lockSprite.GetSpriteUV());
		Assert.Null(InventoryDisplay.CurrentlySelectedItem);
		Assert.False(m_follower.gameObject.active);
		Assert.False(SfxPlaying(m_cancel));
	}

	[Fact]
	public void APickupFliesIntoItsSlotScrollingToItAndTheCountRisesWhenItLands()
	{
		StateBool second = Bool("SecondGem", false);
		InventoryItem gem = Item("Gem", Bool("FirstGem", true), second);
		NewBar(Held("A"), Held("B"), Held("C"), Held("D"), Held("E"), gem);
		Scene.Step();
		InventoryDisplayItem shown = Shown()[5];
		// The gem is the sixth item with one true enabler, so it starts parked in slot 5 at half
		// scale.
		Assert.Equal(0.5f, shown.transform.localScale.x);
		second.Value = true;
		// The second enabler is already true, but it is passed as the variable that raises the
		// count only once the pickup lands.
		InventoryDisplay.AnimateItemAcquisition(gem, new GameObject("Pickup").transform, Scene.Uv(64, 64), SpriteMaterial.Transparent, second);
		Assert.True(SfxPlaying(m_getItem));
		Scene.Step(5);
		// Five steps in, the count still shows a single item.
		Assert.Null(shown.m_numeratorSprite.GetSpriteUV());
		Scene.Step(15);
		Assert.Same(m_digits[2], shown.m_numeratorSprite.GetSpriteUV());
		Assert.Equal(1f, shown.transform.localScale.x);
		// On landing the count is 2, and the bar has scrolled by two so the gem sits full size in
		// slot 4.
		Assert.Equal(m_slots[4].transform.position, shown.transform.position);
	}

	// A parade of a key (to the inventory, set by its enabler) and a journal page, after a one-second intro.
	ItemParade NewParade()
	{
		// The key's enabler starts false; the parade's first entry sets it to put the key in the
		// inventory.
		InventoryItem key = Item("Key", Bool("KeyFound", false));
		new GameObject("Book Button", typeof(Animation), typeof(BookButton)).GetComponent<BookButton>().m_attractRate = 500;
		GameObject prefab = new GameObject("Parade Item", typeof(Sprite), typeof(BoxCollider), typeof(Animation), typeof(ItemParadeItem));
		prefab.GetComponent<Animation>().clip = Scene.Clip("Appear", 0.5f);
		// The prefab is kept inactive so it acts only as a template for the parade's entries.
		prefab.active = false;
		ItemParade parade = new GameObject("Parade", typeof(Animation)).AddComponent<ItemParade>();
		parade.animation.clip = Scene.Clip("Intro", 1f);
		parade.m_children = new GameObject[] { new GameObject("Backdrop") };
		parade.m_itemPrefab = prefab.GetComponent<Sprite>();
		parade.m_maxItemSpriteSize = new Vector2(200, 200);
		parade.m_appearSFX = new AudioClip[0];
		parade.m_items = new ItemParadePair[] { new ItemParadePair(), new ItemParadePair() };
		parade.m_items[0].item = key;
		// The large sprites are 400×100 and 100×100 against a maximum size of 200×200.
		parade.m_items[0].largeSprite = Scene.Uv(400, 100);
		parade.m_items[0].m_stateVariable = key.m_enablers[0];
		parade.m_items[1].largeSprite = Scene.Uv(100, 100);
		parade.m_items[1].m_stateVariable = Bool("PageFound", false);
		parade.m_setToTrueWhenDone = new StateBool[] { Bool("ParadeDone", false) };
		parade.m_exitNode = "Hall";
		// After the parade the level "Hall" is expected to load, 1 after it is done.
		parade.m_exitNodeDelay = 1;
		return parade;
	}

	[Fact]
	public void TheItemParadeShowsItsItemsCollectsThemAndLeaves()
	{
		ItemParade parade = NewParade();
		NewBar(parade.m_items[0].item);
		StateBool keyVar = parade.m_items[0].m_stateVariable, pageVar = parade.m_items[1].m_stateVariable, done = parade.m_setToTrueWhenDone[0];
		Scene.Step();
		// One step in, the backdrop is active, the intro plays and a lockout is held.
		Assert.True(parade.m_children[0].active);
		Assert.True(parade.animation.isPlaying);
		Assert.True(SkippableLockout.Active);
		Scene.Step(16);
		Engine.Pointer(412, 344, false);
		Scene.Step();
		// Once the pointer is moved, the hovered object must be the first entry, at (-100, -40,
		// -2200).
		Assert.Equal(new Vector3(-100, -40, -2200), HybridInput.LastHovered.transform.position);
		Scene.Step(10);
		// Ten steps later only the key has been collected, and the bar shows it.
		Assert.True(keyVar.Value);
		Assert.False(pageVar.Value);
		Assert.Single(Shown());
		Scene.Step(5);
		// Five more steps collect the page, but the parade is not yet done.
		Assert.True(pageVar.Value);
		Assert.False(done.Value);
		Scene.Step(15);
		// After fifteen more steps the done flag is set, the lockout is released and "Hall" is
		// loaded.
		Assert.True(done.Value);
		Assert.False(SkippableLockout.Active);
		Assert.Equal("Hall", Application.loadedLevelName);
	}

	[Fact]
	public void InAHiddenObjectSceneTheParadeWaitsToBeStarted()
	{
		new GameObject("Scene", typeof(HiddenObjectScene));
		ItemParade parade = NewParade();
		// With a HiddenObjectScene present, a step neither starts the parade nor takes a lockout.
		Scene.Step();
		Assert.False(parade.m_children[0].active);
		Assert.False(SkippableLockout.Active);
	}
}
