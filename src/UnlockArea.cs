/*
 * Makes the button clickable only when the required level's PlayerPrefs key holds 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockArea : MonoBehaviour {
	
	public string levelNeededToUnlock;

	void Awake()
	{
		if (PlayerPrefs.GetInt (levelNeededToUnlock) == 1) {
			GetComponent<Button> ().interactable = true;
		} else {
			GetComponent<Button> ().interactable = false;
		}

	}
	
	
}
