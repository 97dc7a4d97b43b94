/*
 * Closes the book when input is released on this object.
 */
using UnityEngine;

[AddComponentMenu("GUI/Close Book Button")]
public class CloseBookButton : MonoBehaviour {
	// Called by Unity 
	protected void OnInputUp()
    {
		Book.Open = false;
	}
}
