using UnityEngine;

/// <summary>
/// A message for PopupMessageDisplay: the LocalText key of its text.
/// </summary>
public class PopupMessage : ScriptableObject {
	public string key;
}
