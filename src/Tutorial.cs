/*
 * Shows tutorial instructions and unlocks player abilities step by step, but only when the map's
 * ChallengeManager is marked as a tutorial. Otherwise the object switches itself off in Awake.
 * setMessage sets the localized text and schedules SlidePanel. SlidePanel freezes game time,
 * darkens the fade element and slides the panel in. RemoveMessage reverses each of those three
 * steps. The activate methods set permission flags on the same ChallengeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Tutorial : MonoBehaviour {

	public enum TutorialState{
		NONE,MOVE,JUMP,CAPSULE,SHOOT,DONE
	}

	public TutorialState currentState;

	public TutorialState nextState;

	[Multiline]
	public string moveMessage;
	[Multiline]
	public string jumpMessage;
	[Multiline]
	public string capsuleMessage;
	[Multiline]
	public string shootMessage;
	[Multiline]
	public string finishedMessage;
	Text instructionsText;
	Animator instructionsPanel;
	ChallengeManager manager;


	void Awake(){
		instructionsText = GameObject.Find("InstructionText").GetComponent<Text>();
		instructionsPanel = GameObject.Find("InstructionsPanel").GetComponent<Animator>();
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		currentState = TutorialState.NONE;
		if(!manager.isTutorial){
			gameObject.SetActive(false);
			return;
		}
	}

	public void setMessage(string message,TutorialState tutState,float delay = 2f){
		// currentState only takes this value when SlidePanel runs, not at this call.
		nextState = tutState;
		instructionsText.text = LanguageManager.Instance.GetTextValue(message);
		// Invoke runs on scaled time, so if time is frozen when this is called, the slide-in waits
		// until RemoveMessage sets timeScale back to 1.
		Invoke("SlidePanel",delay);
	}

	private void SlidePanel(){
		// The game stays paused until RemoveMessage is called.
		Time.timeScale=0;
		currentState = nextState;
		GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0.8f);
		instructionsPanel.Play("InstructionsSlideIn");
	}

	public void RemoveMessage(){
		Time.timeScale=1;
		GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,0f);
		instructionsPanel.Play("InstructionsSlideOut");
	}

	public void activateMovement(){
		manager.canMove =true;
	}

	public void activateJumping(){
		manager.canJump = true;
	}

	public void activateShooting(){
		manager.canShoot = true;
	}

	public void activatePortal(){
		manager.activatePortal();
	}


}
