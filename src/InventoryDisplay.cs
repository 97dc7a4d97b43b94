/*
 * Shows the inventory as a scrolling strip of icons placed across a fixed row of slot objects, and
 * lets one item be held on a cursor and released over an ItemUser. One static instance serves the
 * static API. State-variable changes reach RebuildInternalList, which creates or destroys one
 * InventoryDisplayItem per item that has a quantity or is being sought; RebuildDisplay then
 * positions, counts and tints them from m_scrollOffset. Update eases the scroll offset toward a
 * target, slides the slots so the used ones stay centred, and fades the strip in and out. Pickup
 * animations fly a temporary sprite to an item's slot and hold back that item's shown count until
 * the sprite lands.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hooks into HybridInput in two ways: as a plain listener from Start, and as an interloper only
/// while an item is selected, so a release is seen here before the other handlers get it.
/// </summary>
[AddComponentMenu("GUI/Inventory/Inventory Display")]
public class InventoryDisplay : MonoBehaviour, IProfileDependent, IStateListener, IInputInterloper, IInputListener
{
	public InventoryItemList m_itemList;
	public InventoryDisplayItem m_itemDisplayPrefab;
	/// <summary>
	/// Slot 0 and the last slot lie just past each end of the visible row, so with N slots only N-2
	/// items show at once; at a whole-number scroll s, item i rests on slot i+1-s.
	/// </summary>
	public GameObject[] m_itemSlots;
	/// <summary>
	/// Tint and scale reached by an item that has scrolled one full slot past either end of the
	/// visible row.
	/// </summary>
	public Color m_transitionOutColor;
	public float m_transitionOutScale;
	public float m_retractDelayAfterItemAnimation;
	public AudioClip m_getItemSound;
	public AudioClip m_cancelItemSound;
	public AudioClip m_assemblySFX;
	public CursorFollower m_inventoryItemCursorFollower;
	public Vector2 m_touchscreenOffset;
	public InventoryScrollButton m_inventoryScrollLeft;
	public InventoryScrollButton m_inventoryScrollRight;
	public float m_baseScrollSpeed = 2.0f;
	public float m_perSlotDistantScrollSpeed = 4.0f;
	public float m_fadeDuration = 0.25f;
	/// <summary>
	/// Speed of a pickup sprite in world units per second; the flight time is its distance divided
	/// by this value.
	/// </summary>
	public float m_attractRate = 500.0f;
	/// <summary>
	/// Slot slide speed is this base plus m_perUnitSeekSpeed times the slot's remaining distance,
	/// so far-off slots catch up quickly.
	/// </summary>
	public float m_basePositionSeekSpeed = 200.0f;
	public float m_perUnitSeekSpeed = 1.0f;
	public float m_gapShrinkSpeed = 1.0f;
	public float m_guiFadeTime = 0.35f;

	/// <summary>
	/// The first instance to run Awake. CurrentlySelectedItem and most static methods dereference
	/// it unchecked; only PleaseRebuildDisplay, TurnOff and TurnOn test it first.
	/// </summary>
	private static InventoryDisplay s_instance;

	/// <summary>
	/// Static and set on quit, after which both rebuild methods return at once; nothing here clears
	/// it.
	/// </summary>
	private static bool m_ignoreRebuildRequests;

	/// <summary>
	/// Scroll position in slots, possibly fractional; 0 puts the first item in the first visible
	/// slot.
	/// </summary>
	private float m_scrollOffset;

	/// <summary>
	/// One entry per item with a nonzero Quantity or Seeking, kept in the order the entries were
	/// added.
	/// </summary>
	private List<InventoryDisplayItem> m_displayList = new List<InventoryDisplayItem>();

	private InventoryItem m_currentlySelectedItem;

	private bool m_forcedInventoryUp;

	private bool m_mergeInProgress;

	/// <summary>
	/// Captured in Awake; Update slides slots toward these positions and never toward their current
	/// ones.
	/// </summary>
	private Vector3[] m_itemSlotStartPositions;

	/// <summary>
	/// Latest on-screen position of each item that has a flight in progress, rewritten by every
	/// RebuildDisplay so a flying sprite follows its slot while the strip scrolls.
	/// </summary>
	private Dictionary<InventoryItem, Vector3> m_animatingItemTarget = new Dictionary<InventoryItem, Vector3>();

	/// <summary>
	/// Units still in flight per item; RebuildDisplay subtracts them from the shown count.
	/// </summary>
	private Dictionary<InventoryItem, int> m_animatingItemCount = new Dictionary<InventoryItem, int>();

	/// <summary>
	/// Value that m_scrollOffset eases toward; it is rounded to a whole slot on any frame without
	/// an AdjustScrollTarget call.
	/// </summary>
	private float m_smoothScrollTarget;

	private bool m_adjustingScrollTarget;

	/// <summary>
	/// Filled through the ItemUser.Registering and Deregistering events hooked in Awake.
	/// </summary>
	private List<ItemUser> m_registeredItemUsers = new List<ItemUser>();

	/// <summary>
	/// Runs from 0 to 1 and multiplies every item colour, fading the whole strip.
	/// </summary>
	private float m_guiFadeParam = 1.0f;

	public static event SelectedItemChangedHandler SelectedItemChanged;

	void IInputListener.InputDown(Vector2 inputPosition, GameObject hitObject)
	{
	}

	void IInputListener.InputDrag(Vector2 inputPosition, GameObject hitObject)
	{
	}

	/// <summary>
	/// Handles a release while an item is held. If nothing used it, the cancel sound plays and a
	/// copy of the cursor sprite flies back into the slot as one unit, since no state variable is
	/// passed. The selection is then cleared unless KeepCurrentItemSelected asked to keep it. The
	/// interloper InputUp also calls this directly.
	/// </summary>
	void IInputListener.InputUp(Vector2 inputPosition, GameObject hitObject)
	{
		if (CurrentlySelectedItem != null)
		{
			if (!UsedSelectedItem)
			{
				AudioManager.PlaySFX(m_cancelItemSound);
				StartCoroutine(AnimateItemAcquisitionCoroutine(CurrentlySelectedItem, m_inventoryItemCursorFollower.transform, m_inventoryItemCursorFollower.GetComponent<Sprite>().GetSpriteUV(), m_inventoryItemCursorFollower.GetComponent<Sprite>().SpriteMaterial, null));
			}

			// In some cases the item doesn't want to be deselected.
			if (KeepCurrentItemSelected)
			{
				// The flag is used up here, so it keeps the item for a single release only.
				KeepCurrentItemSelected = false;
			}
			else
			{
				CurrentlySelectedItem = null;
			}

			RebuildDisplay();
		}
	}

	public static bool KeepCurrentItemSelected { get; set; }

	public static bool Hidden { get; protected set; }

	/// <summary>
	/// While this is non-null, the instance is HybridInput's interloper, the cursor follower shows
	/// the item's icon, and RebuildDisplay shows that item's slot one unit short. Assigning the
	/// same item again re-registers and repositions the follower but raises no event.
	/// </summary>
	public static InventoryItem CurrentlySelectedItem
	{
		get
		{
			return s_instance.m_currentlySelectedItem;
		}
		set
		{
			var changed = value != s_instance.m_currentlySelectedItem;
			if (value != null)
			{
				HybridInput.RegisterInterloper(s_instance);
				HybridInput.TouchscreenOffset = s_instance.m_touchscreenOffset;
				s_instance.m_inventoryItemCursorFollower.SetSpriteUV(value.m_icon);
				s_instance.m_inventoryItemCursorFollower.gameObject.active = true;
				s_instance.m_inventoryItemCursorFollower.UpdatePosition();
			}
			else
			{
				// With nothing held before, clearing leaves HybridInput's interloper and touch
				// offset as they were.
				if (s_instance.m_currentlySelectedItem != null)
				{
					HybridInput.RegisterInterloper(null);
					HybridInput.TouchscreenOffset = Vector2.zero;
				}
				s_instance.m_inventoryItemCursorFollower.gameObject.active = false;
			}
			s_instance.m_currentlySelectedItem = value;
			
			if (changed && SelectedItemChanged != null)
			{
				SelectedItemChanged(value);
			}
		}
	}

	/// <summary>
	/// Reset to false by the interloper InputUp on each release while something is held; while
	/// true, the listener InputUp does not send the item back.
	/// </summary>
	public static bool UsedSelectedItem { get; set; }

	/// <summary>
	/// slotNumber counts visible slots from 0; the scroll offset is added to find the item.
	/// </summary>
	public static void MouseDownOnSlot(int slotNumber)
	{
		s_instance.MouseDownOnSlot_Instance(slotNumber);
	}

	public static void MouseOverSlot(int slotNumber)
	{
		s_instance.MouseOverSlot_Instance(slotNumber);
	}

	/// <summary>
	/// Unlike most static members here, this does nothing when no instance exists.
	/// </summary>
	public static void PleaseRebuildDisplay()
	{
		if (s_instance)
		{
			s_instance.RebuildDisplay();
		}
	}

	/// <summary>
	/// The returned Coroutine finishes only after the flight plus m_retractDelayAfterItemAnimation,
	/// so a caller yielding on it waits for both.
	/// </summary>
	public static Coroutine AnimateItemAcquisition(InventoryItem item, Transform trans, SpriteUV uv, SpriteMaterial mat, StateVariable stateVar)
	{
		if (s_instance.m_getItemSound)
		{
			AudioManager.PlaySFX(s_instance.m_getItemSound);
		}

		return s_instance.StartCoroutine(s_instance.AnimateItemAcquisitionCoroutine(item, trans, uv, mat, stateVar));
	}

	/// <summary>
	/// Returns an empty array when no item list is assigned.
	/// </summary>
	public InventoryItem[] AllItems
	{
		get
		{
			if (m_itemList != null)
			{
				return m_itemList.m_inventoryItems;
			}

			return new InventoryItem[0];
		}
	}

	/// <summary>
	/// Hidden moves the slots to their ignore layer on the rebuild and makes Update fade the strip
	/// out.
	/// </summary>
	public static void TurnOff()
	{
		if (s_instance != null)
		{
			Hidden = true;
			PleaseRebuildDisplay();
		}
	}
	
	public static void TurnOn()
	{
		if (s_instance != null)
		{
			Hidden = false;
			PleaseRebuildDisplay();
		}
	}

	public static void RegisterItemUser(ItemUser iu)
	{
		s_instance.m_registeredItemUsers.Add(iu);
	}

	public static void DeregisterItemUser(ItemUser iu)
	{
		s_instance.m_registeredItemUsers.Remove(iu);
	}

	/// <summary>
	/// Syncs m_displayList with the item quantities, then redraws. It runs on every subscribed
	/// state change and once from Start.
	/// </summary>
	void RebuildInternalList()
	{
		if (m_ignoreRebuildRequests)
		{
			return;
		}

		List<InventoryDisplayItem> toRemove = new List<InventoryDisplayItem>();
		for (int i = 0; i < m_displayList.Count; ++i)
		{
			// Items that are only sought stay in the list and show a zero count over the sought
			// amount.
			if (m_displayList[i].Item.Quantity == 0 && m_displayList[i].Item.Seeking == 0)
			{
				toRemove.Add(m_displayList[i]);
			}
		}
		m_displayList.RemoveAll(idi => toRemove.Contains(idi));
		foreach (InventoryDisplayItem idi in toRemove)
		{
			Destroy(idi.gameObject);
		}
		// New entries are added at the end in AllItems order, so the existing strip keeps its
		// order.
		var nonZeroItems = System.Array.FindAll(AllItems, item => item.Quantity > 0 || item.Seeking > 0);
		foreach (InventoryItem item in nonZeroItems)
		{
			if (!m_displayList.Exists(idi => item == idi.Item))
			{
				InventoryDisplayItem displayItem = Instantiate(m_itemDisplayPrefab, Vector3.zero, Quaternion.identity) as InventoryDisplayItem;
				displayItem.Item = item;
				displayItem.SetQuantityDisplayed(item.Quantity, item.Seeking);
				displayItem.transform.parent = transform;
				m_displayList.Add(displayItem);
			}
		}
		
		// Removing entries shifts which item each slot holds, so a tooltip shown for a slot is
		// cleared.
		if (toRemove.Count > 0)
		{
			InventoryTab.SetTooltip(null);
		}
		
		// Drops the selection once its last unit is gone; an item that is only sought cannot stay
		// held.
		if (CurrentlySelectedItem != null && CurrentlySelectedItem.Quantity <= 0)
		{
			CurrentlySelectedItem = null;
		}
		RebuildDisplay();
	}

	void RebuildDisplay()
	{
		if (m_ignoreRebuildRequests)
		{
			return;
		}

		for (int i = 0; i < m_displayList.Count; ++i)
		{
			// Example: at scroll 2.25, item 5 gets index 3 and is lerped 0.75 of the way from slot
			// 3 to slot 4, a quarter slot left of where it rests at scroll 2.
			int index = i - Mathf.FloorToInt(m_scrollOffset);
			int clampedIndex = Mathf.Clamp(index, 0, m_itemSlots.Length - 2);
			m_displayList[i].transform.position = Vector3.Lerp(m_itemSlots[clampedIndex].transform.position, m_itemSlots[clampedIndex + 1].transform.position, 1f - Mathf.Repeat(m_scrollOffset, 1f));
			InventoryDisplayItem idi = m_displayList[i];
			int quantity = idi.Item.Quantity;
			// Units still in flight are taken off the count, and the item is hidden when none
			// remain. Without a flight, a held item shows one unit fewer because that unit is on
			// the cursor.
			if (m_animatingItemCount.ContainsKey(idi.Item))
			{
				int animatingQuantity = m_animatingItemCount[idi.Item];
				if (quantity - animatingQuantity == 0)
				{
					idi.Hide();
				}
				else
				{
					idi.Show();
					idi.SetQuantityDisplayed(quantity - animatingQuantity, idi.Item.Seeking);
				}
				// Recorded for the pickup coroutine, which reads this position every frame.
				m_animatingItemTarget[idi.Item] = m_displayList[i].transform.position;
			}
			else if (m_currentlySelectedItem == idi.Item)
			{
				if (quantity == 1)
				{
					idi.Hide();
				}
				else
				{
					idi.Show();
					idi.SetQuantityDisplayed(quantity - 1, idi.Item.Seeking);
				}
			}
			else
			{
				idi.Show();
				idi.SetQuantityDisplayed(quantity, idi.Item.Seeking);
			}

			// Example with 6 slots (4 visible): an item at slotPos 3.5 gets transitionParam 0.5,
			// halfway to the fade-out tint and scale; one at -1 is fully faded.
			float slotPos = i - m_scrollOffset;
			float transitionParam = 0f;
			if (slotPos < 0f)
			{
				// Off the left end.
				transitionParam = -slotPos;
			}
			else if (slotPos > m_itemSlots.Length - 3)
			{
				// Off the right end.
				transitionParam = slotPos - (m_itemSlots.Length - 3);
			}
			// Sought-only items, with zero quantity, are drawn dimmer than owned ones.
			Color displayColor = Color.white * (quantity > 0 ? 0.5f : 0.35f);
			m_displayList[i].transform.localScale = Vector3.one * Mathf.Lerp(1f, m_transitionOutScale, transitionParam);
			m_displayList[i].IconColor = Color.Lerp(displayColor, m_transitionOutColor, transitionParam) * m_guiFadeParam;
			m_displayList[i].CountColor = Color.Lerp(Color.white * 0.5f, m_transitionOutColor, transitionParam) * m_guiFadeParam;
		}

		// Tested against the target, not the current offset, so an arrow hides as soon as
		// scrolling heads for an end.
		m_inventoryScrollLeft.Hidden = m_smoothScrollTarget <= 0;
		m_inventoryScrollRight.Hidden = m_smoothScrollTarget >= m_displayList.Count - (m_itemSlots.Length - 2);
		// Visible slot i holds list entry i-1 counted from the start of the strip, not from the
		// scroll; empty slots and the hidden strip go to the ignore layer.
		for (int i = 1; i < m_itemSlots.Length - 1; ++i)
		{
			if (i - 1 >= m_displayList.Count || Hidden)
			{
				Layer.SetLayerRecursive(m_itemSlots[i], Layer.GetIgnore(m_itemSlots[i]));
			}
			else
			{
				Layer.SetLayerRecursive(m_itemSlots[i], Layer.GetDefault(m_itemSlots[i]));
			}
		}
	}	

	/// <summary>
	/// The range test uses the fractional offset. Example: slot 2 at offset 3.5 with 6 entries
	/// gives 5.5 &lt; 6, then index 2+3 = 5. A second press on the held item deselects it; items
	/// with zero quantity cannot be picked up.
	/// </summary>
	void MouseDownOnSlot_Instance(int slotNumber)
	{
		if (slotNumber + m_scrollOffset >= m_displayList.Count)
		{
			// This button doesn't correspond to anything.
			return;
		}
		InventoryItem item = m_displayList[slotNumber + Mathf.FloorToInt(m_scrollOffset)].Item;
		if (CurrentlySelectedItem == item)
		{
			CurrentlySelectedItem = null;
		}
		else if (item.Quantity > 0)
		{
			CurrentlySelectedItem = item;
		}
		RebuildDisplay();
	}

	void MouseOverSlot_Instance(int slotNumber)
	{
		if (slotNumber + m_scrollOffset >= m_displayList.Count)
		{
			// This button doesn't correspond to anything.
			return;
		}
		InventoryTab.SetTooltip(m_displayList[slotNumber + Mathf.FloorToInt(m_scrollOffset)]);
	}

	/// <summary>
	/// Flies a sprite from trans to the item's slot while hiding quantityEffect units of the item,
	/// then waits the retract delay.
	/// </summary>
	IEnumerator AnimateItemAcquisitionCoroutine(InventoryItem item, Transform trans, SpriteUV spriteUV, SpriteMaterial material, StateVariable stateVar)
	{
		if (trans == null || item == null)
		{
			Debug.LogWarning("Can't animate item acquisition without item and transform.");
			yield break;
		}

		// Number of units this flight hides from the count: taken from the state variable when one
		// is given, otherwise 1.
		int quantityEffect;
		if (stateVar != null)
		{
			quantityEffect = item.VarQuantityEffect(stateVar);
		}
		else
		{
			quantityEffect = 1;
		}
		
		
		// Concurrent flights of the same item add up, so each one hides its own units.
		if (m_animatingItemCount.ContainsKey(item))
		{
			m_animatingItemCount[item] += quantityEffect;
		}
		else
		{
			m_animatingItemCount[item] = quantityEffect;
		}

		// A temporary sprite that copies the source's material, UV and transform; it is destroyed
		// when the flight ends.
		GameObject actor = new GameObject("Inventory Pickup Actor " + item.name, typeof(Sprite));
		Sprite animationSprite = actor.GetComponent<Sprite>();
		animationSprite.SpriteMaterial = material;
		animationSprite.SetSpriteUV(spriteUV);
		animationSprite.transform.position = trans.position;
		animationSprite.transform.localScale = trans.localScale;
		animationSprite.transform.eulerAngles = trans.eulerAngles;
		Vector3 startScale = actor.transform.localScale;

		if (item.m_icon == null)
		{
			Debug.Log("The item you picked up has no icon.");
		}
		// Scale that makes the flying sprite match the icon; e.g. icon 32x32 from a 64x48 sprite
		// gives min(0.5, 0.67) = 0.5.
		// With no icon the flying sprite keeps its own size.
		float scale = item.m_icon == null ? 1f : Mathf.Min(item.m_icon.size.x / spriteUV.size.x, item.m_icon.size.y / spriteUV.size.y);
		Vector3 endScale = new Vector3(scale, scale, 1f);

		// This rebuild sees the new in-flight count and writes this item's m_animatingItemTarget,
		// which is read just below.
		RebuildDisplay();
		
		int targetIndex = m_displayList.FindIndex(idi => idi.Item == item);

		// Example with 8 slots (6 visible) and 12 entries: targetIndex 10 gives 10-3 = 7, which is
		// clamped to 12-6 = 6.
		if (targetIndex < m_scrollOffset || targetIndex >= m_scrollOffset + (m_itemSlots.Length - 2))
		{
			// The target will be offscreen.
			// Thanks to wraparound, we can't tell exactly what's presently visible, so just center the target initially.
			m_smoothScrollTarget = Mathf.Clamp(targetIndex - (m_itemSlots.Length / 2 - 1), 0, Mathf.Max(0, m_displayList.Count - (m_itemSlots.Length - 2)));
		}

		// For better or worse, there's no way to differentiate the item in the inventory where the animation starts from the icon.
		// This is done intentionally to make the transition seem smoother.
		Vector3 start = actor.transform.position;
		// Moves the start into the slot's depth, so the distance and the flight ignore z.
		start.z = m_animatingItemTarget[item].z;
		float distance = (start - m_animatingItemTarget[item]).magnitude;
		// Example: 250 units at an attract rate of 500 gives a 0.5 second flight.
		float duration = distance / m_attractRate;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			// Ends early if OnLevelWasLoaded cleared the targets or the actor was destroyed.
			if (!m_animatingItemTarget.ContainsKey(item) || !actor)
			{
				break;
			}
			float param = t / duration;
			// The end is read again every frame because scrolling moves the slot.
			Vector3 end = m_animatingItemTarget[item];
			actor.transform.position = Vector3.Lerp(start, end, Mathf.SmoothStep(0f, 1f, param));
			actor.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.SmoothStep(0f, 1f, param));
			yield return 1;
		}
		
		// Undoes this flight's share; removing the key at zero lets RebuildDisplay show the full
		// count again.
		if (m_animatingItemCount.ContainsKey(item))
		{
			m_animatingItemCount[item] -= quantityEffect;
			if (m_animatingItemCount[item] == 0)
			{
				m_animatingItemCount.Remove(item);
			}
		}
		
		if (actor)
		{
			Destroy(actor);
		}

		RebuildDisplay();
		
		yield return new WaitForSeconds(m_retractDelayAfterItemAnimation);
		
		yield break;
	}

	// IStateListener code
	
	public void OnStateChange()
	{
		RebuildInternalList();
	}

	// IInputInterloper code

	public bool InputDown(Vector2 inputPosition, GameObject hitObject)
	{
		return false;
	}

	public bool InputDrag(Vector2 inputPosition, GameObject hitObject)
	{
		return false;
	}

	/// <summary>
	/// Returning false passes the release on, and returning true swallows it. This runs only while
	/// this instance is the registered interloper.
	/// </summary>
	public bool InputUp(Vector2 inputPosition, GameObject hitObject)
	{
		if (m_currentlySelectedItem == null)
		{
			// Don't be an interloper; we don't care about this input.
			return false;
		}

		UsedSelectedItem = false;

		if (hitObject != null)
		{
			ItemUser[] iu = hitObject.GetComponents<ItemUser>();
			// A release over any ItemUser goes through, with UsedSelectedItem left false.
			if (iu.Length > 0)
			{
				// Let the item users handle this.
				return false;
			}

			InventoryButton ib = hitObject.GetComponent<InventoryButton>();
			// A release over the slot of the held item swallows the input and skips the cancel
			// path, so the item stays held.
			if (ib != null && ib.SlotNumber + m_scrollOffset < m_displayList.Count && m_displayList[ib.SlotNumber + Mathf.FloorToInt(m_scrollOffset)].Item == m_currentlySelectedItem)
			{
				UsedSelectedItem = true;
				return true;
			}
		}

		(this as IInputListener).InputUp(inputPosition, hitObject);
		return true;
	}

	void Awake()
	{
		// A second instance logs a warning and leaves s_instance as it was, but still registers
		// below.
		if (s_instance != null)
		{
			Debug.LogWarning("Multiple instances of InventoryDisplay singleton.");
		}
		else
		{
			s_instance = this;
		}

		m_itemSlotStartPositions = new Vector3[m_itemSlots.Length];
		for (int i = 0; i < m_itemSlots.Length; ++i)
		{
			m_itemSlotStartPositions[i] = m_itemSlots[i].transform.localPosition;
		}

		// ProfileReset is called back through this registration, and the events keep
		// m_registeredItemUsers current.
		ProfileManager.RegisterDependent(this);
		ItemUser.Registering += RegisterItemUser;
		ItemUser.Deregistering += DeregisterItemUser;
	}

	public void ProfileReset()
	{
		PleaseRebuildDisplay();
	}

	/// <summary>
	/// Clearing the targets makes running flights stop at their next frame; the in-flight counts
	/// start again from zero.
	/// </summary>
	void OnLevelWasLoaded()
	{
		m_animatingItemTarget.Clear();
		m_animatingItemCount.Clear();
		m_forcedInventoryUp = false;
	}

	void Start()
	{
		HybridInput.AddListener(this);

		// Null entries are logged and skipped. A missing array is logged, and the other arrays for
		// that item are still subscribed.
		for (int i = 0; i < AllItems.Length; ++i)
		{
			InventoryItem ii = AllItems[i];
			if (ii == null)
			{
				Debug.LogError("There's a null item in the inventory display item list. List needs to be rebuilt.");
				continue;
			}

			if (ii.m_enablers == null)
			{
				Debug.LogError("No enablers for " + ii.name);
			}
			else
			{
				for (int j = 0; j < ii.m_enablers.Length; ++j)
				{
					StateManager.Subscribe(ii.m_enablers[j], this);
				}
			}

			if (ii.m_disablers == null)
			{
				Debug.LogError("No disablers for " + ii.name);
			}
			else
			{
				for (int j = 0; j < ii.m_disablers.Length; ++j)
				{
					StateManager.Subscribe(ii.m_disablers[j], this);
				}
			}

			if (ii.m_seekers == null)
			{
				Debug.LogError("No seekers for " + ii.name);
			}
			else
			{
				for (int j = 0; j < ii.m_seekers.Length; ++j)
				{
					StateManager.Subscribe(ii.m_seekers[j], this);
				}
			}
			
			if (ii.m_intEnablers == null)
			{
				Debug.LogError("No enablers for " + ii.name);
			}
			else
			{
				for (int j = 0; j < ii.m_intEnablers.Length; ++j)
				{
					StateManager.Subscribe(ii.m_intEnablers[j], this);
				}
			}

			if (ii.m_intDisablers == null)
			{
				Debug.LogError("No disablers for " + ii.name);
			}
			else
			{
				for (int j = 0; j < ii.m_intDisablers.Length; ++j)
				{
					StateManager.Subscribe(ii.m_intDisablers[j], this);
				}
			}

			if (ii.m_intSeekers == null)
			{
				Debug.LogError("No seekers for " + ii.name);
			}
			else
			{
				for (int j = 0; j < ii.m_intSeekers.Length; ++j)
				{
					StateManager.Subscribe(ii.m_intSeekers[j], this);
				}
			}
		}

		// Builds the first list only after every subscription, so state changes from then on are
		// caught.
		RebuildInternalList();
	}

	void Update()
	{
		// True when any registered ItemUser wants an item that is currently in the strip.
		bool needsInventory = false;
		for (int i = 0; i < m_displayList.Count; ++i)
		{
			InventoryDisplayItem item = m_displayList[i];
			if (m_registeredItemUsers.Exists(iu => iu.DesiredItems().Contains(item.Item)))
			{
				needsInventory = true;
				break;
			}
		}
		if (needsInventory && !m_forcedInventoryUp)
		{
			m_forcedInventoryUp = true;
		}
		else if (!needsInventory && m_forcedInventoryUp)
		{
			m_forcedInventoryUp = false;
		}

		// Moves the fade toward 1 when the GUI is visible and the strip is not hidden, otherwise
		// toward 0, over m_guiFadeTime seconds.
		if (GameGUIManager.Visible && !Hidden && m_guiFadeParam < 1f)
		{
			m_guiFadeParam = Mathf.Min(1f, m_guiFadeParam + Time.deltaTime / m_guiFadeTime);
		}
		else if ((!GameGUIManager.Visible || Hidden) && m_guiFadeParam > 0f)
		{
			m_guiFadeParam = Mathf.Max(0f, m_guiFadeParam - Time.deltaTime / m_guiFadeTime);
		}

		// Shrink the slots around the visible region.
		int numVisibleSlots = Mathf.Min(m_itemSlots.Length - 2, m_displayList.Count);
		if (numVisibleSlots < 1)
		{
			numVisibleSlots = 1;
		}
		// Example with 8 slots and 3 entries: 3 visible, 3 to shrink, offset 1. Parity 1 differs
		// from 0, so slot i heads for the midpoint of start positions i+1 and i+2, which centres
		// the used slots.
		int numSlotsToShrink = Mathf.Min(m_itemSlots.Length - 2, m_itemSlots.Length - 2 - numVisibleSlots);
		int offset = numSlotsToShrink / 2;

		bool isInFirstSlotOffset = (numVisibleSlots % 2) != (m_itemSlots.Length % 2);
		for (int i = 1; i < m_itemSlots.Length - 2; ++i)
		{
			Vector3 target;
			if (isInFirstSlotOffset)
			{
				// Look for the center of this and the next slot.
				int firstIndex = Mathf.Min(i + offset, m_itemSlots.Length - 2);
				int secondIndex = Mathf.Min(i + offset + 1, m_itemSlots.Length - 2);

				target = Vector3.Lerp(m_itemSlotStartPositions[firstIndex], m_itemSlotStartPositions[secondIndex], 0.5f);
			}
			else
			{
				// Look right at the target.
				target = m_itemSlotStartPositions[Mathf.Min(i + offset, m_itemSlots.Length - 2)];
			}

			// MoveTowards never overshoots; the speed grows with distance, for example 200 + 50×1
			// = 250 units per second at 50 units away.
			m_itemSlots[i].transform.localPosition = Vector3.MoveTowards(m_itemSlots[i].transform.localPosition, target, (m_basePositionSeekSpeed + (m_itemSlots[i].transform.localPosition - target).magnitude * m_perUnitSeekSpeed) * Time.deltaTime);
		}

		// Snaps to a whole slot once the scroll buttons stop calling AdjustScrollTarget.
		if (!m_adjustingScrollTarget)
		{
			// Round on a tick we're not adjusting.
			m_smoothScrollTarget = Mathf.RoundToInt(m_smoothScrollTarget);
		}
		m_adjustingScrollTarget = false;

		// The upper bound is the last start that still fills the visible slots, or 0 when there
		// are fewer entries than slots.
		m_smoothScrollTarget = Mathf.Clamp(m_smoothScrollTarget, 0f, Mathf.Max(0, m_displayList.Count - (m_itemSlots.Length - 2)));

		// Example: base 2 and per-slot 4 with 1.5 slots to go gives 8 slots per second, and the
		// step is capped at the remaining gap.
		float speed = m_baseScrollSpeed + m_perSlotDistantScrollSpeed * Mathf.Abs(m_smoothScrollTarget - m_scrollOffset);
		if (m_smoothScrollTarget > m_scrollOffset)
		{
			m_scrollOffset += Mathf.Min(Time.deltaTime * speed, m_smoothScrollTarget - m_scrollOffset);
		}
		else
		{
			m_scrollOffset += Mathf.Max(Time.deltaTime * -speed, m_smoothScrollTarget - m_scrollOffset);
		}

		RebuildDisplay();
	}

	/// <summary>
	/// Places the target relative to the current offset, so calling it every frame keeps the strip
	/// moving; the flag stops Update from rounding on that frame.
	/// </summary>
	public static void AdjustScrollTarget(float adjustment)
	{
		s_instance.m_smoothScrollTarget = s_instance.m_scrollOffset + adjustment;
		s_instance.m_adjustingScrollTarget = true;
	}

	/// <summary>
	/// Makes later rebuild requests during shutdown do nothing.
	/// </summary>
	void OnApplicationQuit()
	{
		m_ignoreRebuildRequests = true;
	}

	public delegate void SelectedItemChangedHandler(InventoryItem newItem);
}
