/*
 * Wobbles a mesh's vertices around their starting positions while the renderer is enabled. Each
 * vertex offset follows a closed loop of up to m_distance per axis, phase-shifted by the vertex's
 * original x and y so neighbours move out of step.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Effects/Mesh Distorter")]
public class MeshDistortor : MonoBehaviour {

	private float m_time;

	[SerializeField]
	private float m_distance = 10.0f;
	
	[SerializeField]
	private float m_speed = 0.2f;
	
	private void OnEnable()
	{
		StartCoroutine (Distort());
	}
	
	private IEnumerator Distort()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		// mesh.vertices returns a new array on each read, so this copy keeps the rest positions
		// apart from the working array.
		Vector3[] originalVertices = mesh.vertices;
		
		while (true) {
			if (renderer.enabled) {
				m_time += Time.deltaTime*m_speed;
				for (int i = 0; i < mesh.vertices.Length; i++) {
					Vector3 original = originalVertices[i];
					Vector3 offset = new Vector3 (Mathf.Cos (m_time - original.x), 
					                              Mathf.Sin (m_time + original.y), 0);
					vertices [i] = original + offset * m_distance;
				}
				mesh.vertices = vertices;
			}
			yield return 1;
		}
	}
}
