/*
 * Moves a ground enemy sideways under gravity, choosing a random side on each enable and reversing
 * whenever the CharacterController2D hits a vertical surface.
 */
using UnityEngine;
public class FleaScript : MonoBehaviour {

	private float direction;
	private CharacterController2D controller;

	private void Awake()
	{

		controller = GetComponent<CharacterController2D> ();
		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;
	}

	private void OnEnable()
	{
		// Range(0, 65535) yields 0 to 65534; after subtracting 32768, values 1 to 32766 give 1 and
		// all others give -1.
		int randomValue = Random.Range (0, 65535) - 32768;
		randomValue = (randomValue > 0) ? (1) : (-1);
		direction = randomValue;
		transform.localScale =new Vector3 (direction, transform.localScale.y, transform.localScale.z);
	}

	private void OnDisable()
	{
	}
	public float runSpeed;
	public float gravity = -25f;
	public LayerMask platformMask = 0;
	void Update()
	{
		Vector3 _velocity;
		_velocity = controller.velocity;
		// Positive direction drives x velocity toward -runSpeed; lerping by deltaTime closes about
		// 1.7% of the gap per frame at 60 fps.
		_velocity.x = Mathf.Lerp (_velocity.x, -direction * runSpeed, Time.deltaTime);
		_velocity.y += gravity*Time.deltaTime;
		controller.move(_velocity * Time.deltaTime);
	}
	private void onTriggerEnterEvent(Collider2D col)
	{
	}

	private void onControllerCollider(RaycastHit2D hit)
	{
		// Floor contacts are ignored so landing never turns the flea.
		if (hit.normal.y == 1f)
			return;
		if (hit.normal.x == 1f || hit.normal.x == -1f) 
		{
			direction *= -1;
			transform.localScale =new Vector3 (direction, transform.localScale.y, transform.localScale.z);
		}
	}
}
