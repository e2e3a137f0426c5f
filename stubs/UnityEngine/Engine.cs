// Engine stand-in: the engine's loop (messages, frames, coroutines, destroys, scene loads, prefabs,
// instantiation) and EngineHost, the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static bool quitRequested;
		static int frameCount;
		static int hold;
		static List<Component> pending = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static List<GameObject> LiveObjects() { return all.Where(g => !g.destroyed && !g.isPrefab).ToList(); }
		internal static IEnumerable<Component> LiveComponents() { return LiveObjects().SelectMany(g => g.components.Where(c => !c.destroyed)); }

		static MethodInfo Method(Type type, string message) {
			if (methods.TryGetValue((type, message), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
			}
			return methods[(type, message)] = m;
		}

		internal static void Invoke(Component c, string message, object arg = null) {
			if (c.destroyed || !(c is MonoBehaviour)) return;
			MethodInfo m = Method(c.GetType(), message);
			if (m == null) return;
			try {
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		/// <summary>
		/// Here a message that no component handles is skipped silently, and components not yet
		/// awoken get none. Unity's SendMessage by default logs an error when nothing receives the
		/// message.
		/// </summary>
		internal static void Send(GameObject go, string message, object arg) {
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) if (c.awoken) Invoke(c, message, arg);
		}

		internal static void Created(Component c) {
			if (hold > 0) pending.Add(c); else Awake(c);
		}

		static void Awake(Component c) {
			if (c.destroyed || c.gameObject.isPrefab) return;
			c.awoken = true;
			Invoke(c, "Awake");
		}

		static T Held<T>(Func<T> build, Action<T> before) {
			int start = pending.Count;
			hold++;
			T result;
			try { result = build(); } finally { hold--; }
			before(result);
			if (hold == 0) {
				List<Component> list = pending.Skip(start).ToList();
				pending.RemoveRange(start, list.Count);
				list.ForEach(Awake);
			}
			return result;
		}

		internal static GameObject MakePrefab(Func<GameObject> build) {
			return Held(build, go => { foreach (Transform t in go.transform.Tree()) t.gameObject.isPrefab = true; });
		}

		internal static GameObject Instantiate(GameObject original) {
			return Held(() => {
				var map = new Dictionary<Object, Object>();
				GameObject copy = CopyTree(original.transform, null, map);
				foreach (var pair in map.ToList()) {
					if (!(pair.Key is Component from) || from is Transform) continue;
					for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
						bool engine = t.Assembly == typeof(Component).Assembly;
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
							// For game scripts, only public fields that are not readonly are
							// copied to the clone; Unity's Instantiate also copies private fields
							// marked SerializeField.
							if (!engine && (!f.IsPublic || f.IsInitOnly)) continue;
							f.SetValue(pair.Value, Map(f.GetValue(from), map));
						}
					}
				}
				foreach (Component c in map.Values.OfType<Component>()) if (!(c is Transform)) Created(c);
				return copy;
			}, go => { });
		}

		static GameObject CopyTree(Transform from, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(from.name) { tag = from.gameObject.tag };
			map[from.gameObject] = go;
			map[from] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = from.localPosition;
			go.transform.localRotation = from.localRotation;
			go.transform.localScale = from.localScale;
			foreach (Component c in from.gameObject.components)
				if (!(c is Transform) && !c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in from.children) CopyTree(child, go.transform, map);
			return go;
		}

		static object Map(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object x in list) copy.Add(Map(x, map));
				return copy;
			}
			if (value != null && value.GetType().IsValueType && !value.GetType().IsPrimitive && !value.GetType().IsEnum) {
				foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.FieldType.IsPrimitive) f.SetValue(value, Map(f.GetValue(value), map));
			}
			return value;
		}

		internal static void DestroyNow(Object obj) {
			if (!obj) return;
			if (obj is GameObject go) {
				DestroyTrees(new List<GameObject> { go });
			} else if (obj is Component c && !(c is Transform)) {
				if (c.awoken) Invoke(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		// OnDestroy reaches every object of the trees while all of them can still be found; then they go.
		static void DestroyTrees(List<GameObject> roots) {
			List<Transform> tree = roots.SelectMany(g => g.transform.Tree()).ToList();
			foreach (Transform t in tree) foreach (Component c in t.gameObject.components.ToArray()) if (c.awoken) Invoke(c, "OnDestroy");
			roots.ForEach(g => g.transform.parent = null);
			foreach (Transform t in tree) {
				t.gameObject.destroyed = true;
				t.gameObject.components.ForEach(c => c.destroyed = true);
				all.Remove(t.gameObject);
			}
		}

		static void DestroyAll(Func<GameObject, bool> which) {
			DestroyTrees(all.Where(g => !g.destroyed && g.transform.parent == null && which(g)).ToList());
		}

		internal static void Load(string name) {
			pendingLevel = null;
			if (!scenes.TryGetValue(name, out Action build)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			DestroyAll(g => !g.keep && !g.isPrefab);
			Application.loadedLevelName = name;
			Held(() => { build(); return 0; }, x => { });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine };
			if (Advance(co)) coroutines.Add(co);
			return co;
		}

		static bool Advance(Coroutine co) {
			if (!co.routine.MoveNext()) return false;
			// Anything yielded other than WaitForSeconds, a nested coroutine included, resumes on
			// the next frame; in Unity, a yielded Coroutine waits until that coroutine finishes.
			co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			co.frame = frameCount;
			return true;
		}

		static List<Behaviour> Running() {
			return LiveComponents().OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList<Behaviour>();
		}

		static void Broadcast(string message) {
			foreach (Behaviour b in Running()) if (b.started && b.enabled && !b.gameObject.destroyed) Invoke(b, message);
		}

		/// <summary>
		/// While timeScale is above zero, each frame here runs FixedUpdate and the physics step
		/// exactly once, and Time.time grows by deltaTime only after Update. Unity runs as many
		/// fixed steps as the elapsed time calls for, which can be zero or several per frame.
		/// </summary>
		internal static void Frame() {
			frameCount++;
			List<Behaviour> starting;
			while ((starting = Running().Where(b => !b.started).ToList()).Count > 0)
				foreach (Behaviour b in starting) { b.started = true; Invoke(b, "Start"); }
			if (Time.timeScale > 0f) {
				Broadcast("FixedUpdate");
				Physics2D.Simulate();
			}
			Broadcast("Update");
			Time.time += Time.deltaTime;
			foreach (Coroutine co in coroutines.ToArray()) {
				// Here, setting a script's enabled to false pauses its coroutines; in Unity they
				// keep running until the object is deactivated or destroyed.
				if (co.owner.destroyed) coroutines.Remove(co);
				else if (co.owner.enabled && co.frame < frameCount && Time.time >= co.resumeAt && !Advance(co)) coroutines.Remove(co);
			}
			Broadcast("LateUpdate");
			Input.EndFrame();
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingLevel != null) Load(pendingLevel);
		}

		internal static void Quit() {
			DestroyAll(g => !g.isPrefab);
			all.Clear();
			pending.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			quitRequested = false;
			PlayerPrefs.Save();
			PlayerPrefs.values = null;
			Time.time = 0f;
			Time.timeScale = 1f;
			Input.Clear();
			Physics2D.gravity = new Vector2(0f, -9.81f);
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Application.loadedLevelName = "";
		}
	}

	// The host's side: what the engine's player does around the scripts.
	public static class EngineHost {
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
		public static void LoadScene(string name) { Engine.Load(name); }
		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
		public static void StepSeconds(float seconds) { Step(Mathf.Max(1, (int)Math.Round(seconds / 0.02f))); }
		public static GameObject MakePrefab(Func<GameObject> build) { return Engine.MakePrefab(build); }
		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetMouse(Vector2 position, bool held) { Input.mousePosition = position; Input.held = held; }
		public static void PressKey(KeyCode key) { Input.keys.Add(key); }
		public static bool QuitRequested { get { return Engine.quitRequested; } }
		public static void Quit() { Engine.Quit(); }
	}
}
