/*
 * Decides when the ring puzzle is solved and runs its completion. Awake makes this the Owner of
 * every ring and the item catcher's User. Each ring click, and delivery of the required item,
 * calls CheckCompleted. Completion eases all rings to their goals at the same time, then runs the
 * base Puzzle completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Activity/Concentric Meddle/Puzzle")]
public class ConcentricMeddlePuzzle : Puzzle, ICaughtItemUser {
	public ConcentricMeddle[] m_meddles;
	public InventoryItem m_requiredItem;
	public ActionQueue m_itemPlacedActionQueue;
	public ItemCatcher m_itemCatcher;
	public override bool CanBeActive
	{
					get { 
					// Adds the requirement that the attached MetaState is InProgress.
					return base.CanBeActive && GetComponent<MetaState>().State == (int)MetaState.States.InProgress;
					}
	}

	public void CheckCompleted()
	{
					if (!CanBeActive) {
									return;
					}
		
					// The puzzle is solved when every ring is the same number of steps from its
					// goal as ring 0. With zero or one ring the loop never runs, and completion
					// starts at once.
					for (int i = 1; i < m_meddles.Length; i++) {
									if (m_meddles[i].GoalOffset != m_meddles[0].GoalOffset) {
													return;
									}
					}
		
					StartCoroutine(OnCompleted());
	}

	public override void Skip()
	{
					StartCoroutine(OnCompleted());
	}

	public bool ItemUsed(InventoryItem item)
	{
					if (item == m_requiredItem) {
									// The item's action queue starts before the check, even if the
									// rings are not yet aligned.
									m_itemPlacedActionQueue.StartActionQueue();
									CheckCompleted();
									return true;
					}
		
					return false;
	}

	public List<InventoryItem> DesiredItems()
	{
					List<InventoryItem> items = new List<InventoryItem>();
					items.Add(m_requiredItem);
					return items;
	}

	protected override void Update()
	{
					// Active follows the MetaState each frame before base.Update runs.
					if (GetComponent<MetaState>().State == (int)MetaState.States.InProgress) {
									Active = true;
					} else {
									Active = false;
					}
		
					base.Update();
	}

	protected void Awake()
	{
					foreach (ConcentricMeddle meddle in m_meddles) {
									meddle.Owner = this;
					}
					m_itemCatcher.User = this;
	}

	protected override IEnumerator OnCompleted()
	{
					// Add and Subtract bracket the whole ring animation and must stay paired.
					SkippableLockout.Add();
					yield return new WaitForSeconds(0.3f);
					// Every ring starts easing before any is awaited, so the wait lasts about as
					// long as the slowest ring rather than the sum of all rings.
					Coroutine[] coroutines = new Coroutine[m_meddles.Length];
					for (int i = 0; i < m_meddles.Length; i++) {
									coroutines[i] = m_meddles[i].SmoothStepToGoal();
					}
					foreach (Coroutine c in coroutines) {
									yield return c;
					}
					yield return new WaitForSeconds(0.3f);
					SkippableLockout.Subtract();
					StartCoroutine(base.OnCompleted());
	}
}
