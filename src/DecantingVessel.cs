/*
 * A container with an integer Quantity and a float displayed level that eases toward Quantity at
 * m_changeRate units per second. Setting Quantity plays a filling or emptying sound and starts
 * AnimateQuantity if none is running. That coroutine moves the displayed level each frame, drives
 * the particles, and clears m_coroutine when it catches up. The displayed level scrubs m_animation
 * in proportion to how full the vessel is. CheckComplete notifies the owning DecantingPuzzle when
 * Quantity equals the goal.
 */
using UnityEngine;
using System.Collections;

public class DecantingVessel : MonoBehaviour
{
				[SerializeField]
				protected int m_startQuantity;
				[SerializeField]
				protected int m_maxQuantity;
				[SerializeField]
				protected int m_goalQuantity;
				[SerializeField]
				protected float m_changeRate;
				[SerializeField]
				protected Animation m_animation;
				[SerializeField]
				private ParticleSystem m_fillingParticles;
				[SerializeField]
				private ParticleSystem m_emptyingParticles;
				[SerializeField]
				private AudioClip[] m_fillingSfx;
				[SerializeField]
				private AudioClip[] m_emptyingSfx;

				protected int m_quantity;
				protected Coroutine m_coroutine;
				protected float m_displayedQuantity;

				public DecantingPuzzle Owner { get; set; }

				public int Quantity
				{
								get
								{
												return m_quantity;
								}
								set
								{
												if (value > m_quantity) {
														// Both directions are compared with the old value,
														// so setting the same value plays nothing.
														AudioManager.PlaySFX(m_fillingSfx);
												}
												if (value < m_quantity) {
														AudioManager.PlaySFX(m_emptyingSfx);
												}
												m_quantity = value;
												// Only one animation coroutine runs at a time, and
												// it always reads the latest Quantity, so new
												// changes during a run are picked up. None starts
												// when the level already shows the quantity, since
												// it would end before StartCoroutine returned.
												if (m_coroutine == null && m_quantity != m_displayedQuantity) {
																m_coroutine = StartCoroutine(AnimateQuantity());
												}
								}
				}

				public float ChangeRate
				{
								get
								{
												return m_changeRate;
								}
				}

				public int Capacity
				{
								get
								{
												return m_maxQuantity;
								}
				}

				public void CheckComplete()
				{
								// Requires Owner to be set, which DecantingPuzzle.Start does.
								if (Quantity == m_goalQuantity) {
												Owner.NotifyComplete();
								}
				}

				protected float DisplayedQuantity
				{
								get
								{
												return m_displayedQuantity;
								}
								set
								{
												m_displayedQuantity = value;
												m_animation.Play();
												// Clip time is the fill fraction times the clip
												// length; for example, 4 of 10 with a 2 s clip poses
												// it at 0.8 s. Play, set time, Sample and Stop apply
												// that pose without leaving the clip playing.
												m_animation[m_animation.clip.name].time = Mathf.Lerp(0f, m_animation.clip.length, m_displayedQuantity / m_maxQuantity);
												m_animation.Sample();
												m_animation.Stop();
								}
				}

				protected void Start()
				{
								// Quantity is assigned first, so a nonzero start plays the filling
								// sound and starts AnimateQuantity. The displayed level is then
								// set to the start value, and the coroutine ends on its next
								// frame.
								DisplayedQuantity = Quantity = m_startQuantity;
				}

				protected IEnumerator AnimateQuantity()
				{
								while (Quantity != DisplayedQuantity) {
												// Within 0.1 of the target, the level snaps to it.
												if (Mathf.Abs(Quantity - DisplayedQuantity) < 0.1f) {
																DisplayedQuantity = Quantity;
												}
												float diff = Quantity - DisplayedQuantity;
												float absDiff = Mathf.Abs(diff);
												// A step never passes the target; for example, a
												// difference of 0.3 at rate 5 with a 0.1 s frame
												// would give 0.5, which is clamped to 0.3.
												float move = Mathf.Clamp(Mathf.Sign(diff) * m_changeRate * Time.deltaTime, -absDiff, absDiff);
												DisplayedQuantity += move;
												if (m_emptyingParticles) {
																m_emptyingParticles.enableEmission = diff < 0;
												}
												if (m_fillingParticles) {
																m_fillingParticles.enableEmission = diff > 0;
												}
												yield return 1;
								}
								if (m_emptyingParticles) {
												m_emptyingParticles.enableEmission = false;
								}
								if (m_fillingParticles) {
												m_fillingParticles.enableEmission = false;
								}
								// Clearing the handle lets the next Quantity change start a new
								// run.
								m_coroutine = null;
								yield break;
				}
}
