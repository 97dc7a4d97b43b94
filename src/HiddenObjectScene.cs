// Marks the loaded scene as a hidden-object scene (an item parade there waits to be started).
using UnityEngine;

[AddComponentMenu("Scene/Hidden Object Scene")]
public class HiddenObjectScene : MonoBehaviour
{
	protected static HiddenObjectScene s_instance;

	public static bool InHiddenObjectScene()
	{
		return s_instance != null;
	}

	protected void Awake()
	{
		s_instance = this;
	}
}
