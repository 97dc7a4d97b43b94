// Stand-in for the Unity engine (not rebuilt here): Engine, the host's handle on the engine (not Unity API).
// A test or the example builds a scene, then plays the engine's part with Step (one frame), Pointer, and the
// controls of the last OnGUI pass. It also holds the engine's work behind Object: waking scripts, running
// coroutines, destroying and instantiating objects.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		// Every live GameObject, in creation order, active or not.
		internal static List<GameObject> EngineObjects = new List<GameObject>();

		private class PendingDestroy
		{
			public Object m_target;
			public double m_time;
		}

		private static List<Coroutine> s_coroutines = new List<Coroutine>();
		private static List<ScriptableObject> s_assetsToEnable = new List<ScriptableObject>();
		private static List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		private static Dictionary<System.Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<System.Type, Dictionary<string, MethodInfo>>();
		// True while Step runs game code: then new and newly active scripts wake at once, as in Unity,
		// and exceptions are logged and kept for the end of the frame.
		private static bool s_inStep;
		private static int s_frame;
		private static System.Exception s_firstException;

		// One frame. An exception thrown by game code is logged, the frame completes, and then the
		// first one is thrown again so that a test fails.
		public static void Step(float deltaTime) {
			s_inStep = true;
			s_firstException = null;
			try {
				Input.EngineBeginFrame();
				++s_frame;

				ScriptableObject[] assets = s_assetsToEnable.ToArray();
				s_assetsToEnable.Clear();
				for (int i = 0; i < assets.Length; i++) {
					EngineCall(assets[i], "OnEnable", null, typeof(ScriptableObject));
				}

				// Awake and OnEnable for everything not yet awake, all before any Start.
				GameObject[] objects = EngineObjects.ToArray();
				for (int i = 0; i < objects.Length; i++) {
					if (objects[i].EngineActive) {
						EngineWake(objects[i]);
					}
				}

				objects = EngineObjects.ToArray();
				for (int i = 0; i < objects.Length; i++) {
					Component[] components = objects[i].m_components.ToArray();
					for (int j = 0; j < components.Length; j++) {
						MonoBehaviour script = components[j] as MonoBehaviour;
						if ((object)script == null || script.m_engineStarted || !script.m_engineAwake || !script.m_enabled || script.m_engineDestroyed || !objects[i].EngineActive) {
							continue;
						}
						script.m_engineStarted = true;
						IEnumerator routine = EngineCall(script, "Start", null, typeof(MonoBehaviour)) as IEnumerator;
						if (routine != null) {
							script.StartCoroutine(routine);
						}
					}
				}

				Time.s_deltaTime = deltaTime;
				Time.s_time += deltaTime;
				EngineCallAll("Update");
				EngineResumeCoroutines();
				EngineCallAll("LateUpdate");

				objects = EngineObjects.ToArray();
				for (int i = 0; i < objects.Length; i++) {
					Component[] components = objects[i].m_components.ToArray();
					for (int j = 0; j < components.Length; j++) {
						if (objects[i].EngineActive && !components[j].m_engineDestroyed) {
							components[j].EngineAdvance(deltaTime);
						}
					}
				}

				GUI.EngineBeginPass();
				EngineCallAll("OnGUI");
				GUI.EngineEndPass();

				// Pending destroys, and delayed ones that are due.
				for (int i = 0; i < s_destroys.Count; ) {
					if (s_destroys[i].m_time <= Time.s_time + 1e-6) {
						Object target = s_destroys[i].m_target;
						s_destroys.RemoveAt(i);
						EngineDestroyNow(target);
					} else {
						++i;
					}
				}
			} finally {
				s_inStep = false;
			}
			if (s_firstException != null) {
				System.Exception first = s_firstException;
				s_firstException = null;
				ExceptionDispatchInfo.Capture(first).Throw();
			}
		}

		// Drives Input: a change from up to down or back shows in the next Step.
		public static void Pointer(float x, float y, bool down) {
			Input.EnginePointer(x, y, down);
		}

		// The controls of the last OnGUI pass, in order, as "Kind:text".
		public static IList<string> Controls {
			get { return GUI.EngineControls; }
		}

		// In the next pass the control at that index is clicked.
		public static void Press(int index) {
			GUI.EnginePress(index);
		}

		public static void Slide(int index, float value) {
			GUI.EngineSlide(index, value);
		}

		// The game called Application.Quit since the last Reset.
		public static bool QuitRequested {
			get { return Application.s_quitRequested; }
		}

		// Destroys every object at once (those kept across loads too) and starts time again, for a
		// fresh scene. Exceptions thrown by OnDisable/OnDestroy on the way are only logged.
		public static void Reset() {
			s_inStep = true;
			try {
				GameObject[] objects = EngineObjects.ToArray();
				for (int i = 0; i < objects.Length; i++) {
					if ((object)objects[i].m_transform.m_parent == null) {
						EngineDestroyNow(objects[i]);
					}
				}
			} finally {
				s_inStep = false;
				s_firstException = null;
			}
			// Anything made by those OnDestroy calls goes without callbacks.
			for (int i = 0; i < EngineObjects.Count; i++) {
				for (int j = 0; j < EngineObjects[i].m_components.Count; j++) {
					EngineObjects[i].m_components[j].m_engineDestroyed = true;
				}
				EngineObjects[i].m_engineDestroyed = true;
			}
			EngineObjects.Clear();
			s_coroutines.Clear();
			s_destroys.Clear();
			s_frame = 0;
			Time.s_time = 0;
			Time.s_deltaTime = 0f;
			Input.EngineReset();
			GUI.EngineReset();
			Application.s_loadedLevelName = "";
			Application.s_quitRequested = false;
			Screen.s_fullScreen = false;
			PlayerPrefs.EngineReset();
			Random.seed = 0;
		}

		internal static void EngineEnableAsset(ScriptableObject asset) {
			if (s_inStep) {
				EngineCall(asset, "OnEnable", null, typeof(ScriptableObject));
			} else {
				s_assetsToEnable.Add(asset);
			}
		}

		// Awake then OnEnable, per script, for the scripts of an active object not yet awake.
		private static void EngineWake(GameObject go) {
			Component[] components = go.m_components.ToArray();
			for (int i = 0; i < components.Length; i++) {
				MonoBehaviour script = components[i] as MonoBehaviour;
				if ((object)script == null || script.m_engineAwake || script.m_engineDestroyed) {
					continue;
				}
				if (!go.EngineActive) {
					return;
				}
				script.m_engineAwake = true;
				EngineCall(script, "Awake", null, typeof(MonoBehaviour));
				EngineRefreshEnabled(script);
			}
		}

		// After a change of a script's enabled flag or of its object's activity: OnEnable or OnDisable
		// when the script's live state (awake, enabled, active object) changes.
		internal static void EngineRefreshEnabled(Behaviour behaviour) {
			MonoBehaviour script = behaviour as MonoBehaviour;
			if ((object)script == null) {
				return;
			}
			bool live = script.m_engineAwake && script.m_enabled && !script.m_engineDestroyed && script.m_gameObject.EngineActive;
			if (live == script.m_engineLive) {
				return;
			}
			script.m_engineLive = live;
			EngineCall(script, live ? "OnEnable" : "OnDisable", null, typeof(MonoBehaviour));
		}

		// After the object's activity may have changed: an inactive object's coroutines stop; while a
		// frame runs, an active object's new scripts wake; OnEnable/OnDisable follow.
		internal static void EngineRefreshObject(GameObject go) {
			if (!go.EngineActive) {
				EngineStopCoroutines(go, null);
			} else if (s_inStep) {
				EngineWake(go);
			}
			Component[] components = go.m_components.ToArray();
			for (int i = 0; i < components.Length; i++) {
				Behaviour behaviour = components[i] as Behaviour;
				if ((object)behaviour != null) {
					EngineRefreshEnabled(behaviour);
				}
			}
		}

		internal static void EngineRefreshTree(GameObject go) {
			EngineRefreshObject(go);
			Transform[] children = go.m_transform.m_children.ToArray();
			for (int i = 0; i < children.Length; i++) {
				EngineRefreshTree(children[i].m_gameObject);
			}
		}

		// Update, LateUpdate or OnGUI on every started, enabled script of an active object, in the order
		// the objects were made and the scripts added.
		private static void EngineCallAll(string methodName) {
			GameObject[] objects = EngineObjects.ToArray();
			for (int i = 0; i < objects.Length; i++) {
				Component[] components = objects[i].m_components.ToArray();
				for (int j = 0; j < components.Length; j++) {
					MonoBehaviour script = components[j] as MonoBehaviour;
					if ((object)script == null || !script.m_engineStarted || !script.m_enabled || script.m_engineDestroyed || !objects[i].EngineActive) {
						continue;
					}
					EngineCall(script, methodName, null, typeof(MonoBehaviour));
				}
			}
		}

		// Calls the method of that name that the most derived type declaring one has (public or not,
		// none or one parameter, below the stop type); the value goes to a one-parameter method.
		// Returns what the method returned, or null when there is none.
		internal static object EngineCall(Object target, string methodName, object value, System.Type stop) {
			MethodInfo method = EngineFindMethod(target.GetType(), methodName, stop);
			if (method == null) {
				return null;
			}
			object[] arguments = (method.GetParameters().Length == 1) ? new object[] { value } : null;
			try {
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			} catch (System.Exception e) {
				EngineFail(e);
				return null;
			}
		}

		private static MethodInfo EngineFindMethod(System.Type type, string methodName, System.Type stop) {
			Dictionary<string, MethodInfo> methods;
			if (!s_methods.TryGetValue(type, out methods)) {
				methods = new Dictionary<string, MethodInfo>();
				s_methods[type] = methods;
			}
			MethodInfo found;
			if (methods.TryGetValue(methodName, out found)) {
				return found;
			}
			BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (System.Type t = type; t != null && t != stop && found == null; t = t.BaseType) {
				MethodInfo[] declared = t.GetMethods(flags);
				for (int i = 0; i < declared.Length; i++) {
					if (declared[i].Name == methodName && declared[i].GetParameters().Length <= 1) {
						found = declared[i];
						break;
					}
				}
			}
			methods[methodName] = found;
			return found;
		}

		// Game code threw: logged; during a frame kept for the end of Step, otherwise thrown on now.
		private static void EngineFail(System.Exception e) {
			Debug.LogError(e.ToString());
			if (!s_inStep) {
				ExceptionDispatchInfo.Capture(e).Throw();
			}
			if (s_firstException == null) {
				s_firstException = e;
			}
		}

		internal static void EngineStartCoroutine(Coroutine coroutine) {
			s_coroutines.Add(coroutine);
			EngineAdvanceCoroutine(coroutine);
		}

		// Runs the routine to its next yield.
		private static void EngineAdvanceCoroutine(Coroutine coroutine) {
			bool more;
			try {
				more = coroutine.m_routine.MoveNext();
			} catch (System.Exception e) {
				EngineEndCoroutine(coroutine);
				EngineFail(e);
				return;
			}
			if (coroutine.m_done) {
				return;
			}
			if (!more) {
				EngineEndCoroutine(coroutine);
				return;
			}
			coroutine.m_wait = coroutine.m_routine.Current;
			coroutine.m_waitFrame = s_frame;
			WaitForSeconds wait = coroutine.m_wait as WaitForSeconds;
			if (wait != null) {
				coroutine.m_resumeTime = Time.s_time + wait.m_seconds;
			}
		}

		// A coroutine that waits on the one that ended goes on at once, in the same frame, as in Unity.
		private static void EngineEndCoroutine(Coroutine coroutine) {
			coroutine.m_done = true;
			s_coroutines.Remove(coroutine);
			Coroutine[] coroutines = s_coroutines.ToArray();
			for (int i = 0; i < coroutines.Length; i++) {
				Coroutine waiting = coroutines[i];
				if (!waiting.m_done && (object)waiting.m_wait == (object)coroutine && !waiting.m_owner.m_engineDestroyed && waiting.m_owner.m_gameObject.EngineActive) {
					EngineAdvanceCoroutine(waiting);
				}
			}
		}

		// Stops the coroutines of one script, or of every script of the object when script is null.
		private static void EngineStopCoroutines(GameObject go, MonoBehaviour script) {
			for (int i = s_coroutines.Count - 1; i >= 0; i--) {
				Coroutine coroutine = s_coroutines[i];
				if ((object)coroutine.m_owner.m_gameObject == (object)go && ((object)script == null || (object)coroutine.m_owner == (object)script)) {
					coroutine.m_done = true;
					s_coroutines.RemoveAt(i);
				}
			}
		}

		// A coroutine waits one frame for null or any other value, for its time with WaitForSeconds,
		// and for the other coroutine to finish with a Coroutine.
		private static void EngineResumeCoroutines() {
			Coroutine[] coroutines = s_coroutines.ToArray();
			for (int i = 0; i < coroutines.Length; i++) {
				Coroutine coroutine = coroutines[i];
				if (coroutine.m_done || coroutine.m_waitFrame >= s_frame) {
					continue;
				}
				if (coroutine.m_owner.m_engineDestroyed || !coroutine.m_owner.m_gameObject.EngineActive) {
					EngineEndCoroutine(coroutine);
					continue;
				}
				if (coroutine.m_wait is WaitForSeconds && Time.s_time + 1e-6 < coroutine.m_resumeTime) {
					continue;
				}
				Coroutine other = coroutine.m_wait as Coroutine;
				if (other != null && !other.m_done) {
					continue;
				}
				EngineAdvanceCoroutine(coroutine);
			}
		}

		internal static void EngineDestroyLater(Object target, float delay) {
			if ((object)target == null) {
				return;
			}
			PendingDestroy pending = new PendingDestroy();
			pending.m_target = target;
			pending.m_time = Time.s_time + delay;
			s_destroys.Add(pending);
		}

		// A GameObject takes its children and components with it. Scripts that were awake get
		// OnDisable (if enabled) then OnDestroy.
		internal static void EngineDestroyNow(Object target) {
			if ((object)target == null || target.m_engineDestroyed) {
				return;
			}
			GameObject go = target as GameObject;
			if ((object)go != null) {
				List<GameObject> tree = new List<GameObject>();
				EngineCollectTree(go, tree);
				for (int i = 0; i < tree.Count; i++) {
					Component[] components = tree[i].m_components.ToArray();
					for (int j = 0; j < components.Length; j++) {
						EngineDisable(components[j]);
					}
				}
				for (int i = 0; i < tree.Count; i++) {
					Component[] components = tree[i].m_components.ToArray();
					for (int j = 0; j < components.Length; j++) {
						EngineOnDestroy(components[j]);
					}
				}
				for (int i = 0; i < tree.Count; i++) {
					EngineStopCoroutines(tree[i], null);
					for (int j = 0; j < tree[i].m_components.Count; j++) {
						tree[i].m_components[j].m_engineDestroyed = true;
					}
					tree[i].m_engineDestroyed = true;
					EngineObjects.Remove(tree[i]);
				}
				Transform parent = go.m_transform.m_parent;
				if ((object)parent != null) {
					parent.m_children.Remove(go.m_transform);
				}
				return;
			}
			Component component = target as Component;
			if ((object)component != null) {
				EngineDisable(component);
				EngineOnDestroy(component);
				if (component is MonoBehaviour) {
					EngineStopCoroutines(component.m_gameObject, (MonoBehaviour)component);
				}
				component.m_engineDestroyed = true;
				component.m_gameObject.m_components.Remove(component);
				return;
			}
			target.m_engineDestroyed = true;
		}

		private static void EngineCollectTree(GameObject go, List<GameObject> tree) {
			tree.Add(go);
			List<Transform> children = go.m_transform.m_children;
			for (int i = 0; i < children.Count; i++) {
				EngineCollectTree(children[i].m_gameObject, tree);
			}
		}

		private static void EngineDisable(Component component) {
			MonoBehaviour script = component as MonoBehaviour;
			if ((object)script != null && script.m_engineLive) {
				script.m_engineLive = false;
				EngineCall(script, "OnDisable", null, typeof(MonoBehaviour));
			}
		}

		private static void EngineOnDestroy(Component component) {
			MonoBehaviour script = component as MonoBehaviour;
			if ((object)script != null && script.m_engineAwake) {
				EngineCall(script, "OnDestroy", null, typeof(MonoBehaviour));
			}
		}

		// Copies the original's whole hierarchy (or the hierarchy of the component's object) with every
		// field of every component, re-pointing references into the copied hierarchy at the copies. The
		// copy is an active root and starts like a new scene object. Returns the copy of the original.
		internal static Object EngineInstantiate(Object original, bool place, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject sourceRoot = original as GameObject;
			if ((object)sourceRoot == null && original is Component) {
				sourceRoot = ((Component)original).m_gameObject;
			}
			if ((object)sourceRoot == null) {
				Object plain = (Object)System.Activator.CreateInstance(original.GetType(), true);
				EngineCopyFields(original, plain, typeof(Object), copies);
				plain.name = original.name + "(Clone)";
				return plain;
			}

			List<GameObject> sources = new List<GameObject>();
			EngineCollectTree(sourceRoot, sources);
			for (int i = 0; i < sources.Count; i++) {
				GameObject source = sources[i];
				GameObject copy = new GameObject(source.name);
				copy.m_active = source.m_active;
				copy.layer = source.layer;
				copies[source] = copy;
				copies[source.m_transform] = copy.m_transform;
				for (int j = 1; j < source.m_components.Count; j++) {
					Component component = (Component)System.Activator.CreateInstance(source.m_components[j].GetType(), true);
					component.m_gameObject = copy;
					copy.m_components.Add(component);
					copies[source.m_components[j]] = component;
				}
			}

			for (int i = 0; i < sources.Count; i++) {
				GameObject source = sources[i];
				GameObject copy = (GameObject)copies[source];
				copy.m_transform.EngineCopyLocal(source.m_transform);
				if (i > 0) {
					Transform parent = (Transform)copies[source.m_transform.m_parent];
					copy.m_transform.m_parent = parent;
					parent.m_children.Add(copy.m_transform);
				}
				for (int j = 1; j < source.m_components.Count; j++) {
					Component component = copy.m_components[j];
					EngineCopyFields(source.m_components[j], component, typeof(Component), copies);
					Behaviour behaviour = component as Behaviour;
					if ((object)behaviour != null) {
						behaviour.m_enabled = ((Behaviour)source.m_components[j]).m_enabled;
					}
					MonoBehaviour script = component as MonoBehaviour;
					if ((object)script != null) {
						script.useGUILayout = ((MonoBehaviour)source.m_components[j]).useGUILayout;
					}
					component.EngineCopyFrom(source.m_components[j]);
				}
			}

			GameObject root = (GameObject)copies[sourceRoot];
			root.name = sourceRoot.name + "(Clone)";
			root.m_active = true;
			root.m_transform.position = place ? position : sourceRoot.m_transform.position;
			root.m_transform.rotation = place ? rotation : sourceRoot.m_transform.rotation;
			EngineRefreshTree(root);
			return copies[original];
		}

		// Every instance field declared from the object's type down to the stop type (not included).
		private static void EngineCopyFields(object source, object copy, System.Type stop, Dictionary<Object, Object> copies) {
			BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (System.Type t = source.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				FieldInfo[] fields = t.GetFields(flags);
				for (int i = 0; i < fields.Length; i++) {
					fields[i].SetValue(copy, EngineCopyValue(fields[i].GetValue(source), copies));
				}
			}
		}

		// Arrays and lists are cloned; references to objects of the copied hierarchy point at the copies.
		private static object EngineCopyValue(object value, Dictionary<Object, Object> copies) {
			if (value == null) {
				return null;
			}
			Object reference = value as Object;
			if ((object)reference != null) {
				Object copy;
				return copies.TryGetValue(reference, out copy) ? copy : reference;
			}
			System.Array array = value as System.Array;
			if (array != null) {
				System.Array copy = (System.Array)array.Clone();
				if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType) {
					for (int i = 0; i < copy.Length; i++) {
						copy.SetValue(EngineCopyValue(copy.GetValue(i), copies), i);
					}
				}
				return copy;
			}
			System.Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)value;
				IList copy = (IList)System.Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++) {
					copy.Add(EngineCopyValue(list[i], copies));
				}
				return copy;
			}
			return value;
		}

		// Application.LoadLevel: every object not kept by DontDestroyOnLoad goes; the rest hear
		// OnLevelWasLoaded.
		internal static void EngineLoadLevel() {
			GameObject[] objects = EngineObjects.ToArray();
			for (int i = 0; i < objects.Length; i++) {
				if ((object)objects[i].m_transform.m_parent == null && !objects[i].m_engineKeep) {
					EngineDestroyNow(objects[i]);
				}
			}
			objects = EngineObjects.ToArray();
			for (int i = 0; i < objects.Length; i++) {
				if (objects[i].EngineActive) {
					objects[i].SendMessage("OnLevelWasLoaded", 0);
				}
			}
		}
	}
}
