/*
 * Throws away a discarded weapon. It detaches from its holder, flies off while falling, spinning
 * and fading, and is destroyed after 0.8 seconds.
 */
using UnityEngine;

public class WeaponThrow : MonoBehaviour {
	int direction;
	SpriteRenderer render;
	float alpha;

	private float verticalSpeed = 1f;
	private float horizontalSpeed = 1f;
	
	void Start () {
		transform.parent = null;
		Invoke("Kill", 0.8f);
		render = GetComponent<SpriteRenderer>();
		// With an x scale of 1, direction is -1 and horizontalSpeed starts at -1, so the
		// subtraction in Update moves the weapon toward +x.
		direction = -(int)render.transform.localScale.x;
		
		horizontalSpeed *= direction;
		alpha = 1f;
	}

	void Update () {
		verticalSpeed -= 4 *Time.deltaTime;
		horizontalSpeed = Mathf.Lerp(horizontalSpeed, 0f, Time.deltaTime);
		alpha = Mathf.Lerp(alpha, 0f, Time.deltaTime);
		render.color = new Color(render.color.r,render.color.g,render.color.b,alpha);
		transform.position = new Vector2(transform.position.x - horizontalSpeed, transform.position.y + verticalSpeed);
		// A steady spin of about 229 degrees (4 radians) a second.
		transform.Rotate(0f,0f,229f*Time.deltaTime*direction);
	}
	
	void Kill () {
		Destroy(gameObject);
	}
}
