/*
 * Animates a pooled blood sprite. Each enable picks random speeds, spin and scale, starts the Fade
 * coroutine and schedules Kill at 0.8 seconds; Kill resets the fields and hands the object to
 * RecycleScript.Clean.
 */
using UnityEngine;
using System.Collections;

public class BloodParticle : MonoBehaviour {
	
	private int direction;
	private SpriteRenderer render;
	private float verticalSpeed = 1;
	private float horizontalSpeed = 1;
	private float alpha;
	private float rotationSpeed;
	private RecycleScript recycle;

	private void Awake(){
		render = GetComponent<SpriteRenderer> ();
		recycle = GetComponent<RecycleScript> ();
	}

	private void OnEnable () {
		Invoke ("Kill", .8f);
		alpha = 1;
		rotationSpeed = Random.Range (5f, 20f);
		horizontalSpeed = Random.Range (-2f, 2f);
		verticalSpeed = Random.Range (-1f, 3f);
		direction = Random.Range (-1, 1);
		float newScale = Random.Range(.5f,2f);
		render.transform.localScale = new Vector3 (newScale, newScale, newScale);
		StartCoroutine (Fade());
	}

	private IEnumerator Fade(){
		while (true) {
			// Speeds are added to position once per step, in units per step. Vertical speed drops
			// by 4 per second, so a start of 3 turns downward after about 0.75 seconds.
			verticalSpeed -= 4 * Time.deltaTime;
			horizontalSpeed = Mathf.Lerp (horizontalSpeed, 0, Time.deltaTime);
			alpha = Mathf.Lerp (alpha, 0f, Time.deltaTime);
			transform.position = new Vector2 (transform.position.x + horizontalSpeed, transform.position.y + verticalSpeed);
			yield return new WaitForSeconds (Time.deltaTime);
		}
	}


	private void Kill(){
		alpha = 1;
		recycle.Clean ();
		verticalSpeed = 0;
		horizontalSpeed = 0;
		direction = 0;
		render.transform.localScale = new Vector3 (1f,1f,1f);
		StopCoroutine (Fade ());
	}
}
