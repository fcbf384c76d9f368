/*
 * Turns on-screen button input into player actions and steps the tutorial forward. The handlers
 * record held state or fire a jump, and Update repeats movement and shooting every frame while the
 * game is playing and unpaused. Each action is gated by a ChallengeManager flag. In the tutorial,
 * the first attempt in the matching state grants that flag, and the move and jump steps also set
 * the next message. Tutorial controls start dimmed and return to full opacity as their state is
 * reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirtualControllerManager : MonoBehaviour {

	private PlayerScript playerScript;
	[HideInInspector]
	public Shoot shootingScript;
	private ChallengeManager manager;
	private bool left,right,shoot;
    private Tutorial tutorial;

	void Start () {
        InitControllers();
	   
	}

    void InitControllers()
    {
        // Objects tagged Map and Player must exist when Start runs. The tutorial field is assigned
        // only in tutorial mode.
        manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
        shootingScript = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Shoot>();
        if (manager.isTutorial)
        {
            tutorial = GameObject.Find("InstructionsDisplay").GetComponent<Tutorial>();
            transform.Find("Left").GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            transform.Find("Right").GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            transform.Find("Jump").GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
            transform.Find("Shoot").GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
        }
    }

	void Update () {
				// Held buttons act only while the game plays and time runs. The flags stay set, so
				// actions resume once both conditions hold again.
				if (!manager.isGamePlaying || Time.timeScale <= 0) {
						return;
				}

				if (left) {
						MoveLeft ();
				}

				if (right) {
						MoveRight ();
				}

				if (shoot) {
						Shoot ();
				}

                if (manager.isTutorial)
                {
                    if (tutorial.currentState == Tutorial.TutorialState.MOVE)
                    {
                        transform.Find("Left").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        transform.Find("Right").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                    if (tutorial.currentState == Tutorial.TutorialState.JUMP)
                    {
                        transform.Find("Jump").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                    if (tutorial.currentState == Tutorial.TutorialState.SHOOT)
                    {
                        transform.Find("Shoot").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                }
	}

	/// <summary>
	/// Unlike moving and shooting, a jump fires once per call rather than from Update, so it checks
	/// game state itself. The first jump in the jump step also marks a weapon as waiting for
	/// pickup.
	/// </summary>
	public void SetJump()
	{
        if (!manager.isGamePlaying)
        {
            return;
        }
		if (playerScript != null) {
            if (manager.canJump)
            {
                playerScript.DoJump();
            }
            else if (tutorial.currentState == Tutorial.TutorialState.JUMP && Time.timeScale > 0)
            {
                tutorial.setMessage(tutorial.capsuleMessage, Tutorial.TutorialState.CAPSULE, 2);
                playerScript.DoJump();
                manager.canJump = true;
                manager.isWeaponWaitingPickup = true;
            }
				}
	}

	public void SetMoveLeft(bool val){
		left = val;
	}

	public void SetMoveRight(bool val){
		right = val;
	}

	public void SetShoot(bool val){
		shoot = val;
		// Releasing the button clears keepShooting, which Shoot sets again every frame while the
		// button is held.
		if(!shoot && shootingScript != null){
			shootingScript.player.keepShooting = false;
		}
	}

	void Shoot(){
		if(playerScript != null && shootingScript != null){
            if (manager.canShoot)
            {
                // In the shoot step, the first shot grants canShoot without changing the tutorial
                // message.
                shootingScript.shoot();
            }
            else if (tutorial.currentState == Tutorial.TutorialState.SHOOT)
            {
                shootingScript.shoot();
                manager.canShoot = true;
            }
			shootingScript.player.keepShooting = true;
		}
	}

	void MoveLeft(){
		if (playerScript != null) {
            if (manager.canMove)
            {
                playerScript.MoveLeft();
            }
            else if (tutorial.currentState == Tutorial.TutorialState.MOVE && Time.timeScale > 0)
            {
                tutorial.setMessage(tutorial.jumpMessage, Tutorial.TutorialState.JUMP, 2);
                manager.canMove = true;
                playerScript.MoveLeft();
            }
				}

	}

	void MoveRight(){
		if (playerScript != null) {
            if (manager.canMove)
            {
                playerScript.MoveRight();
            }
            else if (tutorial.currentState == Tutorial.TutorialState.MOVE && Time.timeScale > 0)
            {
                tutorial.setMessage(tutorial.jumpMessage, Tutorial.TutorialState.JUMP, 2);
                manager.canMove = true;
                playerScript.MoveRight();
            }
				}

	}
}
