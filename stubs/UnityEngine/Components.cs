// Stand-in for the Unity engine (not rebuilt here): cameras, colliders, ray casts and the
// pointer. A camera looks down +z with one world unit a screen pixel, the screen centre on the
// camera's x and y; a ray cast hits the nearest box collider whose box holds the ray's x and y.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The first enabled camera on an active object.
		public static Camera main {
			get {
				List<GameObject> objects = Engine.EngineObjects;
				for (int i = 0; i < objects.Count; i++) {
					if (!objects[i].EngineActive) {
						continue;
					}
					Camera camera = objects[i].GetComponent<Camera>();
					if (camera != null && camera.enabled) {
						return camera;
					}
				}
				return null;
			}
		}

		// Starts at the camera's z and points +z.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = transform.position;
			origin.x += position.x - Screen.width / 2f;
			origin.y += position.y - Screen.height / 2f;
			return new Ray(origin, new Vector3(0f, 0f, 1f));
		}
	}

	public class Collider : Component
	{
		private bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_size = new Vector3(1f, 1f, 1f);
		private Vector3 m_center = Vector3.zero;

		public Vector3 size {
			get { return m_size; }
			set { m_size = value; }
		}

		public Vector3 center {
			get { return m_center; }
			set { m_center = value; }
		}
	}

	public struct RaycastHit
	{
		private Collider m_collider;
		private Vector3 m_point;

		internal RaycastHit(Collider collider, Vector3 point) {
			m_collider = collider;
			m_point = point;
		}

		public Collider collider {
			get { return m_collider; }
		}

		public Vector3 point {
			get { return m_point; }
		}

		public Transform transform {
			get { return (m_collider != null) ? m_collider.transform : null; }
		}
	}

	public static class Physics
	{
		// Hits the enabled BoxCollider, on an active object off layer 2 ("Ignore Raycast"), whose
		// world box holds the ray's x and y; of several, the one whose centre has the smallest z.
		// Rotation is not taken into account.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			bool found = false;
			float bestZ = 0f;
			List<GameObject> objects = Engine.EngineObjects;
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (!go.EngineActive || go.layer == 2) {
					continue;
				}
				BoxCollider[] boxes = go.GetComponents<BoxCollider>();
				for (int j = 0; j < boxes.Length; j++) {
					BoxCollider box = boxes[j];
					if (!box.enabled) {
						continue;
					}
					Vector3 scale = WorldScale(go.transform);
					Vector3 centre = go.transform.position + Vector3.Scale(box.center, scale);
					Vector3 size = Vector3.Scale(box.size, scale);
					if (Mathf.Abs(ray.origin.x - centre.x) > Mathf.Abs(size.x) / 2f
						|| Mathf.Abs(ray.origin.y - centre.y) > Mathf.Abs(size.y) / 2f) {
						continue;
					}
					if (!found || centre.z < bestZ) {
						found = true;
						bestZ = centre.z;
						hitInfo = new RaycastHit(box, new Vector3(ray.origin.x, ray.origin.y, centre.z - Mathf.Abs(size.z) / 2f));
					}
				}
			}
			return found;
		}

		// The local scales multiplied up the parent chain.
		private static Vector3 WorldScale(Transform transform) {
			Vector3 scale = new Vector3(1f, 1f, 1f);
			for (Transform t = transform; t != null; t = t.parent) {
				scale = Vector3.Scale(scale, t.localScale);
			}
			return scale;
		}
	}

	public static class Input
	{
		// What Engine.Pointer has reported since the last frame began.
		private static Vector3 s_pointerPosition;
		private static bool s_pointerDown;
		private static bool s_pointerPressed;
		private static bool s_pointerReleased;

		// What this frame shows.
		private static Vector3 s_mousePosition;
		private static bool s_button;
		private static bool s_buttonDown;
		private static bool s_buttonUp;

		public static Vector3 mousePosition {
			get { return s_mousePosition; }
		}

		// The stand-in has no touch screen.
		public static int touchCount {
			get { return 0; }
		}

		// Only button 0, the pointer, is ever pressed.
		public static bool GetMouseButton(int button) {
			return button == 0 && s_button;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && s_buttonDown;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && s_buttonUp;
		}

		internal static void EnginePointer(float x, float y, bool down) {
			s_pointerPosition = new Vector3(x, y, 0f);
			if (down && !s_pointerDown) {
				s_pointerPressed = true;
			}
			if (!down && s_pointerDown) {
				s_pointerReleased = true;
			}
			s_pointerDown = down;
		}

		// The start of a frame: shows the pointer's position and the presses and releases
		// reported since the last frame, and lets the pending downloads move on.
		internal static void EngineBeginFrame() {
			s_mousePosition = s_pointerPosition;
			s_button = s_pointerDown;
			s_buttonDown = s_pointerPressed;
			s_buttonUp = s_pointerReleased;
			s_pointerPressed = false;
			s_pointerReleased = false;
			WWW.EngineAdvanceAll();
		}

		internal static void EngineReset() {
			s_pointerPosition = Vector3.zero;
			s_pointerDown = false;
			s_pointerPressed = false;
			s_pointerReleased = false;
			s_mousePosition = Vector3.zero;
			s_button = false;
			s_buttonDown = false;
			s_buttonUp = false;
		}
	}
}
