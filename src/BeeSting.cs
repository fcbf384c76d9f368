using UnityEngine;

/// <summary>
/// Attached component with no behaviour of its own.
/// </summary>
public class BeeSting : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
