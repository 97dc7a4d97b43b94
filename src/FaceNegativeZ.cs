using UnityEngine;

public class FaceNegativeZ : MonoBehaviour {


	void Update () {
		// Each frame, points the object toward world point (0,0,-1).
		transform.LookAt( -Vector3.forward, Vector3.up );
	}
}
