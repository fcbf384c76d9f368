using UnityEngine;

public class EarthRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Turns one degree per second around Y, regardless of frame rate.
        transform.Rotate(0, Time.deltaTime, 0);
	}
}
