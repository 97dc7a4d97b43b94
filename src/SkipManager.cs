using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages skippable objects. When the back button is pressed in-game, HandleSkip() will be called, giving
/// hints to the objects that they can begin shutting down if they choose to. Each object registers itself
/// as skippable by calling AddSkippable(this). It will receive a call to its Skip method at any point
/// during HandleSkip() processing, so Skip() must gracefully hook into a shutdown process or simply begin
/// a new process. If it needs to stop Skip() from being called, it should call RemoveSkippable(this).
/// </summary>
public static class SkipManager {
	/// <summary>
	/// A HashSet ignores a second add of the same object, so the show and hide counts stay
	/// balanced.
	/// </summary>
	private static HashSet<ISkippable> m_skippable = new HashSet<ISkippable>();
	
	public static int SkippableCount {
		get {return m_skippable.Count;}
	}
	
    /// <summary>
    /// Notify SkipManager that an object is available to be skipped.
    /// </summary>
    /// <param name="obj">An object implementing ISkippable. It may call RemoveSkippable upon receiving Skip().</param>
	public static void AddSkippable(ISkippable obj) {
		m_skippable.Add(obj);
		
		// The button is shown only on the change from zero to one entry and hidden on the change
		// back to zero.
		if (m_skippable.Count == 1) {
			SkipButton.Show();
		}
	}

    /// <summary>
    /// Notify SkipManager that an object is not to be skipped and shouldn't receive Skip().
    /// </summary>
    /// <param name="obj">An object implementing ISkippable.</param>
	public static void RemoveSkippable(ISkippable obj) {
		m_skippable.Remove(obj);
		
		if (m_skippable.Count == 0) {
			SkipButton.Hide();
		}
	}

    /// <summary>
    /// Attempt to skip everything in the SkipManager that can be skipped.
    /// </summary>
	public static void TriggerSkip() {
		// Iterates over a copy because Skip may call RemoveSkippable, which changes the set during
		// the loop.
		var set = new HashSet<ISkippable>(m_skippable);
		
		foreach (var skipTarget in set) {
			// A destroyed MonoBehaviour compares as null through Unity's overloaded operator.
			// Non-MonoBehaviour entries also fail this cast and are never skipped.
			if (skipTarget as MonoBehaviour) {
				skipTarget.Skip();
			} else {
				Debug.LogWarning(skipTarget + " was destroyed without removing itself from SkipManager");
			}
		}
	}
}
