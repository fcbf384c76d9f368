using UnityEngine;
//Special scritp to give this particle system a little bit of life.
public class EnergyPortalParticleScript : MonoBehaviour {
	private Vector3 destinationPosition;
	private float speed;

	void Awake () {
		// Current position is the target; OnEnable, which runs next, offsets the object up to 60
		// units away once, and it is eased back in at a random 2 to 6 rate.
		destinationPosition=transform.position;
		speed = Random.Range(2f,6f);
	}

	void OnEnable () {
		destinationPosition=transform.position;
		transform.position += new Vector3 (Random.Range(-60,60),Random.Range(-60,60));
		speed = Random.Range(2f,6f);
	}

	void Update () {
		transform.position = Vector3.Lerp (transform.position, destinationPosition, Time.deltaTime * speed);
	}
}
