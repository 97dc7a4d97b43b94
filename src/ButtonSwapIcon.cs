/*
 * Marker component for the icons that swap buttons move and the puzzle compares.
 */
using UnityEngine;

public class ButtonSwapIcon : MonoBehaviour {
}
