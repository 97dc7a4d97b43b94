// The layers input cares about: 0 ("Default") takes input, 2 ("Ignore Raycast") does not.

using UnityEngine;

public static class Layer
{
	public static int GetDefault(GameObject obj)
	{
		return LayerMask.NameToLayer("Default");
	}

	public static int GetIgnore(GameObject obj)
	{
		return LayerMask.NameToLayer("Ignore Raycast");
	}

	public static void SetLayerRecursive(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursive(child.gameObject, layer);
	}

	public static bool IsInputLayer(GameObject obj)
	{
		return IsInputLayer(obj.layer);
	}

	public static bool IsInputLayer(int layer)
	{
		return layer != GetIgnore(null);
	}

	/// <summary>
	/// On an input layer and active in the scene.
	/// </summary>
	public static bool IsActiveLayer(GameObject obj)
	{
		return IsInputLayer(obj) && obj.active;
	}
}
