using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Activator Button")]
public class LinearComboActivator : MonoBehaviour
{
	public LinearComboPuzzle m_puzzle;
	public AudioClip m_sfx;

	protected void OnInputUp(Vector2 pos)
	{
		if (m_sfx) // Proper style doesn't mean null checks pass ever.  
			AudioManager.PlaySFX(m_sfx);

		// Every press checks the dials. A wrong combination makes all dials spin.
		m_puzzle.CheckCompleted();
	}
}
