// Stand-in for the Unity engine (not rebuilt here): Transform, the position, rotation and scale of a game
// object relative to its parent; world values follow the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition = Vector3.zero;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = Vector3.one;

		// Every GameObject makes its own.
		internal Transform() {
		}

		public Vector3 localPosition {
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale {
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position {
			get { return ((object)m_parent != null) ? m_parent.TransformPoint(m_localPosition) : m_localPosition; }
			set { m_localPosition = ((object)m_parent != null) ? m_parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return ((object)m_parent != null) ? m_parent.rotation * m_localRotation : m_localRotation; }
			set { m_localRotation = ((object)m_parent != null) ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		// Setting it keeps the world position, rotation and scale, as Unity does.
		public Transform parent {
			get { return m_parent; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = EngineWorldScale();
				if ((object)m_parent != null) {
					m_parent.m_children.Remove(this);
				}
				m_parent = value;
				if ((object)value != null) {
					value.m_children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = ((object)value != null) ? value.EngineWorldScale() : Vector3.one;
				m_localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
				Engine.EngineRefreshTree(m_gameObject);
			}
		}

		public Transform root {
			get {
				Transform t = this;
				while ((object)t.m_parent != null) {
					t = t.m_parent;
				}
				return t;
			}
		}

		// foreach (Transform child in transform)
		public IEnumerator GetEnumerator() {
			return m_children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return ((object)m_parent != null) ? m_parent.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 p = ((object)m_parent != null) ? m_parent.InverseTransformPoint(position) : position;
			Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(v.x / m_localScale.x, v.y / m_localScale.y, v.z / m_localScale.z);
		}

		// Points the forward (z) axis at the world position.
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}

		// The children keep their world position and become roots.
		public void DetachChildren() {
			Transform[] children = m_children.ToArray();
			for (int i = 0; i < children.Length; i++) {
				children[i].parent = null;
			}
		}

		// The scale product along the parent chain (rotations ignored, as Unity's lossyScale mostly is).
		private Vector3 EngineWorldScale() {
			Vector3 scale = m_localScale;
			for (Transform t = m_parent; (object)t != null; t = t.m_parent) {
				scale = Vector3.Scale(scale, t.m_localScale);
			}
			return scale;
		}

		// Instantiate copies the local values.
		internal void EngineCopyLocal(Transform original) {
			m_localPosition = original.m_localPosition;
			m_localRotation = original.m_localRotation;
			m_localScale = original.m_localScale;
		}
	}
}
