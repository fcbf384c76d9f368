/*
 * Spins its object about the z axis, 10 degrees each frame.
 */
using UnityEngine;

public class RotationScript : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {

		transform.Rotate (Vector3.forward, 10);
	}
}
