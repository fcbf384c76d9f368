/*
 * Portal trigger that moves any Enemy-tagged collider to a randomly chosen destination, plays the
 * portal animation and spawns the optional teleport effect there. In PortalTouch mode each entry
 * also counts toward the manager's limit and fails the level once that limit is reached, and the
 * entering object is remembered so it is sent away again when it leaves the trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeleportScript : MonoBehaviour {

	public List<GameObject> destination;

	public GameObject teleport;

	ChallengeManager manager;

	Animator _animator;

	GameObject triggered;

	void Awake() {

		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();

		_animator = GetComponent<Animator>();

		if(teleport != null) {
			teleport.CreatePool (1);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter2D(Collider2D info) {

		if(!info.gameObject.CompareTag("Player") && info.gameObject.CompareTag("Enemy")) {

			Debug.LogWarning("the collider is " + info.name);

			if(manager.selectedMode == ChallengeManager.LevelMode.PortalTouch) {

				triggered = info.gameObject;

				manager.currentPortalTouches++;
				Debug.LogWarning("current portal touches " + manager.currentPortalTouches);

				if(manager.currentPortalTouches >= manager.portalTouches) {
					manager.setFailedLevelByKill();
				}

				// Random.Range with integers excludes the upper bound, so each destination is
				// equally likely; the list must not be empty.
				GameObject g = destination[Random.Range(0,destination.Count)];

				info.gameObject.transform.position = g.transform.position;  	

				_animator.Play(Animator.StringToHash("PortalTeleporting"));
				
				if(teleport != null) {
					teleport.Spawn(g.transform.position);
				}
			} else {
				GameObject g = destination[Random.Range(0,destination.Count)];

				_animator.Play(Animator.StringToHash("PortalTeleporting"));

				info.gameObject.transform.position = g.transform.position;  	

				if(teleport != null) {
					teleport.Spawn(g.transform.position);
				}
			}	
		}
	}

	void OnTriggerExit2D(Collider2D info) {

		// triggered is only set in PortalTouch mode, so in other modes leaving the portal does
		// nothing.
		if(info.gameObject == triggered) {

			Debug.LogWarning("The triggered on exit is " + triggered.name);
			GameObject g = destination[Random.Range(0,destination.Count)];
			info.gameObject.transform.position = g.transform.position;  	
			_animator.Play(Animator.StringToHash("PortalTeleporting"));
			if(teleport != null) {
				teleport.Spawn(g.transform.position);
			}
		}
	}
}
