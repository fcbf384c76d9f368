// Stand-in for the Unity engine (UnityEngine): GameObject, its components, tags, layers, activation and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal Transform m_tr;
		internal bool m_active = true, prefab, keepOnLoad;
		string m_tag = "Untagged";

		public GameObject(string name) {
			m_name = name ?? "";
			Runtime.Register(this);
			Runtime.Add(this, typeof(Transform), false);
		}
		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => m_tr;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here; Unity requires a layer from 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
		/// <summary>
		/// Any string is accepted and compared here; Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public bool CompareTag(string tag) => m_tag == tag;
		public bool activeSelf => m_active;
		public bool activeInHierarchy => !destroyed && ActiveTree && !IsPrefab;
		// Active up the whole parent chain, prefab assets included.
		internal bool ActiveTree {
			get {
				for (Transform t = m_tr; t != null; t = t.m_parent) if (!t.m_go.m_active) return false;
				return true;
			}
		}
		internal bool IsPrefab {
			get {
				Transform t = m_tr;
				while (t.m_parent != null) t = t.m_parent;
				return t.m_go.prefab;
			}
		}

		public void SetActive(bool value) {
			if (m_active == value || destroyed) return;
			bool was = activeInHierarchy;
			m_active = value;
			Runtime.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Runtime.Add(this, componentType, true);

		public Component GetComponent(Type type) {
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in comps) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			Collect(m_tr, list, includeInactive, true);
			return list.Count > 0 ? list[0] : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			Collect(m_tr, list, includeInactive, false);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list, bool includeInactive, bool first) {
			if (!includeInactive && !t.m_go.ActiveTree) return;
			foreach (Component c in t.m_go.comps) if (c is T v && !c.destroyed) { list.Add(v); if (first) return; }
			foreach (Transform ch in t.m_children) {
				Collect(ch, list, includeInactive, first);
				if (first && list.Count > 0) return;
			}
		}
		public T GetComponentInParent<T>() {
			for (Transform t = m_tr; t != null; t = t.m_parent)
				if (t.m_go.ActiveTree) foreach (Component c in t.m_go.comps) if (c is T v && !c.destroyed) return v;
			return default;
		}

		/// <summary>
		/// Only the three-argument form exists here; Unity also has shorter SendMessage overloads.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Runtime.CallMessage(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			if (name == null) return null;
			if (name.Contains('/')) {
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Runtime.LiveObjects())
					if (go.m_tr.m_parent == null && go.name == first) {
						Transform t = slash < 0 ? go.m_tr : go.m_tr.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Runtime.LiveObjects()) if (go.name == name) return go;
			return null;
		}
		/// <summary>
		/// An unknown tag gives null here, or an empty array below; Unity throws for a tag not
		/// defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Runtime.LiveObjects()) if (go.m_tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			foreach (GameObject go in Runtime.LiveObjects()) if (go.m_tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
