/*
 * A button that plays its child animation, if it has one, and passes its input value to the owning
 * code puzzle.
 */
using UnityEngine;

public class ButtonCodeButton : MonoBehaviour {
	[SerializeField] private int m_input;
	
	public ButtonCodePuzzle Owner { get; set; }
	
	public void OnInputDown() {
		Animation animation = GetComponentInChildren<Animation>();
		if (animation != null) {
			animation.Play();
		}
		
		Owner.Press(m_input);
	}
}
