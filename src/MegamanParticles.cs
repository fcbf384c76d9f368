using UnityEngine;

public class MegamanParticles : MonoBehaviour {	// this script is based in the Guide to Particle Systems by unity http://unity3d.com/learn/tutorials/modules/intermediate/graphics/particle-systems

	public GameObject particleType;
	public GameObject initialParticle;
	public int poolSize;
			
	void Awake () {
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Death burst: eight particles 45 degrees apart.
	/// </summary>
	public void GenerateParticles() {
		Instantiate (initialParticle, transform.position, transform.rotation);
		for(int i = 0; i < 360; i=i+45){
			Vector2 dir = new Vector2(Mathf.Cos(Mathf.Deg2Rad * i),Mathf.Sin( Mathf.Deg2Rad * i));
			GameObject particleInstance = Instantiate(particleType, transform.position, transform.rotation) as GameObject;
			particleInstance.GetComponent<ParticleDeathScript>().SetDirection(dir);
		}
	}
}
