using UnityEngine;

// Random helpers.
public static class Randomx {
	/// <summary>
	/// A random element of the array, or the default value for an empty one.
	/// </summary>
	public static T Element<T>(T[] array) {
		if (array.Length == 0) {
			return default(T);
		}
		return array[Random.Range(0, array.Length)];
	}
}
