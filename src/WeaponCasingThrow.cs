/*
 * Animates an ejected casing that drifts sideways, arcs under a falling vertical speed, spins and
 * fades, then goes back to its pool after 1.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class WeaponCasingThrow : MonoBehaviour {
	
	private int direction;
	private SpriteRenderer render;
	private float alpha;
	private RecycleScript recycle;
	public float verticalSpeed = 1f;
	public float horizontalSpeed = 1f;

	void OnEnable () {
		Invoke("Kill", 1.2f);
		render = GetComponent<SpriteRenderer>();
		recycle = GetComponent<RecycleScript>();
		alpha = 1f;
		StartCoroutine(UpdateCasing());
	}

	/// <summary>
	/// Shoot passes the parent's x scale, so the casing starts at a sideways speed of plus or minus
	/// 1 per step and spins the same way.
	/// </summary>
	public void SetDirection(int x){
		direction = x;
		horizontalSpeed = direction;
	}
	
	IEnumerator UpdateCasing () {
		while(true){
				verticalSpeed -= 4 *Time.deltaTime;
				horizontalSpeed = Mathf.Lerp(horizontalSpeed, 0f, Time.deltaTime);
				alpha = Mathf.Lerp(alpha, 0f, Time.deltaTime);
				render.color = new Color(render.color.r,render.color.g,render.color.b,alpha);
				transform.position = new Vector2(transform.position.x + horizontalSpeed, transform.position.y + verticalSpeed);
				// A steady spin of about 229 degrees (4 radians) a second.
				transform.Rotate(0f,0f,229f*Time.deltaTime*direction);
				yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	void Kill () {
		StopCoroutine(UpdateCasing());
		// OnEnable does not reset verticalSpeed, so it is restored here before the casing returns
		// to the pool for reuse.
		verticalSpeed = 1f;
		alpha = 1f;
		recycle.Clean();
	}
}
