/*
 * Moves a particle along a spiral around centerPos while its scale pulses. Each frame the angle
 * drops by maxMovement degrees and the radius by radiusDecayValue. The object is destroyed after
 * ttl seconds or once the radius reaches zero.
 */
using UnityEngine;

public class ParticleInitialScript : MonoBehaviour {
	public float radius;
	public float initialPosition;
	public float maxMovement;
	public float radiusDecayValue;
	public float ttl;
	public Vector3 centerPos;
	private Vector3 initialScale;
	
	private ChallengeManager manager;
	// Use this for initialization
	void Start () {
		initialScale = transform.localScale;
		// Converts polar to world position: radius 2 at 90 degrees lands 2 units straight above
		// centerPos.
		transform.position = new Vector2 (radius * Mathf.Cos(initialPosition * Mathf.Deg2Rad) + centerPos.x, radius * Mathf.Sin (initialPosition * Mathf.Deg2Rad) + centerPos.y);
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();
		Invoke ("KillIt", ttl);
	}
	// Update is called once per frame
	void Update () {
		initialPosition -= maxMovement;
		radius -= radiusDecayValue;
		transform.position = new Vector2 (radius * Mathf.Cos(initialPosition * Mathf.Deg2Rad) + centerPos.x, radius * Mathf.Sin (initialPosition * Mathf.Deg2Rad) + centerPos.y);
		transform.localScale = transform.localScale == initialScale ? Vector3.zero : initialScale;
		transform.localScale = new Vector3(Mathf.PingPong(Time.time*10, initialScale.x), Mathf.PingPong(Time.time*10, initialScale.y), Mathf.PingPong(Time.time*10, initialScale.z));
		if (manager.isGamePlaying) {
			// While the game is playing, the angular step doubles every frame, so the spiral
			// whirls faster and faster.
			maxMovement *= 2;
		}

		if (radius <= 0) {
			KillIt ();
		}
		
	}

	void KillIt(){
		Destroy (this.gameObject);
	}
}
