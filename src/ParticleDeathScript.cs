using UnityEngine;

/// <summary>
/// One particle of the player's death burst: flies along its direction and is destroyed after ttl
/// seconds.
/// </summary>
public class ParticleDeathScript : MonoBehaviour {

	public float speed = 60f;
	public float ttl = 1f;
	private Vector3 direction;

	void Start () {
		Destroy(gameObject, ttl);
	}

	public void SetDirection (Vector2 dir) {
		direction = dir.normalized;
	}

	void Update () {
		transform.position += direction * speed * Time.deltaTime;
	}
}
