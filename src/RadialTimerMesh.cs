/*
 * Builds a 10-vertex coloured rectangle that shows a clockwise sweep from 12 o'clock: the swept
 * part takes m_progressColor and the rest takes m_waitColor. RebuildMesh picks the octant and
 * places the sweep point on the rectangle's edge. It then fans vertices 0, 2 and 4 plus passed
 * corners for the swept part, and 1, 5 and 3 plus the remaining corners for the rest. The centre,
 * top and sweep point are duplicated once per colour, so the boundary stays sharp.
 */
using System;
using UnityEngine;

[AddComponentMenu("Effects/Radial Timer Color")]
public class RadialTimerMesh : MonoBehaviour {
	
	public Vector2 m_size;
	public Color m_progressColor;
	public Color m_waitColor;
	
	protected float m_progress;
	
	public float Progress {
		get { return m_progress; }
		set {
			// The value is clamped first, so 1.2 becomes 1. A value equal to the current one,
			// including 0 on a fresh component, leaves the mesh unbuilt.
			value = Mathf.Clamp01(value);
			
			// A new progress rebuilds the mesh.
			if( m_progress != value ) {
				m_progress = value;
				RebuildMesh();
			}
		}
	}
	
	public void RebuildMesh() {
		Mesh mesh = new Mesh();
		
		mesh.name = "Radial Timer";
		
		Vector3[] vertices = new Vector3[10];
		Color[] colors = new Color[10];
		
		Vector2 halfExtents = m_size / 2;
		
		int cornersRemoved;
		int[] triangles;
		
		float tau = Mathf.PI * 2;
		
		float angle = tau * m_progress;
		float gradientX, gradientY;
		
		// Each eighth-turn octant puts the sweep point on a different square edge; at progress
		// 0.25, angle is pi/2 and the point is (1,0) scaled to the right edge.
		if( m_progress < 0.125f ) {
			gradientX = Mathf.Tan(angle);
			gradientY = 1;
			
			cornersRemoved = 0;
			triangles = new int[] {
				0, 2, 4,
				1, 5, 6,
				1, 6, 7,
				1, 7, 8,
				1, 8, 9,
				1, 9, 3
			};
		} else if( m_progress < 0.375f ) {
			gradientX = 1;
			// At progress 0.3 the angle is 0.6π and tan(−0.1π) ≈ −0.32, which puts the point on
			// the right edge just below the middle.
			gradientY = Mathf.Tan(Mathf.PI / 2 - angle);
			
			cornersRemoved = 1;
			triangles = new int[] {
				0, 2,  6,
				0, 6,  4,
				1, 5,  7,
				1, 7,  8,
				1, 8,  9,
				1, 9,  3
			};
		} else if( m_progress < 0.625f ) {
			gradientX = Mathf.Tan(Mathf.PI - angle);
			gradientY = -1;
			
			cornersRemoved = 2;
			triangles = new int[] {
				0, 2,  6,
				0, 6,  7,
				0, 7,  4,
				1, 5,  8,
				1, 8,  9,
				1, 9,  3
			};
		} else if( m_progress < 0.875f ) {
			gradientX = -1;
			gradientY = Mathf.Tan(angle - Mathf.PI * 1.5f);
			
			cornersRemoved = 3;
			triangles = new int[] {
				0, 2,  6,
				0, 6,  7,
				0, 7,  8,
				0, 8,  4,
				1, 5,  9,
				1, 9,  3
			};
		} else {
			// tan repeats every π, so the first octant's formula works again. At progress 0.9,
			// tan(1.8π) ≈ −0.73, which puts the point on the top edge left of centre.
			gradientX = Mathf.Tan(angle);
			gradientY = 1;
			
			cornersRemoved = 4;
			triangles = new int[] {
				0, 2,  6,
				0, 6,  7,
				0, 7,  8,
				0, 8,  9,
				0, 9,  4,
				1, 5,  3
			};
		}
		
		vertices[2] = new Vector3(0, halfExtents.y);
		vertices[3] = new Vector3(0, halfExtents.y);
		// Vertices 4 and 5 share a position but carry different colours, which gives the hard edge
		// between the two regions.
		vertices[4] = vertices[5] = new Vector3(gradientX * halfExtents.x, gradientY * halfExtents.y, 0);
		vertices[6] = new Vector3(halfExtents.x, halfExtents.y, 0);
		vertices[7] = new Vector3(halfExtents.x, -halfExtents.y, 0);
		vertices[8] = new Vector3(-halfExtents.x, -halfExtents.y, 0);
		vertices[9] = new Vector3(-halfExtents.x, halfExtents.y, 0);
		
		colors[0] = m_progressColor;
		colors[1] = m_waitColor;
		colors[2] = m_progressColor;
		colors[3] = m_waitColor;
		colors[4] = m_progressColor;
		colors[5] = m_waitColor;
		
		// i = 1..4 maps to corners 6..9 (top right, bottom right, bottom left, top left). Corners
		// already passed take the progress colour.
		for(int i = 1; i <= 4; ++i) {
			if(cornersRemoved < i) {
				colors[5 + i] = m_waitColor;
			} else {
				colors[5 + i] = m_progressColor;
			}
		}
		
		Vector2[] uv = new Vector2[10];
		uv[0] = uv[1] = new Vector2(.5f, .5f);
		uv[2] = uv[3] = new Vector2(0.5f, 1);
		// Maps edge coordinates in [-1, 1] to UVs in [0, 1].
		uv[4] = uv[5] = new Vector2( (gradientX + 1) * 0.5f, (gradientY + 1) * 0.5f);
		uv[6] = new Vector2(1, 1);
		uv[7] = new Vector2(1, 0);
		uv[8] = new Vector2(0, 0);
		uv[9] = new Vector2(0, 1);
		
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
		
		MeshFilter filter = GetComponent<MeshFilter>();
		if( filter != null ) {
			// The previous generated mesh is destroyed before the new one is assigned. Without a
			// MeshFilter the new mesh is never used.
			Destroy(filter.sharedMesh);
			filter.sharedMesh = mesh;
		}
	}
}
