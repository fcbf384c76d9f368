// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of a hierarchy, with references into it remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Cloner {
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// The copy is a root object: at pos/rot when given, else where the original is in the world.
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion rot) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_go;
			if (src == null) {
				// Objects outside a hierarchy get a shallow memberwise copy here, so their lists,
				// arrays and nested objects stay shared with the original; Unity copies their
				// serialized data.
				var copy = (Object)memberwise.Invoke(original, null);
				copy.id = Object.NextId();
				copy.m_name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			Runtime.BeginDefer();
			try {
				GameObject root = CopyTree(src, null, map);
				root.m_name = src.name + "(Clone)";
				root.m_tr.m_lp = pos ?? src.m_tr.position;
				root.m_tr.m_lr = pos.HasValue ? rot : src.m_tr.rotation;
				foreach (var pair in map)
					if (pair.Key is Component from) {
						var to = (Component)pair.Value;
						if (from is Behaviour fb) ((Behaviour)to).m_enabled = fb.m_enabled;
						CopyFields(from, to, from.GetType(), map, 0);
					}
			} finally { Runtime.EndDefer(); }
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(s.m_name) { tag = s.tag, layer = s.layer };
			g.m_active = s.m_active;
			map[s] = g;
			if (s.m_tr.GetType() != typeof(Transform)) Runtime.Add(g, s.m_tr.GetType(), false);
			Transform t = g.m_tr, st = s.m_tr;
			map[st] = t;
			t.m_lp = st.m_lp; t.m_lr = st.m_lr; t.m_ls = st.m_ls;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			foreach (Component c in s.comps.ToArray()) if (!(c is Transform) && !c.destroyed) map[c] = Runtime.Add(g, c.GetType(), false);
			foreach (Transform ch in st.m_children.ToArray()) CopyTree(ch.m_go, t, map);
			return g;
		}

		// Engine types copy every field; script types copy what Unity serializes (public or [SerializeField]).
		// Fields marked [NonSerialized], delegates and events are never copied; engine base-class state is not copied.
		static FieldInfo[] Fields(Type t) {
			if (fieldCache.TryGetValue(t, out var found)) return found;
			var list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour)
				&& b != typeof(MonoBehaviour) && b != typeof(Transform); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(flags)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (b.Assembly != engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
					list.Add(f);
				}
			return fieldCache[t] = list.ToArray();
		}

		static void CopyFields(object from, object to, Type t, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in Fields(t)) {
				object v = CopyValue(f.GetValue(from), f.DeclaringType.Assembly == engine, map, depth);
				if (v != Skip) f.SetValue(to, v);
			}
		}

		static object CopyValue(object value, bool engineField, Dictionary<Object, Object> map, int depth) {
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal || value is Delegate) return value;
			if (depth > 10) return Skip;
			if (value is Array a) {
				var n = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), engineField, map, depth + 1); if (e != Skip) n.SetValue(e, i); }
				return n;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)value) { object v = CopyValue(e, engineField, map, depth + 1); n.Add(v == Skip ? null : v); }
				return n;
			}
			if (vt.IsValueType) {
				if (vt.Assembly != engine) CopyFields(value, value, vt, map, depth + 1);
				return value;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false)) {
				object n;
				try { n = Activator.CreateInstance(vt, true); } catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt); }
				CopyFields(value, n, vt, map, depth + 1);
				return n;
			}
			return engineField ? value : Skip;
		}
	}
}
