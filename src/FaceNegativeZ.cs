using UnityEngine;

public class FaceNegativeZ : MonoBehaviour {


	void Update () {
		// Each frame, turns the object to face along -Z.
		transform.LookAt( transform.position - Vector3.forward, Vector3.up );
	}
}
