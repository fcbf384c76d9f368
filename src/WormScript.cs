/*
 * Ground enemy that walks in a random direction, falls under gravity, turns around on hitting a
 * wall and jumps when a ray ahead of it finds no floor. direction is kept as -1 or 1 and mirrored
 * into the x scale, and movement runs opposite to it.
 */
using UnityEngine;
using System.Collections;

public class WormScript : MonoBehaviour {

	public float runSpeed;
	public float jumpHeight;
	
	RaycastHit2D floorCheck;
	
	Sprite sprite;
	
	float direction;
	
	CharacterController2D controller;
	
	public float gravity = -25f;
	
	public LayerMask platformMask = 0;

	void Awake() {

		controller = GetComponent<CharacterController2D>();
		sprite = GetComponent<SpriteRenderer>().sprite;

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;
	}

	void OnEnable() {

		// The shifted range of -32768 to 32766 is reduced to its sign, giving -1 or 1.
		int randomValue = Random.Range(0,65535) - 32768;

		randomValue = (randomValue < 0) ? -1 : 1;

		direction = randomValue;
		
		transform.localScale = new Vector3(direction,transform.localScale.y, transform.localScale.z);
		
		StartCoroutine(GroundCheck());
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	void Update() {

		Vector3 velocity = controller.velocity;
		
		velocity.x = Mathf.Lerp(velocity.x, -direction * runSpeed, Time.deltaTime);
		
		// apply gravity
		velocity.y += gravity * Time.deltaTime;
		
		controller.move(velocity * Time.deltaTime);
	}

	IEnumerator GroundCheck() {

		for(;;) {
			// The ray starts half a sprite width ahead in the walking direction and reaches one
			// sprite height down.
			Vector2 rayPosition = new Vector2(transform.position.x + (sprite.bounds.size.x/2 * -transform.localScale.x), transform.position.y);

			floorCheck = Physics2D.Raycast(rayPosition,-Vector2.up,sprite.bounds.size.y, platformMask);

			if(floorCheck.collider == null && controller.isGrounded) {

				Vector3 _velocity = controller.velocity;

				if( (controller.isGrounded) ) {
					// Launch speed for the jump height: with jumpHeight 1 and gravity -25 it is
					// about 7.07, giving a velocity of about 35 sideways and 57 up.
					_velocity.y = Mathf.Sqrt( 2f * jumpHeight * -gravity );
				}

				controller.velocity.x = (_velocity.y) * 5 * -direction;
				controller.velocity.y = (_velocity.y) * 8;

			}

			Debug.DrawRay(rayPosition,Vector3.down * sprite.bounds.size.y,Color.cyan);

			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

		
	
	void onTriggerEnterEvent( Collider2D col )
	{
	}
	
	
	void onControllerCollider( RaycastHit2D hit )
	{
		// bail out on plain old ground hits cause they arent very interesting
		if( hit.normal.y == 1f )
			return;
		
		// Only straight side hits reverse the worm.
		if(hit.normal.x == 1 || hit.normal.x == -1) {
			direction *= -1;
			transform.localScale = new Vector3(direction,transform.localScale.y, transform.localScale.z);

		}
	}

}
