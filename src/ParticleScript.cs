/*
 * Every frame spawns one pooled particle at this object's position, shifted up to 3 units up or
 * down and given a random roll.
 */
using UnityEngine;

public class ParticleScript : MonoBehaviour {
	public GameObject particles;

	void Awake () {
		particles.CreatePool(10);	
	}

	void Update () {
		SpawnParticle();
	}

	private void SpawnParticle(){
		particles.Spawn(transform.position + new Vector3(0,Random.Range(-3f,3f),0),Quaternion.Euler(transform.rotation.eulerAngles + Vector3.forward * Random.Range(-180,180)));
	}

}
