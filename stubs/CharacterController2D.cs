// Replacement for the CharacterController2D library: moves a box through the level, stopping at platforms.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterController2D : MonoBehaviour {
	public event Action<RaycastHit2D> onControllerCollidedEvent;
	public event Action<Collider2D> onTriggerEnterEvent;
	public event Action<Collider2D> onTriggerExitEvent;
	public LayerMask platformMask = 0;
	[NonSerialized] public Vector3 velocity;
	bool grounded;
	public bool isGrounded => grounded;

	// Sweeps the own BoxCollider2D against the non-trigger boxes in platformMask, x then y.
	public void move(Vector3 deltaMovement) {
		// Only axis-aligned boxes are swept here, with no rays, skin width, slopes, one-way
		// platforms or collision state, all of which the library's controller has.
		var box = GetComponent<BoxCollider2D>();
		var solids = new List<BoxCollider2D>();
		int mask = platformMask;
		if (box != null && box.enabled)
			foreach (var c in Physics2D.Boxes())
				if (!c.isTrigger && c.gameObject != gameObject && (mask & (1 << c.gameObject.layer)) != 0) solids.Add(c);
		var hits = new List<RaycastHit2D>();
		Vector3 start = transform.position;
		grounded = false;
		Slide(box, solids, true, deltaMovement.x, hits);
		Slide(box, solids, false, deltaMovement.y, hits);
		if (deltaMovement.y == 0f && solids.Count > 0) {
			box.GetBox(out Vector2 min, out Vector2 max);
			Physics2D.Sweep(min, max, false, -2f * Physics2D.Eps, solids, out BoxCollider2D below);
			grounded = below is not null;
		}
		Vector3 end = transform.position;
		if (Time.deltaTime > 0f) velocity = new Vector3((end.x - start.x) / Time.deltaTime, (end.y - start.y) / Time.deltaTime, (end.z - start.z) / Time.deltaTime);
		if (onControllerCollidedEvent != null) foreach (var hit in hits) onControllerCollidedEvent(hit);
	}

	void Slide(BoxCollider2D box, List<BoxCollider2D> solids, bool ax, float d, List<RaycastHit2D> hits) {
		if (d == 0f) return;
		float moved = d;
		if (solids.Count > 0) {
			box.GetBox(out Vector2 min, out Vector2 max);
			moved = Physics2D.Sweep(min, max, ax, d, solids, out BoxCollider2D h);
			if (h is not null) {
				float s = d > 0f ? 1f : -1f;
				var point = ax ? new Vector2((d > 0f ? max.x : min.x) + moved, (min.y + max.y) / 2f) : new Vector2((min.x + max.x) / 2f, (d > 0f ? max.y : min.y) + moved);
				hits.Add(new RaycastHit2D(h, point, ax ? new Vector2(-s, 0f) : new Vector2(0f, -s), Math.Abs(moved)));
				if (!ax && d < 0f) grounded = true;
			}
		}
		Vector3 p = transform.position;
		transform.position = ax ? new Vector3(p.x + moved, p.y, p.z) : new Vector3(p.x, p.y + moved, p.z);
	}

	void OnTriggerEnter2D(Collider2D col) { onTriggerEnterEvent?.Invoke(col); }
	void OnTriggerExit2D(Collider2D col) { onTriggerExitEvent?.Invoke(col); }
}
