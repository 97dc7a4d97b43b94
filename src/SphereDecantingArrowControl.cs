/*
 * A radio-style selector. Clicking an arrow plays a sound and switches on only itself among
 * m_allArrows. On shows or hides both arrow renderers and moves the linked DecantingControl to
 * layer 0 or 2, Unity's Default and Ignore Raycast layers.
 */
using UnityEngine;

public class SphereDecantingArrowControl : MonoBehaviour
{
				[SerializeField]
				private Renderer m_worldArrow;
				[SerializeField]
				private DecantingControl m_control;
				[SerializeField]
				private SphereDecantingArrowControl[] m_allArrows;
				[SerializeField]
				private AudioClip m_pressSfx;

				private bool m_on;

				public bool On
				{
								get
								{
												return m_on;
								}
								set
								{
												m_on = value;
												m_worldArrow.enabled = value;
												renderer.enabled = value;
												m_control.gameObject.layer = value ? 0 : 2;
								}
				}

				private void OnInputDown()
				{
								AudioManager.PlaySFX(m_pressSfx);
								for (int i = 0; i < m_allArrows.Length; i++) {
												// This arrow switches on only if it is listed in
												// m_allArrows.
												m_allArrows[i].On = m_allArrows[i] == this;
								}
				}
}
