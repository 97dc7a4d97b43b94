/*
 * Rotates the object about its local Z axis at m_spinRate degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

[AddComponentMenu("Effects/Spin on Z")]
public class SpinZ : MonoBehaviour {
	
	public float m_spinRate;
	
	protected void Update() {
		transform.localEulerAngles = transform.localEulerAngles + Vector3.forward * m_spinRate * Time.deltaTime;
	}
}
