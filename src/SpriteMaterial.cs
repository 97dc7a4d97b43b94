// The shaders a Sprite can draw with; Atlas keeps one material per value.
public enum SpriteMaterial {
	Transparent,
	Additive
}
