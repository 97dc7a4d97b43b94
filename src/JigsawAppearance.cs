/*
 * Shows or hides this sprite according to one space-separated field of a shared state string.
 * Awake remembers the sprite's original UV, and Start subscribes to changes and applies the
 * current value at once.
 */
using UnityEngine;

public class JigsawAppearance : MonoBehaviour, IStateListener
{
				[SerializeField]
				private StateString m_stateString;
				[SerializeField]
				private int m_index;

				private Sprite m_sprite;
				private SpriteUV m_spriteUV;

				private void Awake()
				{
								m_sprite = GetComponent<Sprite>();
								m_spriteUV = m_sprite.GetSpriteUV();
				}

				private void Start()
				{
								StateManager.Subscribe(m_stateString, this);
								OnStateChange();
				}

				protected void OnDestroy()
				{
								StateManager.Unsubscribe(m_stateString, this);
				}

				public void OnStateChange()
				{
								string[] indices = m_stateString.Value.Split(' ');
								if (m_index < indices.Length) {
												string value = indices[m_index];
												// The tokens x and p hide the sprite, and so does an
												// empty token, which doubled spaces produce; any
												// other token restores the original UV. For example,
												// "a x b" at index 1 hides it.
												if (value == "x" || value == "p" || value == string.Empty) {
																m_sprite.SetSpriteUV(null);
												}
												else  {
																m_sprite.SetSpriteUV(m_spriteUV);
												}
								} else {
												// An index past the last field also hides the
												// sprite.
												m_sprite.SetSpriteUV(null);
								}
				}
}
