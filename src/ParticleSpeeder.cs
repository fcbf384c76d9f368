/*
 * Gives a particle a random constant vertical acceleration each time it is enabled.
 */
using UnityEngine;

public class ParticleSpeeder : MonoBehaviour 
{

    private float randomValue;
    private float speedFactor;
    private Vector3 speed;
	void OnEnable() 
    {
        speed = Vector3.zero;
        // The integer Range excludes its maximum, so this is -1, 0 or 1: fall, hold, or rise.
        randomValue = Random.Range(-1, 2);
	}
	
	// Update is called once per frame
	void Update () 
    {
        speed.y += randomValue * Time.deltaTime;
        // Speed is added per frame without deltaTime, so the drift depends on frame rate.
        this.transform.position += speed;
	}
}
