using UnityEngine;

// Interpolation and easing helpers beside Mathf.
public static class Mathfx {
	/// <summary>
	/// The point at t on the quadratic Bezier curve from p1 to p3 with control point p2.
	/// </summary>
	public static Vector2 Bezier(Vector2 p1, Vector2 p2, Vector2 p3, float t) {
		float u = 1f - t;
		return p1 * (u * u) + p2 * (2f * u * t) + p3 * (t * t);
	}

	/// <summary>
	/// Eases from start to end, overshooting the end and settling back onto it.
	/// </summary>
	public static float Berp(float start, float end, float value) {
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}

	/// <summary>
	/// Cosine ease from start to end, with value clamped to 0..1.
	/// </summary>
	public static float Cerp01(float start, float end, float value) {
		return Mathf.Lerp(start, end, 0.5f - 0.5f * Mathf.Cos(Mathf.Clamp01(value) * Mathf.PI));
	}

	/// <summary>
	/// value modulo length, never negative: Repeat(-1, 4) is 3.
	/// </summary>
	public static int Repeat(int value, int length) {
		return ((value % length) + length) % length;
	}

	public static float ClamplessLerp(float start, float end, float value) {
		return start + (end - start) * value;
	}

	public static float ClamplessInverseLerp(float start, float end, float value) {
		return (value - start) / (end - start);
	}
}
