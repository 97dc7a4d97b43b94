using UnityEngine;

// A text asset holding the key that LocalText looks up.
public class TaggedText : ScriptableObject {
	public string text;
}
