using UnityEngine;

// The frames of a sprite animation, in order.
public class SpriteSequence : ScriptableObject {
	public SpriteUV[] sprites;
}
