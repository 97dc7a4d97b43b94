/*
 * Toggles the arm shown or hidden when input is released here.
 */
using UnityEngine;

[AddComponentMenu("GUI/Hand Button")]
public class HandButton : MonoBehaviour 
{
	public void OnInputUp()
	{
        Hand.Shown = !Hand.Shown;
	}
}
