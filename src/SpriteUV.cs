using UnityEngine;

// One picture on an atlas: the atlas, its UV rect there and its size in pixels.
public class SpriteUV : ScriptableObject {
	public Atlas atlas;
	public Rect uvRect;
	public Vector2 size;
}
