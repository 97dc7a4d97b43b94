/*
 * On Awake, copies a localized, escape-interpreted string from the TaggedText asset into the
 * sibling SpriteText, warning if either is absent.
 */
using UnityEngine;

[AddComponentMenu("Text/SpriteText Feeder")]
public class SpriteTextFeeder : MonoBehaviour {
	[SerializeField]
	protected TaggedText m_text;

	protected void Awake() {
		var spriteText = GetComponent<SpriteText>();
		if (spriteText && m_text) {
			spriteText.Text = Stringx.InterpretEscapeStrings(LocalText.Get(m_text.text));
		} else {
			Debug.LogWarning("Can't set text, missing SpriteText component or text object", gameObject);
		}
	}
}
