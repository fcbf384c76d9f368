// Stand-in for the Unity engine (UnityEngine): the base Object (identity, name, null semantics once destroyed, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal int id = NextId();
		internal static int NextId() => ++nextId;
		internal bool destroyed;
		internal string m_name = "";

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_name;
		internal virtual void SetName(string value) => m_name = value ?? "";
		public int GetInstanceID() => id;

		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
		public override int GetHashCode() => id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null, bn = (object)b == null;
			if (an || bn) return an ? bn || b.destroyed : a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

		/// <summary>
		/// Unity also has overloads taking a parent Transform; every copy here is a root object.
		/// </summary>
		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, Quaternion.identity);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static void Destroy(Object obj) => Runtime.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Runtime.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Runtime.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Runtime.LiveObjectsOfType(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object {
			var list = new List<T>();
			foreach (Object o in Runtime.LiveObjectsOfType(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}
}
