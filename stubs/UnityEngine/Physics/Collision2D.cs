// Stand-in for the Unity engine (UnityEngine): the results physics hands to scripts (collisions, ray hits).
namespace UnityEngine {
	public class Collision2D {
		internal Collision2D(Collider2D collider) { this.collider = collider; }
		public Collider2D collider { get; }
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit2D {
		internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance) {
			this.collider = collider; this.point = point; this.normal = normal; this.distance = distance;
		}
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
	}
}
