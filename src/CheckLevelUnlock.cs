/*
 * Sets a level button's interactability from a PlayerPrefs flag keyed by levelName, where 1 means
 * unlocked and 0 means locked, unless the button is marked always active.
 */
using UnityEngine;

public class CheckLevelUnlock : MonoBehaviour {

	public string levelName;
	public bool isAlwaysActive;
	[HideInInspector]
	public bool isUnlocked;

	void Awake () {
		if (isAlwaysActive) {
			this.GetComponent<UnityEngine.UI.Button>().interactable = true;
		} else {
			// A level with no saved key is written as 0, so it starts locked and a key exists for
			// later reads.
			if(PlayerPrefs.HasKey(levelName)){
				checkLevelStatus();
			}else{
				PlayerPrefs.SetInt(levelName, 0);
				checkLevelStatus();
			}
			checkLevelStatus();
		}
	}

	private void checkLevelStatus() {

		// Stored values other than 0 or 1 match neither branch and leave the button's current
		// interactable state unchanged.
		if(PlayerPrefs.GetInt(levelName) == 1){
			this.GetComponent<UnityEngine.UI.Button>().interactable = true;
		}else if(PlayerPrefs.GetInt(levelName) == 0){
			this.GetComponent<UnityEngine.UI.Button>().interactable = false;
		}
	}
}
