/*
 * Pooled floating text that rises 80 units per second and returns itself to its pool 0.6 seconds
 * after each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour 
{
	void OnEnable()
	{
		Invoke("Reset", 0.6f);
	}

	// Update is called once per frame
	void Update ()
	{
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 80 * Time.deltaTime);
	}

	void Reset()
	{
		GetComponent<RecycleScript> ().Clean ();
	}
}
