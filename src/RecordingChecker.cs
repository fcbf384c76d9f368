/*
 * Deactivates this object on enable unless the Map's ChallengeManager reports a recording both
 * started and stopped.
 */
using UnityEngine;

public class RecordingChecker : MonoBehaviour {

	private void OnEnable () 
	{
		ChallengeManager chm = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		
		if ( !chm.recordingStarted ||  !chm.recordingStopped )
			gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}
}
