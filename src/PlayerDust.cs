/*
 * Holds four dust effect prefabs, creates a pool of one for each in Start, and spawns one at a
 * given position on request. PlayerScript calls the jump, double jump and landing versions.
 */
using UnityEngine;

public class PlayerDust : MonoBehaviour {	// this script is based in the Guide to Particle Systems by unity http://unity3d.com/learn/tutorials/modules/intermediate/graphics/particle-systems

	public GameObject jumpLand;
	public GameObject doubleJump;
	public GameObject landing;
	public GameObject teleport;

	void Start () {
		jumpLand.CreatePool (1);
		doubleJump.CreatePool (1);
		landing.CreatePool (1);
		teleport.CreatePool (1);

	}

		void Update () {
	}

	public void GenerateLandJump(Vector3 position) {
			jumpLand.Spawn (position);
}
	public void GenerateDoubleJump(Vector3 position) {
		doubleJump.Spawn (position);
	}
	public void GenerateLandingDust(Vector3 position) {
		landing.Spawn (position);
	}

	public void GenerateTeleportDust(Vector3 position) {
		teleport.Spawn (position);
	}

}
