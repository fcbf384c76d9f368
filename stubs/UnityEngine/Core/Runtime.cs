// Stand-in for the Unity engine (UnityEngine): the object registry, lifecycle messages, deferred destroys and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Runtime {
		internal sealed class Messages {
			internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		static readonly Dictionary<Type, Messages> msgCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static int deferDepth;
		internal static bool inFrame;

		internal static void Register(GameObject go) => objects.Add(go);

		// As at a quit, live behaviours get OnDisable before everything goes.
		internal static void Clear() {
			// Objects only get OnDisable here before they are marked destroyed; Unity also sends
			// OnDestroy to each live object when it quits.
			foreach (Component c in comps.ToArray()) if (c.live && !c.destroyed) { c.live = false; Call(c, c.msgs.OnDisable); }
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			objects.Clear(); comps.Clear(); pending.Clear(); destroyQueue.Clear();
			deferDepth = 0;
		}

		// Active (in hierarchy) scene objects in creation order; prefab assets and destroyed objects left out.
		internal static IEnumerable<GameObject> LiveObjects() {
			for (int i = 0; i < objects.Count; i++) if (objects[i].activeInHierarchy) yield return objects[i];
		}
		internal static IEnumerable<Object> LiveObjectsOfType(Type type) {
			if (type == typeof(GameObject) || type == typeof(Object)) foreach (GameObject go in LiveObjects()) yield return go;
			if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface && type != typeof(Object)) yield break;
			for (int i = 0; i < comps.Count; i++) {
				Component c = comps[i];
				if (!c.destroyed && type.IsInstanceOfType(c) && c.m_go.activeInHierarchy) yield return c;
			}
		}

		internal static Messages MessagesOf(Type t) {
			if (!msgCache.TryGetValue(t, out var m)) {
				m = new Messages {
					Awake = FindParameterless(t, "Awake"), OnEnable = FindParameterless(t, "OnEnable"), Start = FindParameterless(t, "Start"), Update = FindParameterless(t, "Update"),
					FixedUpdate = FindParameterless(t, "FixedUpdate"), LateUpdate = FindParameterless(t, "LateUpdate"), OnDisable = FindParameterless(t, "OnDisable"), OnDestroy = FindParameterless(t, "OnDestroy")
				};
				msgCache[t] = m;
			}
			return m;
		}
		static MethodInfo FindParameterless(Type t, string name) {
			foreach (MethodInfo m in Methods(t, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}
		// Instance methods of that name with 0 or 1 parameters, public or private, most derived first.
		internal static MethodInfo[] Methods(Type t, string name) {
			if (methodCache.TryGetValue((t, name), out var found)) return found;
			var list = new List<MethodInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type b = t; b != null && b != typeof(Object); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[(t, name)] = list.ToArray();
		}
		internal static MethodInfo FindMethod(Type t, string name, object arg) {
			MethodInfo parameterless = null;
			foreach (MethodInfo m in Methods(t, name)) {
				var ps = m.GetParameters();
				if (ps.Length == 0) parameterless ??= m;
				else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) return m;
			}
			return parameterless;
		}

		internal static object Call(Component c, MethodInfo m, object arg = null) {
			if (m == null) return null;
			try {
				object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && c is MonoBehaviour mb && !c.destroyed) mb.StartCoroutine(e);
				return r;
			} catch (TargetInvocationException ex) {
				Debug.LogException(ex.InnerException ?? ex);
				return null;
			}
		}
		internal static bool CallMessage(Component c, string name, object arg) {
			MethodInfo m = FindMethod(c.GetType(), name, arg);
			if (m == null) return false;
			Call(c, m, arg);
			return true;
		}

		static bool Enabled(Component c) => !(c is Behaviour b) || b.m_enabled;

		internal static Component Add(GameObject go, Type t, bool required) {
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) {
				Debug.LogError("AddComponent asking for invalid type " + t);
				return null;
			}
			if (go.destroyed) return null;
			if (required)
				foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (r != null && go.GetComponent(r) == null) Add(go, r, true);
			Transform old = go.m_tr;
			if (old != null && t.IsInstanceOfType(old)) return old;
			var c = (Component)Activator.CreateInstance(t, true);
			c.m_go = go;
			c.msgs = MessagesOf(t);
			if (c is Transform tr) {
				if (old != null) {
					tr.m_lp = old.m_lp; tr.m_lr = old.m_lr; tr.m_ls = old.m_ls; tr.m_parent = old.m_parent;
					tr.m_children.AddRange(old.m_children);
					foreach (Transform ch in tr.m_children) ch.m_parent = tr;
					if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = tr;
					go.comps[go.comps.IndexOf(old)] = tr;
					old.destroyed = true;
				} else go.comps.Add(tr);
				go.m_tr = tr;
			} else go.comps.Add(c);
			comps.Add(c);
			Wake(c);
			return c;
		}

		static void Wake(Component c) {
			if (deferDepth > 0) { c.pending = true; pending.Add(c); return; }
			if (!c.m_go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Call(c, c.msgs.Awake); }
			if (!c.live && !c.destroyed && Enabled(c) && c.m_go.activeInHierarchy) { c.live = true; Call(c, c.msgs.OnEnable); }
		}

		internal static void BeginDefer() => deferDepth++;
		internal static void EndDefer() {
			if (--deferDepth > 0) return;
			// A batch of its own: anything made while it wakes (Instantiate in Awake) wakes at once, as in Unity.
			Component[] batch = pending.ToArray();
			pending.Clear();
			foreach (Component c in batch) {
				c.pending = false;
				if (!c.destroyed) Wake(c);
			}
		}

		internal static void SetEnabled(Behaviour b, bool value) {
			if (b.m_enabled == value) return;
			b.m_enabled = value;
			if (b.pending || b.destroyed || !b.awoken || !b.m_go.activeInHierarchy) return;
			if (value && !b.live) { b.live = true; Call(b, b.msgs.OnEnable); }
			else if (!value && b.live) { b.live = false; Call(b, b.msgs.OnDisable); }
		}

		// After a SetActive or a re-parenting: deliver Awake/OnEnable or OnDisable down the hierarchy when activeInHierarchy changed.
		internal static void ActiveChanged(GameObject go, bool was) {
			bool now = go.activeInHierarchy;
			if (now == was) return;
			if (now) Activate(go); else Deactivate(go);
		}
		static void Activate(GameObject go) {
			foreach (Component c in go.comps.ToArray()) {
				if (c.destroyed || c.pending || !go.activeInHierarchy) continue;
				if (!c.awoken) { c.awoken = true; Call(c, c.msgs.Awake); }
				if (!c.live && !c.destroyed && Enabled(c) && go.activeInHierarchy) { c.live = true; Call(c, c.msgs.OnEnable); }
			}
			foreach (Transform ch in go.m_tr.m_children.ToArray()) if (ch.m_go.m_active && ch.m_go.activeInHierarchy) Activate(ch.m_go);
		}
		static void Deactivate(GameObject go) {
			foreach (Component c in go.comps.ToArray()) {
				if (c is MonoBehaviour mb) Scheduler.Stop(mb, r => true);
				if (c.live && !c.destroyed) { c.live = false; Call(c, c.msgs.OnDisable); }
			}
			foreach (Transform ch in go.m_tr.m_children.ToArray()) if (ch.m_go.m_active) Deactivate(ch.m_go);
		}

		internal static void Destroy(Object obj, float t) {
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (IsAsset(obj)) return;
			destroyQueue.Add((obj, Time.timeD + t));
		}

		static bool IsAsset(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.m_go;
			if (go == null || !go.IsPrefab) return false;
			Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			return true;
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null || IsAsset(obj)) return;
			if (obj is GameObject go) {
				var all = new List<GameObject>();
				Gather(go.m_tr, all);
				foreach (GameObject g in all)
					foreach (Component c in g.comps.ToArray())
						if (c.live && !c.destroyed) { c.live = false; Call(c, c.msgs.OnDisable); }
				foreach (GameObject g in all)
					foreach (Component c in g.comps.ToArray())
						if (c.awoken && !c.destroyed) { c.awoken = false; Call(c, c.msgs.OnDestroy); }
				go.m_tr.m_parent?.m_children.Remove(go.m_tr);
				go.m_tr.m_parent = null;
				foreach (GameObject g in all) {
					g.destroyed = true;
					foreach (Component c in g.comps) Kill(c);
				}
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (obj is Component c) {
				if (c.live) { c.live = false; Call(c, c.msgs.OnDisable); }
				if (c.awoken && !c.destroyed) { c.awoken = false; Call(c, c.msgs.OnDestroy); }
				c.m_go.comps.Remove(c);
				Kill(c);
			} else obj.destroyed = true;
		}
		static void Kill(Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour mb) { Scheduler.Stop(mb, r => true); Scheduler.CancelInvoke(mb, null); }
		}
		static void Gather(Transform t, List<GameObject> all) {
			all.Add(t.m_go);
			foreach (Transform ch in t.m_children) Gather(ch, all);
		}

		// Destroys every root scene object not kept with DontDestroyOnLoad (prefab assets stay).
		internal static void UnloadScene() {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.m_tr.m_parent == null && !go.prefab && !go.keepOnLoad) DestroyNow(go);
		}

		static void Each(Func<Messages, MethodInfo> pick) {
			int n = comps.Count;
			for (int i = 0; i < n; i++) {
				Component c = comps[i];
				if (c.started && c.live && !c.destroyed) { MethodInfo m = pick(c.msgs); if (m != null) Call(c, m); }
			}
		}

		internal static void Frame() {
			inFrame = true;
			try {
				Time.Advance();
				float dt = Time.deltaTime;
				SceneLoader.LoadPending();
				Input.NextFrame();
				for (bool any = true; any;) {
					any = false;
					int n = comps.Count;
					for (int i = 0; i < n; i++) {
						Component c = comps[i];
						if (!c.started && c.live && !c.destroyed) { c.started = true; any = true; Call(c, c.msgs.Start); }
					}
				}
				// FixedUpdate and the physics step run once per frame here, using that frame's
				// deltaTime and only when it is above zero; Unity runs them on a fixed timestep,
				// zero or more times a frame.
				if (dt > 0f) {
					Each(m => m.FixedUpdate);
					Physics2D.Step(dt);
				}
				Each(m => m.Update);
				Scheduler.RunInvokes();
				Scheduler.RunCoroutines();
				Each(m => m.LateUpdate);
				RunDestroys();
			} finally { inFrame = false; }
		}

		static void RunDestroys() {
			for (int i = 0; i < destroyQueue.Count; i++) {
				var (obj, due) = destroyQueue[i];
				if (due <= Time.timeD || obj.destroyed) { destroyQueue.RemoveAt(i--); DestroyNow(obj); }
			}
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
		}
	}
}
