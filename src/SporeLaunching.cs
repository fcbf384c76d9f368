using UnityEngine;

/// <summary>
/// Pools 10 spores and calls launchSpore every 2 s, starting 2 s after enable, until disabled.
/// </summary>
public class SporeLaunching : MonoBehaviour {

	public GameObject spore;
	
	public float maxHeight;
	
	Transform player;

	void Awake() {

		player = GameObject.FindGameObjectWithTag("Player").transform;

		spore.CreatePool (10);

	}

	void OnEnable() {

		InvokeRepeating("launchSpore", 2, 2);
	
	}

	void OnDisable() {

		CancelInvoke("launchSpore");
	}

	void launchSpore() {
		spore.Spawn (transform.position).GetComponent<Rigidbody2D> ().velocity = calculateVelocity ();
	}

	/// <summary>
	/// Ballistic estimate toward the player, using the angle of the direct line and the 3D
	/// Physics.gravity magnitude. The final velocity is scaled by 20.
	/// </summary>
	Vector2 calculateVelocity() {

		Vector3 targetPos = player.position - transform.position;

		float targetY = targetPos.y;

		targetPos.y = 0;

		float targetMag = targetPos.magnitude;

		float angle = Mathf.Atan2((player.position.y - transform.position.y),(player.position.x - transform.position.x));

		 // Calculate where to aim dart along Y-axis
        targetPos.y = targetMag * Mathf.Tan(angle);
        // Vertical distance to target.
        targetMag += targetY / Mathf.Tan(angle);
        // Calculate the velocity magnitude required to hit the target at the given arc angle.
        float vel = Mathf.Sqrt(targetMag * Physics.gravity.magnitude / Mathf.Sin(2 * angle));

		return vel * targetPos.normalized * 20;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
