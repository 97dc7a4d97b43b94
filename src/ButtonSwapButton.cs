/*
 * A button that swaps two icon slots in its puzzle. The two icons are attached to holders that an
 * animation moves, then detached and reset. The slots are swapped in the Icons array, and then the
 * puzzle checks whether it is complete.
 */
using System.Collections;
using UnityEngine;

public class ButtonSwapButton : MonoBehaviour {
	[SerializeField] private int m_firstPosition;
	[SerializeField] private int m_secondPosition;
	
	[SerializeField] private AudioClip m_soundEffect;
	[SerializeField] private Animation m_animation;
	[SerializeField] private Transform m_firstHolder;
	[SerializeField] private Transform m_secondHolder;
	
	public ButtonSwapPuzzle Owner { get; set; }
	
	private void OnInputDown() {
		StartCoroutine(Swap());
	}
	
	private IEnumerator Swap() {
		// The lockout is held for the whole animated swap and released only after the array swap
		// and the completion check.
		SkippableLockout.Add();
		
		AudioManager.PlaySFX(m_soundEffect);
		// Parenting each icon to a holder makes it follow that holder's animation; the zero local
		// position snaps it onto the holder first.
		Owner.Icons[m_firstPosition].transform.parent = m_firstHolder;
		Owner.Icons[m_secondPosition].transform.parent = m_secondHolder;
		Owner.Icons[m_firstPosition].transform.localPosition = Vector3.zero;
		Owner.Icons[m_secondPosition].transform.localPosition = Vector3.zero;
		m_animation.Play();
		yield return new WaitForSeconds(m_animation.clip.length);
		Owner.Icons[m_firstPosition].transform.parent = null;
		Owner.Icons[m_secondPosition].transform.parent = null;
		// Clears any scale or rotation the animation left on the icons after they are detached.
		FixDistortion();
		// Playing, rewinding, sampling and stopping puts the holders back in their first-frame
		// pose without leaving the animation running.
		m_animation.Play();
		m_animation.Rewind();
		m_animation.Sample();
		m_animation.Stop();
		
		// The array swap matches the visual swap, so CheckCompleted compares the new order.
		ButtonSwapIcon temp = Owner.Icons[m_firstPosition];
		Owner.Icons[m_firstPosition] = Owner.Icons[m_secondPosition];
		Owner.Icons[m_secondPosition] = temp;
		Owner.CheckCompleted();
		
		SkippableLockout.Subtract();
	}
	
	private void FixDistortion() {
		Owner.Icons[m_firstPosition].transform.localScale = Vector3.one;
		Owner.Icons[m_secondPosition].transform.localScale = Vector3.one;
		Owner.Icons[m_secondPosition].transform.eulerAngles = Vector3.zero;
	}
}
