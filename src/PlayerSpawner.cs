/*
 * Spawns the selected character when the scene loads. Awake maps the name stored under the
 * Character key in PlayerPrefs to one of the character prefabs, then instantiates it at the
 * spawner, either immediately or after delayToSpawn seconds. In BodyGuard mode it adds the buddy
 * prefab. The spawner's own sprite, if any, is hidden.
 */
using UnityEngine;
using System;

public class PlayerSpawner : MonoBehaviour {
	public GameObject lillithPrefab;
	public GameObject alienPrefab;
	public GameObject robotPrefab;
	public GameObject dudePrefab;
	public GameObject scientistPrefab;
	public GameObject colonelPrefab;
	public GameObject buddytoSpawn;
		
	private GameObject playerToSpawn;
	private ChallengeManager manager;
	public float delayToSpawn;
	private void Awake () {
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();
		setActiveCharacter ();
		if (delayToSpawn > 0) {
				Invoke("spawnPlayer",delayToSpawn);
		} else {

				// An unmatched or missing name leaves playerToSpawn null, so the Lillith prefab is
				// used.
				if(playerToSpawn == null){
						playerToSpawn = lillithPrefab;
				}
				Instantiate (playerToSpawn, transform.position, Quaternion.identity);

				if (manager.selectedMode == ChallengeManager.LevelMode.BodyGuard) {
						Instantiate (buddytoSpawn, transform.position, Quaternion.identity);
				}
		}
				if (GetComponent<SpriteRenderer> ()) {
						GetComponent<SpriteRenderer> ().enabled = false;
				}
	}

		/// <summary>
		/// Delayed path run by Invoke; it repeats the immediate branch of Awake.
		/// </summary>
		private void spawnPlayer(){
				if(playerToSpawn == null){
						playerToSpawn = lillithPrefab;
				}
				Instantiate (playerToSpawn, transform.position, Quaternion.identity);
				
				if (manager.selectedMode == ChallengeManager.LevelMode.BodyGuard) {
						Instantiate (buddytoSpawn, transform.position, Quaternion.identity);
				}
		}

	private void setActiveCharacter() {
		string character = PlayerPrefs.GetString ("Character");
		Debug.Log ("the selected character is " + character);

		// These are independent checks, not else-if, so if two constants matched, the later one
		// would win.
		if (character.Equals (CharSelectionScript.Lillith)) {
			playerToSpawn = lillithPrefab;
		}
		if (character.Equals (CharSelectionScript.Alien)) {
			playerToSpawn = alienPrefab;
		}
		if (character.Equals (CharSelectionScript.Robot)) {
			playerToSpawn = robotPrefab;
		}
		if (character.Equals (CharSelectionScript.Dude)) {
			playerToSpawn = dudePrefab;
		}
		if (character.Equals (CharSelectionScript.Scientist)) {
			playerToSpawn = scientistPrefab;
		}
		if (character.Equals (CharSelectionScript.Colonel)) {
			playerToSpawn = colonelPrefab;
		}

	}
}
