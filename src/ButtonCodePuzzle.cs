/*
 * Checks button presses against a fixed code. Each press is compared with the next expected entry,
 * and a complete correct run starts the completion coroutine. Progress is reset whenever the
 * puzzle becomes active again.
 */
using UnityEngine;

public class ButtonCodePuzzle : Puzzle {
	[SerializeField] protected ButtonCodeButton[] m_buttons;
	[SerializeField] protected int[] m_correctSequence;
	[SerializeField] protected AudioClip m_pressSFX;
	
	private int m_correctInputs = 0;
	
	public void Press(int input) {
		AudioManager.PlaySFX(m_pressSFX);
		// With the sequence 1,2,3, the presses 1,2,1 leave the count at 1, because a wrong press
		// that matches the first entry starts a new attempt.
		if (input == m_correctSequence[m_correctInputs]) {
			m_correctInputs++;
			if (m_correctInputs >= m_correctSequence.Length) {
				StartCoroutine(OnCompleted());
			}
		} else if (input == m_correctSequence[0]) {
			m_correctInputs = 1;
		} else {
			m_correctInputs = 0;
		}
	}
	
	protected override void Start() {
		for (int i = 0; i < m_buttons.Length; i++) {
			m_buttons[i].Owner = this;
		}
	}
	
	protected override void Update() {
		if (CanBeActive) {
			if (!Active) {
				m_correctInputs = 0;
				Active = true;
			}
		} else {
			Active = false;
		}
		base.Update();
	}
}
