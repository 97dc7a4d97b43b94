/*
 * Pours liquid from m_from into m_to. If only one vessel is set, it fills m_to from nothing or
 * drains m_from to nothing. A click runs DoTransfer, which holds SkippableLockout while it plays
 * optional start visuals and moves the largest amount that fits. It then staggers the flow
 * emitters on, waits for the vessels to animate their change, and plays the end visuals. After
 * releasing the lockout it asks both vessels to check their goals, then staggers the emitters off.
 */
using UnityEngine;
using System.Collections;

public class DecantingControl : MonoBehaviour
{
				[SerializeField] protected ParticleEmitter[] m_flowEmitters;
				[SerializeField] protected DecantingVessel m_from;
				[SerializeField] protected DecantingVessel m_to;
				[SerializeField] protected Animation m_animation;
				[SerializeField] protected SpriteAnimation m_spriteAnim;
				[SerializeField] protected SpriteSequence m_startSequence;
				[SerializeField] protected SpriteSequence m_endSequence;
				[SerializeField] protected AudioClip m_startSfx;
				[SerializeField] protected AudioClip m_endSfx;

				public void OnInputDown()
				{
								StartCoroutine(DoTransfer());
				}

				public DecantingVessel From
				{
								get
								{
												return m_from;
								}
								set
								{
												m_from = value;
								}
				}

				public DecantingVessel To
				{
								get
								{
												return m_to;
								}
								set
								{
												m_to = value;
								}
				}

				protected IEnumerator DoTransfer()
				{
								SkippableLockout.Add();
								if (m_animation) {
												m_animation.Play();
								}
								if (m_startSfx) {
												AudioManager.PlaySFX(m_startSfx);
								}
								if (m_spriteAnim && m_startSequence) {
												m_spriteAnim.m_sequence = m_startSequence;
												m_spriteAnim.Play();
												yield return new WaitForSeconds(m_spriteAnim.Duration);
								}
								// If both vessels are set, the amount is the smaller of free space
								// and source quantity; for example, capacity 10 with 7 held and a
								// source of 5 moves 3.
								int amountToTransfer = 0;
								if (m_from == null && m_to != null) {
											amountToTransfer = m_to.Capacity - m_to.Quantity;
								} else if (m_from != null && m_to == null) {
											amountToTransfer = m_from.Quantity;
								} else if (m_from != null && m_to != null) {
											int toRemaining = m_to.Capacity - m_to.Quantity;
											int fromQuantity = m_from.Quantity;
											amountToTransfer = Mathf.Min(toRemaining, fromQuantity);
								} else {
										Debug.LogError("Incorrectly set up Decanting Vessel. Needs a 'from' or a 'to' or both.");
								}
								// The source drops before the emitters start, and the target rises
								// only after they are all on. Each vessel animates its own level
								// from these changes.
								if (m_from) {
										m_from.Quantity -= amountToTransfer;
								}
								if (amountToTransfer > 0) {
										// Emitters start 0.2 s apart, so three emitters take 0.6 s
										// to all be on.
										for(int i = 0; i < m_flowEmitters.Length; i++){
												m_flowEmitters[i].emit = true;
												yield return new WaitForSeconds(0.2f);
										}
								}
								if (m_to) {
										m_to.Quantity += amountToTransfer;
								}
								// The slower vessel sets the pace. A missing vessel counts as
								// infinitely fast, so only the present one matters; for example, 3
								// units at rate 2 waits 1.5 s.
								float transferRate = Mathf.Min(m_from ? m_from.ChangeRate : float.PositiveInfinity,
					                            m_to ? m_to.ChangeRate : float.PositiveInfinity);
								yield return new WaitForSeconds(amountToTransfer / transferRate);

				if (m_endSfx) {
					AudioManager.PlaySFX(m_endSfx);
				}
				if (m_spriteAnim && m_endSequence) {
												m_spriteAnim.m_sequence = m_endSequence;
												m_spriteAnim.Play();
												yield return new WaitForSeconds(m_spriteAnim.Duration);
								}
								SkippableLockout.Subtract();

				// CheckComplete can start the puzzle's completion, and it runs only after the
				// lockout is released.
				if (m_to) {
					m_to.CheckComplete();
				}
				if (m_from) {
					m_from.CheckComplete();
				}
				if (amountToTransfer > 0) {
					for(int i = 0; i < m_flowEmitters.Length; i++){
						m_flowEmitters[i].emit = false;
						yield return new WaitForSeconds(0.2f);
					}
				}
		}
}
