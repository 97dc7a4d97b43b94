using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Adjuster Button")]
public class LinearComboDialButton : MonoBehaviour
{
	public LinearComboDial m_dial;
	public AudioClip m_sfx;
	public int m_adjustment;

	protected void OnInputUp(Vector2 pos)
	{
		if (m_sfx) // Proper style doesn't mean null checks pass ever.  
			AudioManager.PlaySFX(m_sfx);

		// Moves by m_adjustment symbols, where a negative value goes backward. Each press starts
		// its own animation.
		m_dial.Move(m_adjustment);
	}
}
