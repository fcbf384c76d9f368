/*
 * Emits blood through a ParticleSystem and spawns orbs from a pool of 20 created in Awake.
 */
using UnityEngine;

public class BloodPool : MonoBehaviour {	// this script is based in the Guide to Particle Systems by unity http://unity3d.com/learn/tutorials/modules/intermediate/graphics/particle-systems

	public GameObject particleType;
	public GameObject orb;
	public ParticleSystem bloodPS;
	
	void Awake () {
		orb.CreatePool (20);
	}

	public void GenerateParticles(Transform trans, int direction, int particleCount = 30) {
		for(int i = 0; i < particleCount; i++){
				
				// Each particle gets a random velocity of up to 100 on each axis and a random size
				// from 2 to 6.
				bloodPS.Emit ( trans.position, new Vector3 (Random.Range (-100, 100), Random.Range (-100, 100), 0), Random.Range(2f,6f), bloodPS.startLifetime, bloodPS.startColor);
		}
	}

		public void GenerateOrbs(Transform trans, int direction, int particleCount = 1) {
				GameObject orbInstance = orb.Spawn(trans.position, trans.rotation);	
				// lifeValue is the orb's worth; PlayerScript turns it into lifeValue times 10
				// shield points.
				orbInstance.GetComponent<OrbScript> ().lifeValue = particleCount;
	}
}
