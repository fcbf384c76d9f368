// Stand-in for the Unity engine (UnityEngine): 2D physics queries and step over axis-aligned boxes, and the 3D gravity setting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Physics {
		static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = DefaultGravity;
		static Physics() { Engine.Resetting += () => gravity = DefaultGravity; }
	}

	public static class Physics2D {
		internal const float Eps = 1e-3f;
		static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
		public static Vector2 gravity { get; set; } = DefaultGravity;
		// Pairs in contact (body collider, other collider) and overlapping trigger pairs (ordered by instance id).
		static HashSet<(Collider2D, Collider2D)> contacts = NewSet(), triggers = NewSet();

		static Physics2D() {
			Engine.Resetting += () => { gravity = DefaultGravity; contacts.Clear(); triggers.Clear(); };
		}

		/// <summary>
		/// The default layerMask of -1, here and in RaycastAll and LinecastNonAlloc, also hits
		/// colliders on layer 2 (Ignore Raycast), unlike Unity, whose default DefaultRaycastLayers
		/// leaves that layer out.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) {
			var hits = Cast(origin, direction, distance, layerMask);
			return hits.Count > 0 ? hits[0] : default;
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
			=> Cast(origin, direction, distance, layerMask).ToArray();

		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = -1) {
			float dx = end.x - start.x, dy = end.y - start.y;
			var hits = Cast(start, new Vector2(dx, dy), (float)Math.Sqrt(dx * dx + dy * dy), layerMask);
			int n = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = hits[i];
			return n;
		}

		// Enabled box colliders of active objects (prefabs excluded by FindObjectsOfType).
		internal static List<BoxCollider2D> Boxes() {
			var list = new List<BoxCollider2D>();
			foreach (var c in Object.FindObjectsOfType<BoxCollider2D>()) if (c.enabled) list.Add(c);
			return list;
		}

		static List<RaycastHit2D> Cast(Vector2 o, Vector2 dir, float distance, int mask) {
			var hits = new List<RaycastHit2D>();
			float len = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y);
			float dx = len > 0f ? dir.x / len : 0f, dy = len > 0f ? dir.y / len : 0f;
			foreach (var c in Boxes()) {
				if ((mask & (1 << c.gameObject.layer)) == 0) continue;
				c.GetBox(out Vector2 min, out Vector2 max);
				if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) {
					hits.Add(new RaycastHit2D(c, o, new Vector2(-dx, -dy), 0f));
					continue;
				}
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				Vector2 n = default;
				if (!Slab(o.x, dx, min.x, max.x, true, ref near, ref far, ref n) || !Slab(o.y, dy, min.y, max.y, false, ref near, ref far, ref n)) continue;
				if (near > far || near < 0f || near > distance) continue;
				hits.Add(new RaycastHit2D(c, new Vector2(o.x + dx * near, o.y + dy * near), n, near));
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		static bool Slab(float o, float d, float min, float max, bool x, ref float near, ref float far, ref Vector2 n) {
			if (d == 0f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) (t1, t2) = (t2, t1);
			if (t1 > near) { near = t1; float s = d > 0f ? -1f : 1f; n = x ? new Vector2(s, 0f) : new Vector2(0f, s); }
			far = Math.Min(far, t2);
			return true;
		}

		// How far the box (min, max) may travel d along x (ax) or y before it meets one of the solids;
		// the nearest blocker goes to hit (null when none). Boxes it already overlaps do not block.
		internal static float Sweep(Vector2 min, Vector2 max, bool ax, float d, List<BoxCollider2D> solids, out BoxCollider2D hit) {
			hit = null;
			if (d == 0f) return 0f;
			float best = Math.Abs(d);
			foreach (var s in solids) {
				s.GetBox(out Vector2 smin, out Vector2 smax);
				if (ax ? (min.y >= smax.y - Eps || max.y <= smin.y + Eps) : (min.x >= smax.x - Eps || max.x <= smin.x + Eps)) continue;
				float gap = ax ? (d > 0f ? smin.x - max.x : min.x - smax.x) : (d > 0f ? smin.y - max.y : min.y - smax.y);
				if (gap < -Eps || gap > best || (hit is not null && gap >= best)) continue;
				best = Math.Max(gap, 0f);
				hit = s;
			}
			return d > 0f ? best : -best;
		}

		/// <summary>
		/// Every other body's boxes are treated as fixed obstacles: a dynamic body stops against
		/// another without pushing it, and no friction is applied, unlike Unity, whose solver moves
		/// both bodies and applies the default friction.
		/// </summary>
		internal static void Step(float dt) {
			var solids = Boxes().FindAll(b => !b.isTrigger);
			var touching = NewSet();
			foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) {
				// A body is skipped only after an explicit Sleep call, unlike Unity, which puts
				// resting bodies to sleep by itself.
				if (!rb.IsAwake()) continue;
				Vector2 v = rb.velocity, f = rb.force;
				rb.force = default;
				var own = new List<BoxCollider2D>();
				var others = new List<BoxCollider2D>();
				foreach (var s in solids) (Owns(rb.transform, s.transform) ? own : others).Add(s);
				if (rb.isKinematic) own.Clear();
				else v = new Vector2(v.x + (gravity.x * rb.gravityScale + f.x / rb.mass) * dt, v.y + (gravity.y * rb.gravityScale + f.y / rb.mass) * dt);
				if (Move(rb.transform, own, others, true, v.x * dt, touching)) v = new Vector2(0f, v.y);
				if (Move(rb.transform, own, others, false, v.y * dt, touching)) v = new Vector2(v.x, 0f);
				rb.velocity = v;
			}
			foreach (var p in contacts)
				if (!touching.Contains(p) && p.Item1 != null && p.Item2 != null && p.Item1.enabled && p.Item2.enabled && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy && Touch(p.Item1, p.Item2))
					touching.Add(p);
			var entered = touching.Where(p => !contacts.Contains(p)).ToList();
			contacts = touching;
			// Only OnCollisionEnter2D is sent; Unity also sends OnCollisionStay2D and
			// OnCollisionExit2D.
			foreach (var (a, b) in entered) {
				if (a != null && b != null) a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b), SendMessageOptions.DontRequireReceiver);
				if (a != null && b != null) b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a), SendMessageOptions.DontRequireReceiver);
			}
			UpdateTriggers();
		}

		static void UpdateTriggers() {
			var boxes = Boxes();
			var mins = new Vector2[boxes.Count];
			var maxs = new Vector2[boxes.Count];
			for (int i = 0; i < boxes.Count; i++) boxes[i].GetBox(out mins[i], out maxs[i]);
			var now = NewSet();
			// Pairs are reported for any overlapping trigger, with or without a Rigidbody2D on
			// either object, unlike Unity, which reports a trigger contact only when one of the
			// two has a Rigidbody2D; OnTriggerStay2D, which Unity sends, is never sent.
			for (int i = 0; i < boxes.Count; i++) {
				if (!boxes[i].isTrigger) continue;
				for (int j = 0; j < boxes.Count; j++) {
					if (j == i || (boxes[j].isTrigger && j < i) || boxes[i].gameObject == boxes[j].gameObject) continue;
					if (mins[i].x < maxs[j].x && mins[j].x < maxs[i].x && mins[i].y < maxs[j].y && mins[j].y < maxs[i].y)
						now.Add(boxes[i].GetInstanceID() < boxes[j].GetInstanceID() ? (boxes[i], boxes[j]) : (boxes[j], boxes[i]));
				}
			}
			var entered = now.Where(p => !triggers.Contains(p)).ToList();
			var exited = triggers.Where(p => !now.Contains(p)).ToList();
			triggers = now;
			foreach (var (a, b) in exited) SendBoth("OnTriggerExit2D", a, b);
			foreach (var (a, b) in entered) SendBoth("OnTriggerEnter2D", a, b);
		}

		static void SendBoth(string message, Collider2D a, Collider2D b) {
			if (a != null && b != null) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (a != null && b != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		// Moves t by d along one axis, stopping its own boxes at the others; records the blocking pair.
		static bool Move(Transform t, List<BoxCollider2D> own, List<BoxCollider2D> others, bool ax, float d, HashSet<(Collider2D, Collider2D)> touching) {
			float moved = d;
			BoxCollider2D hitOwn = null, hitOther = null;
			foreach (var b in own) {
				b.GetBox(out Vector2 min, out Vector2 max);
				float m = Sweep(min, max, ax, d, others, out BoxCollider2D h);
				if (h is not null && Math.Abs(m) <= Math.Abs(moved)) { moved = m; hitOwn = b; hitOther = h; }
				else if (Math.Abs(m) < Math.Abs(moved)) moved = m;
			}
			if (moved != 0f) {
				Vector3 p = t.position;
				t.position = ax ? new Vector3(p.x + moved, p.y, p.z) : new Vector3(p.x, p.y + moved, p.z);
			}
			if (hitOther is null) return false;
			touching.Add((hitOwn, hitOther));
			return true;
		}

		static bool Owns(Transform body, Transform t) {
			for (; t is not null; t = t.parent) if (ReferenceEquals(t, body)) return true;
			return false;
		}

		static bool Touch(Collider2D a, Collider2D b) {
			a.GetBox(out Vector2 amin, out Vector2 amax);
			b.GetBox(out Vector2 bmin, out Vector2 bmax);
			float e = 2f * Eps;
			return amin.x <= bmax.x + e && bmin.x <= amax.x + e && amin.y <= bmax.y + e && bmin.y <= amax.y + e;
		}

		static HashSet<(Collider2D, Collider2D)> NewSet() => new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);

		sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)> {
			internal static readonly PairComparer Instance = new PairComparer();
			public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
			public int GetHashCode((Collider2D, Collider2D) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
		}
	}
}
