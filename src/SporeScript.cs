/*
 * Spore projectile that returns to its pool after a random lifetime within timeToLive, or at once
 * when it touches the player, shaking the camera either way.
 */
using UnityEngine;

public class SporeScript : MonoBehaviour {

	public Vector2 timeToLive;

	bool firstImpact;

	ExplosionPooler pooler;
	
	void Awake() {
		pooler = GameObject.Find("EnemyExplosionPool").GetComponent<ExplosionPooler>();
	}

	void OnEnable() {

		Invoke("killIt",Random.Range(timeToLive.x, timeToLive.y));
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void killIt() {

		GetComponent<ScreenShake>().setCameraShake();

		gameObject.Recycle();

		// Cancels the pending timed kill so it cannot fire again later.
		CancelInvoke();
	}

	void OnTriggerEnter2D(Collider2D info) {

		if(info.gameObject.CompareTag("Player")) {
			killIt();
		}
	}

	void OnCollisionEnter2D(Collision2D info) {

		if(info.gameObject.CompareTag("Player")) {
			killIt();
		}
	}
}
