/*
 * Cycles a tube through four orientations. Each click plays the sprite sequence for the current
 * orientation and waits for it, then advances the orientation. After that, only the matching
 * DecantingControl stays on layer 0, and the rest go to layer 2.
 */
using UnityEngine;
using System.Collections;

public class TubeDecantingControlRotator : MonoBehaviour
{
				[SerializeField]
				private DecantingControl[] m_controls;
				[SerializeField]
				private SpriteAnimation m_spriteAnim;
				[SerializeField]
				private SpriteSequence[] m_spriteSequences;
				[SerializeField]
				private AudioClip m_sfx;

				private int m_orientation = 0;

				private void SetControlLayers()
				{
								for (int i = 0; i < m_controls.Length; i++) {
												m_controls[i].gameObject.layer = (i == m_orientation) ? 0 : 2;
								}
				}

				private void OnInputDown()
				{
								StartCoroutine(Rotate());
				}

				private void Start()
				{
								SetControlLayers();
				}

				private IEnumerator Rotate()
				{
								// The lockout covers the animation, and the control layers change
								// only after it ends.
								SkippableLockout.Add();
								AudioManager.PlaySFX(m_sfx);
								m_spriteAnim.m_sequence = m_spriteSequences[m_orientation];
								m_spriteAnim.Play();
								yield return new WaitForSeconds(m_spriteAnim.Duration);
								// Wraps from 3 back to 0, so m_spriteSequences needs at least four
								// entries, one for each orientation.
								m_orientation = (m_orientation + 1) % 4;
								SetControlLayers();
								SkippableLockout.Subtract();
				}
}
