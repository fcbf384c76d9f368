// Stand-in for the Unity engine (UnityEngine): 2D colliders, axis-aligned boxes only.
using System;

namespace UnityEngine {
	public abstract class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal abstract void GetBox(out Vector2 min, out Vector2 max);
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		// World box: position + offset * lossyScale, size * |lossyScale| (rotation ignored).
		internal override void GetBox(out Vector2 min, out Vector2 max) {
			Vector3 p = transform.position, s = transform.lossyScale;
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			float hx = Math.Abs(size.x * s.x) / 2f, hy = Math.Abs(size.y * s.y) / 2f;
			min = new Vector2(cx - hx, cy - hy);
			max = new Vector2(cx + hx, cy + hy);
		}
	}
}
