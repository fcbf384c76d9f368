/*
 * Moves a flyer diagonally at a steady speed with no gravity, starting in a random horizontal
 * direction. When it hits a surface, the axis whose hit normal is exactly 1 or -1 flips. Awake
 * subscribes that bounce handler to the controller's collision event, and Update eases the
 * velocity toward the current direction.
 */
using UnityEngine;

public class BasicFlyingScript : MonoBehaviour {

	public float gravity;
	public float runSpeed;
	private Vector2 direction;
	private CharacterController2D controller;

	public LayerMask platformMask = 0;

	void Awake () {
		controller = GetComponent<CharacterController2D> ();

				direction.x = 1;
				direction.y = -1;
		// The range is shifted to be signed so its sign gives -1 or 1, a random horizontal start.
		int result = Random.Range(0,65535) - 32768;
		result = (result < 0) ? -1 : 1;
		direction.x = result;
		transform.localScale = new Vector3 (direction.x, transform.localScale.y, transform.localScale.z);
		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;

	}

		void Update() {
				Vector3 velocity = controller.velocity;
				// Velocity targets the negated direction: with direction.y starting at -1, the y
				// target is +runSpeed, so the flyer first rises.
				velocity.x = Mathf.Lerp(velocity.x, -direction.x * runSpeed, Time.deltaTime);
				velocity.y = Mathf.Lerp(velocity.y, -direction.y * runSpeed, Time.deltaTime);
				
				controller.move( velocity * Time.deltaTime );
		}

		void onTriggerEnterEvent (Collider2D col)
		{
		}

		void onControllerCollider (RaycastHit2D hit)
		{
				// Only axis-aligned normals count, so a hit on a slope flips nothing.
				if (hit.normal.y == 1f || hit.normal.y == -1f){
						direction.y *= -1;
				}
				if (hit.normal.x == 1f || hit.normal.x == -1f){
						direction.x *= -1;
						transform.localScale = new Vector3 (direction.x, transform.localScale.y, transform.localScale.z);
				}
		}
}
