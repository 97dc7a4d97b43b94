// How long sprites crossfade when an appearance changes.
public static class Appearance {
	static float s_crossfadeTime = 0.3f;

	public static float CrossfadeTime {
		get {
			return s_crossfadeTime;
		} set {
			s_crossfadeTime = value;
		}
	}
}
