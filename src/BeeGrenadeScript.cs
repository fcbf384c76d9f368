/*
 * Drives a pooled grenade. Each enable schedules its explosion after timeToLive and a size flicker
 * from 80 percent of that time, and pushes it down by impulseY; addImpulseinX adds a sideways push
 * when called. Touching the player, or a wall when ShouldImpacOnWalls is set, explodes it early
 * through killIt, which shakes the camera, spawns a pooled explosion and recycles the object.
 */
using UnityEngine;

public class BeeGrenadeScript : MonoBehaviour {
		public bool ShouldImpacOnWalls = true;
		public float timeToLive;
		public float speed;
		public float impulseX;
		public float impulseY;
		private float direction = 1;
		private bool firstImpact=false;
		private ExplosionPooler pooler;
		private bool detonate = false;
		public ChallengeManager manager;
		void Awake () {
				pooler = GameObject.Find ("EnemyExplosionPool").GetComponent<ExplosionPooler> ();
				manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();
				direction = 1;
	}

		void OnEnable () {
				detonate = false;
				Invoke ("killIt", timeToLive);
				Invoke ("GrowShrink", timeToLive * .8f);
				transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale.z);
				transform.GetComponent<Rigidbody2D>().AddForce(-Vector2.up * impulseY,ForceMode2D.Impulse);
		}
		
		public void killIt(){
			GetComponent<ScreenShake>().setCameraShake();
				pooler.GenerateExplosion (transform.position, 2);
				// Clears the pending killIt and GrowShrink calls so an early explosion leaves
				// nothing scheduled on the recycled object.
				CancelInvoke ();
				StopAllCoroutines ();
				gameObject.Recycle ();
		}

		public void addImpulseinX(int direction){
				transform.GetComponent<Rigidbody2D>().AddForce(Vector2.right * impulseX * direction,ForceMode2D.Impulse);
		}

		private void GrowShrink(){
				detonate = true;
		}

		private void Update () {
				if (detonate) {
						// Alternates between scale 1 and 1.6 every frame once detonate is set,
						// which also overwrites the x flip set in OnEnable.
						transform.localScale = transform.localScale == new Vector3 (1.6f, 1.6f, 1.6f)? new Vector3 (1f, 1f, 1f) : new Vector3 (1.6f, 1.6f, 1.6f);
				}
				// On a won game, leftover grenades are recycled with no explosion.
				if (manager.isGameDone && !manager.isGameFailed) {
						gameObject.Recycle ();
				}
	}

		private void OnTriggerEnter2D(Collider2D info){
				if (info.gameObject.CompareTag("Player")) {
						killIt ();
				} else if (info.gameObject.CompareTag("Wall") && ShouldImpacOnWalls) {
						killIt ();
				} 
		}
		
		private void OnCollisionEnter2D(Collision2D info){
				if (info.gameObject.CompareTag("Player")) {
						killIt ();
				} else if (info.gameObject.CompareTag("Wall") && ShouldImpacOnWalls) {
						killIt ();
				} 
		}
}
