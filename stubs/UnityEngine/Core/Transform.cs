// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy; world position = parent position + parent scale x local position).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_lp, m_ls = Vector3.one;
		internal Quaternion m_lr = Quaternion.identity;

		public Vector3 localPosition { get => m_lp; set => m_lp = value; }
		public Vector3 localScale { get => m_ls; set => m_ls = value; }
		public Vector3 position {
			// World position here is the parent's position plus localPosition scaled by the
			// parent's lossyScale, and the setter inverts only that, ignoring the parent's
			// rotation; Unity also rotates localPosition by the parent's rotation, so results
			// differ under a rotated parent.
			get => m_parent == null ? m_lp : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_lp);
			set {
				if (m_parent == null) { m_lp = value; return; }
				Vector3 d = value - m_parent.position, s = m_parent.lossyScale;
				m_lp = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;
		public Quaternion rotation {
			get => m_parent == null ? m_lr : m_parent.rotation * m_lr;
			set => m_lr = m_parent == null ? value : Inverse(m_parent.rotation) * value;
		}
		static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n == 0f ? Quaternion.identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent == null ? m_ls : Vector3.Scale(m_parent.lossyScale, m_ls);

		// In the object's own axes (Unity's default Space.Self).
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(Vector3 eulers) => m_lr = m_lr * Quaternion.Euler(eulers);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => m_lr = m_lr * Quaternion.AngleAxis(angle, axis);

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
		internal bool IsChildOf(Transform p) {
			for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true;
			return false;
		}

		public void SetParent(Transform p, bool worldPositionStays) {
			if ((object)p != null && p.destroyed) p = null;
			if (p == m_parent) return;
			if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its own children."); return; }
			bool was = m_go.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Runtime.ActiveChanged(m_go, was);
		}

		// A child by name, or a path of names separated by '/'.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.m_go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
	}
}
