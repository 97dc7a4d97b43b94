// Stand-in for the Unity engine (not rebuilt here): objects, game objects, components, behaviours,
// coroutines and the attributes the game's scripts carry. Transform is in CoreTransform.cs, the frame
// loop and host calls (Engine) in CoreEngine.cs, Time, Debug, Application and the like in CoreServices.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_engineName = "";
		// Set once the object is destroyed: from then on it equals null, as in Unity.
		internal bool m_engineDestroyed;

		// A component has the name of its game object.
		public string name {
			get {
				Component component = this as Component;
				if ((object)component != null) {
					return component.gameObject.name;
				}
				return m_engineName;
			}
			set {
				Component component = this as Component;
				if ((object)component != null) {
					component.gameObject.name = value;
					return;
				}
				m_engineName = value;
			}
		}

		public static bool operator ==(Object a, Object b) {
			bool aGone = (object)a == null || a.m_engineDestroyed;
			bool bGone = (object)b == null || b.m_engineDestroyed;
			if (aGone || bGone) {
				return aGone && bGone;
			}
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return (object)o != null && !o.m_engineDestroyed;
		}

		public override bool Equals(object other) {
			return base.Equals(other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		// At the end of the frame.
		public static void Destroy(Object obj) {
			Engine.EngineDestroyLater(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			Engine.EngineDestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.EngineDestroyNow(obj);
		}

		public static Object Instantiate(Object original) {
			return Engine.EngineInstantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.EngineInstantiate(original, true, position, rotation);
		}

		// Keeps the hierarchy that the object belongs to across Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if ((object)go == null) {
				go = ((Component)target).gameObject;
			}
			go.transform.root.gameObject.m_engineKeep = true;
		}
	}

	public class ScriptableObject : Object
	{
		// OnEnable comes at once during a frame; an asset made outside one (by the host, before the
		// host names it) is enabled at the start of the next Step, before any Awake, as Unity loads a
		// scene's assets before its objects wake.
		public static ScriptableObject CreateInstance(System.Type type) {
			ScriptableObject instance = (ScriptableObject)System.Activator.CreateInstance(type, true);
			Engine.EngineEnableAsset(instance);
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T)CreateInstance(typeof(T));
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		// The object's own flag; EngineActive also asks the parents.
		internal bool m_active = true;
		// Set by DontDestroyOnLoad on a root.
		internal bool m_engineKeep;
		private int m_layer;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.EngineObjects.Add(this);
		}

		public GameObject(string name, params System.Type[] components) : this(name) {
			for (int i = 0; i < components.Length; i++) {
				AddComponent(components[i]);
			}
		}

		public Transform transform {
			get { return m_transform; }
		}

		public int layer {
			get { return m_layer; }
			set { m_layer = value; }
		}

		public bool active {
			get { return m_active; }
			set {
				m_active = value;
				Engine.EngineRefreshTree(this);
			}
		}

		// Own flag and every parent's flag.
		internal bool EngineActive {
			get {
				if (m_engineDestroyed) {
					return false;
				}
				for (Transform t = m_transform; (object)t != null; t = t.m_parent) {
					if (!t.m_gameObject.m_active) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActiveRecursively(bool state) {
			EngineSetActiveTree(state);
			Engine.EngineRefreshTree(this);
		}

		private void EngineSetActiveTree(bool state) {
			m_active = state;
			List<Transform> children = m_transform.m_children;
			for (int i = 0; i < children.Count; i++) {
				children[i].m_gameObject.EngineSetActiveTree(state);
			}
		}

		public T AddComponent<T>() {
			return (T)(object)AddComponent(typeof(T));
		}

		// The types named by [RequireComponent] come first, as in Unity. While a frame runs, the new
		// component of an active object wakes at once (Awake, OnEnable), as in Unity; otherwise the
		// next Engine.Step wakes it.
		public Component AddComponent(System.Type componentType) {
			object[] required = componentType.GetCustomAttributes(typeof(RequireComponent), true);
			for (int i = 0; i < required.Length; i++) {
				System.Type requiredType = ((RequireComponent)required[i]).m_Type0;
				if (EngineGetComponent(requiredType) == null) {
					AddComponent(requiredType);
				}
			}
			Component component = (Component)System.Activator.CreateInstance(componentType, true);
			component.m_gameObject = this;
			m_components.Add(component);
			Engine.EngineRefreshObject(this);
			return component;
		}

		internal Component EngineGetComponent(System.Type type) {
			for (int i = 0; i < m_components.Count; i++) {
				if (type.IsInstanceOfType(m_components[i])) {
					return m_components[i];
				}
			}
			return null;
		}

		public T GetComponent<T>() {
			for (int i = 0; i < m_components.Count; i++) {
				if (m_components[i] is T) {
					return (T)(object)m_components[i];
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			for (int i = 0; i < m_components.Count; i++) {
				if (m_components[i] is T) {
					found.Add((T)(object)m_components[i]);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>();
			return (found.Length > 0) ? found[0] : default(T);
		}

		// Active objects only (an inactive one hides its children too), this object first.
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			EngineCollect<T>(found);
			return found.ToArray();
		}

		private void EngineCollect<T>(List<T> found) {
			if (!m_active) {
				return;
			}
			for (int i = 0; i < m_components.Count; i++) {
				if (m_components[i] is T) {
					found.Add((T)(object)m_components[i]);
				}
			}
			List<Transform> children = m_transform.m_children;
			for (int i = 0; i < children.Count; i++) {
				children[i].m_gameObject.EngineCollect<T>(found);
			}
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null);
		}

		// Calls the method of that name on every script of the object, public or not: with the value
		// when it takes one parameter, without it when it takes none.
		public void SendMessage(string methodName, object value) {
			Component[] components = m_components.ToArray();
			for (int i = 0; i < components.Length; i++) {
				if (components[i] is MonoBehaviour && !components[i].m_engineDestroyed) {
					Engine.EngineCall(components[i], methodName, value, typeof(MonoBehaviour));
				}
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject {
			get { return m_gameObject; }
		}

		public Transform transform {
			get { return m_gameObject.m_transform; }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}

		public T GetComponent<T>() {
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName) {
			m_gameObject.SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value) {
			m_gameObject.SendMessage(methodName, value);
		}

		// Engine.Step calls this after LateUpdate on every component of an active object.
		internal virtual void EngineAdvance(float deltaTime) {
		}

		// Instantiate calls this on a copy after copying every field from the original.
		internal virtual void EngineCopyFrom(Component original) {
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		// Toggling an awake script on an active object calls its OnEnable or OnDisable.
		public bool enabled {
			get { return m_enabled; }
			set {
				m_enabled = value;
				Engine.EngineRefreshEnabled(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle bookkeeping for Engine: Awake called, Start called, OnEnable called without a
		// matching OnDisable.
		internal bool m_engineAwake;
		internal bool m_engineStarted;
		internal bool m_engineLive;
		private bool m_useGUILayout = true;

		public bool useGUILayout {
			get { return m_useGUILayout; }
			set { m_useGUILayout = value; }
		}

		// Runs the routine up to its first yield now; Engine.Step resumes it. Refused on an
		// inactive object.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!m_gameObject.EngineActive) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Engine.EngineStartCoroutine(coroutine);
			return coroutine;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		// What the routine yielded last, the frame it did, and for WaitForSeconds the time to resume.
		internal object m_wait;
		internal int m_waitFrame;
		internal double m_resumeTime;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			m_owner = owner;
			m_routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) {
			m_seconds = seconds;
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) {
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		public System.Type m_Type0;

		public RequireComponent(System.Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Method)]
	public sealed class ContextMenu : System.Attribute
	{
		public ContextMenu(string name) {
		}
	}
}
