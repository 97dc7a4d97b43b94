/*
 * A puzzle solved by reordering icons with swap buttons. Awake hands the puzzle to each button.
 * After each swap, or when the puzzle becomes active, it compares the icon order with the target
 * order and starts completion once.
 */
using UnityEngine;

public class ButtonSwapPuzzle : Puzzle {
	[SerializeField] public ButtonSwapIcon[] m_icons;
	[SerializeField] public ButtonSwapIcon[] m_targetOrder;
	[SerializeField] public ButtonSwapButton[] m_buttons;
	
	[SerializeField] protected PopupMessage m_noCluePopup;
	[SerializeField] protected StateBool m_hasClueVar;
	
	public ButtonSwapIcon[] Icons {
		get { return m_icons; }
	}

	public override bool CanBeActive {
		get { return base.CanBeActive && GetComponent<MetaState>().State == (int)MetaState.States.InProgress && !m_completed; }
	}

	private bool m_completed = false;
	
	public void CheckCompleted() {
		if (!CanBeActive) { return; }
		// Slot 0 is not compared; if both arrays hold the same icons, matching every other slot
		// leaves only the right icon for slot 0.
		for (int i = 1; i < m_icons.Length; i++) {
			if (m_icons[i] != m_targetOrder[i]) { return; }
		}
		// Setting this makes CanBeActive false, so later checks return early and completion starts
		// only once.
		m_completed = true;
		StartCoroutine(OnCompleted());
	}
	
	public override void OnHelpRequest() {
		// The help popup appears only once the clue state is set; otherwise a no-clue message is
		// shown.
		if (m_hasClueVar.Value) {
			PopupMessageDisplay.ShowMessage(m_helpPopup);
		} else {
			PopupMessageDisplay.ShowMessage(m_noCluePopup);
		}
			
	}
	
	protected void Awake() {
		for (int i = 0; i < m_buttons.Length; i++) {
			m_buttons[i].Owner = this;
		}
	}
	
	protected override void Update() {
		if (CanBeActive) {
			// Activation waits while the profile is locked, and the check on activation catches an
			// order that is already correct.
			if (!Active && !ProfileLock.Locked) {
				Active = true;
				CheckCompleted();
			}
		} else {
			Active = false;
		}
		base.Update();
	}
}
