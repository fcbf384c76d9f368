/*
 * Turns player input into calls on the player's script each frame while the challenge is playing.
 * It uses a gamepad path when any InControl device is connected and a keyboard path otherwise.
 * Start caches the player script, the challenge manager, its pause panel and, in tutorial mode,
 * the tutorial display, and Update relies on these references. Both paths run in the same order:
 * pause, then horizontal movement or idle, then jump. While the manager's canMove or canJump flag
 * is off, the matching input acts only when the tutorial is at the step that teaches it; that
 * input then advances the tutorial and turns the flag on.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    PlayerScript playerScript;
    ChallengeManager manager;
    PausePanel pause;
    Tutorial tutorial;
    void Start()
    {
        // The player is found by the "Player" tag and the manager by the "Map" tag; Start runs
        // before the first Update, so both are set by the time input is read.
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
        manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
        pause = manager.pausePanel.GetComponent<PausePanel>();
        if (manager.isTutorial)
        {
            // The tutorial display is looked up only when the manager is in tutorial mode.
            tutorial = GameObject.Find("InstructionsDisplay").GetComponent<Tutorial>();
        }
    }
    void OnDisable()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        if (manager.isGamePlaying)
        {
            // With at least one device connected, every frame takes the gamepad path and the
            // keyboard branch is not read at all.
            if (InControl.InputManager.Devices.Count > 0)
            {
                Debug.Log("Control detected " + InControl.InputManager.ActiveDevice.Name);
                gamepadInput();
            }
            else
            {
                keyboardInput();
            }
        }
		
	}

    void gamepadInput()
    {
        if (!manager.isGamePlaying)
        {
            playerScript.StayIdle();
            return;
        }
        if (manager.isGamePlaying && InControl.InputManager.ActiveDevice.MenuWasPressed)
        {
            setPause();
        }
        // Right wins over left because of the else-if, and with neither pressed the player is set
        // idle, so a horizontal state is chosen every frame.
        if (InControl.InputManager.ActiveDevice.Direction.Right.IsPressed)
        {
            if (manager.canMove)
            {
                playerScript.MoveRight();
            }
            else
            {
                // At the MOVE step, the first right press shows the jump message for 2 seconds,
                // switches the tutorial to JUMP, unlocks movement and moves in that same frame;
                // this happens only while timeScale is above zero.
                if (tutorial.currentState == Tutorial.TutorialState.MOVE && Time.timeScale > 0)
                {
                    tutorial.setMessage(tutorial.jumpMessage, Tutorial.TutorialState.JUMP, 2f);
                    manager.canMove = true;
                    playerScript.MoveRight();
                }
            }
            
        }
        else if (InControl.InputManager.ActiveDevice.Direction.Left.IsPressed)
        {
            if (manager.canMove)
            {
                playerScript.MoveLeft();
            }
            else
            {
                if (tutorial.currentState == Tutorial.TutorialState.MOVE && Time.timeScale > 0)
                {
                    tutorial.setMessage(tutorial.jumpMessage, Tutorial.TutorialState.JUMP, 2f);
                    manager.canMove = true;
                    playerScript.MoveLeft();
                }
            }
        }
        else
        {
            playerScript.StayIdle();
        }

        // WasPressed is true only on the frame the button goes down, unlike IsPressed for
        // direction, so holding the button gives one jump.
        if (InControl.InputManager.ActiveDevice.Action1.WasPressed)
        {
            if (manager.canJump)
            {
                playerScript.DoJump();
            }
            else
            {
                if (tutorial.currentState == Tutorial.TutorialState.JUMP && Time.timeScale > 0)
                {
                    // The first jump at the JUMP step moves the tutorial to CAPSULE, unlocks
                    // jumping and marks a weapon as waiting for pickup.
                    tutorial.setMessage(tutorial.capsuleMessage, Tutorial.TutorialState.CAPSULE, 2f);
                    playerScript.DoJump();
                    manager.canJump = true;
                    manager.isWeaponWaitingPickup = true;
                }
            }
        }
            
    }

    void keyboardInput()
    {
        if (!manager.isGamePlaying)
        {
            playerScript.StayIdle();
            return;
        }
        // GetKeyDown opens the pause panel once per Escape press, not every held frame.
        if (manager.isGamePlaying && Input.GetKeyDown(KeyCode.Escape))
        {
            setPause();
        }

        // The arrow keys and Space follow the same unlock rules as the gamepad path.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            if (manager.canMove)
            {
                playerScript.MoveRight();
            }
            else
            {
                if (tutorial.currentState == Tutorial.TutorialState.MOVE && Time.timeScale > 0)
                {
                    tutorial.setMessage(tutorial.jumpMessage, Tutorial.TutorialState.JUMP, 2f);
                    manager.canMove = true;
                    playerScript.MoveRight();
                }
            }
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            if (manager.canMove)
            {
                playerScript.MoveLeft();
            }
            else
            {
                if (tutorial.currentState == Tutorial.TutorialState.MOVE && Time.timeScale > 0)
                {
                    tutorial.setMessage(tutorial.jumpMessage, Tutorial.TutorialState.JUMP, 2f);
                    manager.canMove = true;
                    playerScript.MoveLeft();
                }
            }
        }
        else
        {
            playerScript.StayIdle();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (manager.canJump)
            {
                playerScript.DoJump();
            }
            else
            {
                if (tutorial.currentState == Tutorial.TutorialState.JUMP && Time.timeScale > 0)
                {
                    tutorial.setMessage(tutorial.capsuleMessage, Tutorial.TutorialState.CAPSULE, 2f);
                    playerScript.DoJump();
                    manager.canJump = true;
                    manager.isWeaponWaitingPickup = true;
                }
            }
                
        }

        // The shield binding exists only on the keyboard path.
        if (Input.GetKeyDown(KeyCode.R))
        {
            playerScript.ActivateShield();
        }
    }

    void setPause()
    {
        pause.showPanel();
    }
}
