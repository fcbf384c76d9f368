// Stand-in for the Unity engine (UnityEngine): 2D rigid bodies moved by the physics step.
namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		Vector2 v;
		bool awake = true;
		internal Vector2 force;
		public float mass { get; set; } = 1f;
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }

		public Vector2 velocity {
			get => v;
			set { v = value; if (value.x != 0f || value.y != 0f) awake = true; }
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
			awake = true;
			if (mode == ForceMode2D.Impulse) v = new Vector2(v.x + force.x / mass, v.y + force.y / mass);
			else this.force = new Vector2(this.force.x + force.x, this.force.y + force.y);
		}

		// As in Box2D, a body put to sleep loses its velocity and pending forces.
		public void Sleep() { awake = false; v = new Vector2(0f, 0f); force = new Vector2(0f, 0f); }
		public void WakeUp() { awake = true; }
		public bool IsAwake() => awake;
	}
}
