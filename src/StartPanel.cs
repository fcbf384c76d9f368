/*
 * Starts a challenge from the briefing panel, either by the button or by any button on a connected
 * InControl device. It sets the manager's playing flag, starts recording, starts the player and
 * removes the brief. Enemy portals open 0.9 seconds later. The start button is disabled for the
 * first 0.6 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour {

	ChallengeManager manager;
	public Button buton;

	void Awake () {
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();

		if(buton != null){
			buton.enabled =false;
			// Invoke calls the method by name, so "EnableButton" must match the method's name
			// exactly.
			Invoke("EnableButton",.6f);	
		}
	}
	public void StartGame(){
		// Setting isGamePlaying first also stops Update from calling StartGame again on later
		// frames.
		manager.isGamePlaying = true;
		Everyplay.StartRecording();
		GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerScript> ().StartPlayer ();
		manager.RemoveBriefPanel ();
		if (manager.isTutorial) {
			GameObject.Find("InstructionsDisplay").GetComponent<Tutorial>().setMessage(GameObject.Find("InstructionsDisplay").GetComponent<Tutorial>().moveMessage,Tutorial.TutorialState.MOVE,2f);
		}
		// Enemy portals open 0.9 seconds after the game starts.
		Invoke ("StartEnemies", .9f);

	}

	void Update(){
		if(!manager.isGamePlaying){
			// Checks for devices first, so ActiveDevice is read only when at least one device is
			// connected.
			if(InControl.InputManager.Devices.Count>0){
				if(InControl.InputManager.ActiveDevice.AnyButton.IsPressed){
					StartGame();
				}
			}
		}
	}

	public void StartEnemies(){
		manager.EnableEnemyPortals ();
	}

	private void EnableButton(){
		buton.enabled =true;
	}
}
