/*
 * Component with no members of its own.
 */
using UnityEngine;

[AddComponentMenu("GUI/Power Canceller")]
public class PowerCanceller : MonoBehaviour {
}
