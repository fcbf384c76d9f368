/*
 * Fires the weapon it sits on when the player presses shoot. Each shot spawns pooled bullets and
 * casings, spends ammo, shakes the camera, pushes the player back and refreshes the ammo HUD.
 * Awake looks up scene objects by tag and name, so the Player, Map, HUD and InGameUI objects must
 * exist by then. Update reads input only while the weapon is parented under the Player-tagged
 * object and the challenge manager reports play. WeaponOptions decides when a shot is allowed, and
 * shoot resets its cadence timer. Running dry either equips the handler's first listed weapon or,
 * in ammo-limited levels, leads to a level failure.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {
	[HideInInspector]
	public WeaponOptions weaponOptions;
	[HideInInspector]
	public SpriteRenderer spriteRenderer;
	[HideInInspector]
	public Vector3 spawnPosition;
	private HUDScript hud;
	private int displacement;
	public GameObject bullet;
	public GameObject casing;
	public Vector2 multipleShoots = Vector2.up;
	private ScreenShake shake ;
	[HideInInspector]
	public PlayerScript player;
	public string AnimationEffectName;
	public int poolSize;
	private ChallengeManager manager;
	private int lastAnimState =0;
	public AudioClip sound;
	private Tutorial tutorial;
	private AudioManager audioManager;
	private Animator effectAnimator;
	private MessageSystem msgSystem;
	private bool ranOutOfShots = false;
	private bool ammowarning = false;
	
	public void Awake(){
		
		weaponOptions = gameObject.GetComponent<WeaponOptions>();
		shake = GetComponent<ScreenShake>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		if(manager.isTutorial){
			tutorial = GameObject.Find ("InstructionsDisplay").GetComponent<Tutorial>();
		}

		hud = GameObject.FindGameObjectWithTag("HUD").GetComponentInChildren<HUDScript>();
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		
		// Bullets, and casings when set, are pooled with poolSize entries here, before shoot makes
		// any Spawn call.
		bullet.CreatePool(poolSize);
		if( casing != null){
			casing.CreatePool(poolSize);			
		}
		
		audioManager = AudioManager.instance;
		// When present, the first child holds the effect animator, and shoot then spawns bullets
		// at that child's position.
		if(transform.childCount > 0){
			effectAnimator = transform.GetChild(0).GetComponent<Animator>();
		}

		msgSystem = GameObject.Find ("InGameUI").GetComponent<MessageSystem>();
	}
	
	public void SetHookToVirtualController(){
		if(GameObject.Find ("Controllers") != null){
			GameObject.Find ("Controllers").GetComponent<VirtualControllerManager>().shootingScript = this;
		}
	
	}


	public void Update(){

		// ranOutOfShots is set two seconds after ammo reaches zero, and the level fails only once
		// no PlayerAmmo-tagged objects remain in the scene.
		if(manager.selectedMode == ChallengeManager.LevelMode.AmmoLimit && ranOutOfShots == true){
			GameObject[] playerAmmo = GameObject.FindGameObjectsWithTag ("PlayerAmmo");
			if(playerAmmo.Length <= 0){
				manager.setFailedLevelByKill();
			}
		}

		if(transform.parent != null){
			if(transform.parent.CompareTag("Player")){

				if(manager.isGamePlaying){
					// Gamepad input is read in addition to touch or keyboard, so either source can
					// fire in the same frame.
					if(InControl.InputManager.Devices.Count > 0){
						gamepadInput();
					}
					if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ){
						touchInput();
					}else{
						keyboardInput();
					}

				}
				
		
				
				// The weapon moves one unit up or down to follow the player's animation, and
				// lastAnimState stops a repeated signal from moving it twice in the same
				// direction.
				if(player.shouldChangeAnim){
					if(player.AnimUp && lastAnimState != 1){
						transform.position += new Vector3(0f,1f,0f);
						lastAnimState = 1;
					}
					if(player.AnimDown && lastAnimState != -1){
						transform.position -= new Vector3(0f,1f,0f);
						lastAnimState = -1;
					}
					player.shouldChangeAnim = false;
				}
			}
		}
	}

	private void touchInput(){
	}

	private void gamepadInput(){
		// When shooting is locked, a press still fires during the tutorial's shoot step, and it
		// then unlocks shooting for later presses.
		if(InControl.InputManager.ActiveDevice.Action3.IsPressed){
			if(manager.canShoot){

				shoot();
			}else if(tutorial.currentState == Tutorial.TutorialState.SHOOT){
				shoot ();
				manager.canShoot = true;
			}
		}

		if(InControl.InputManager.ActiveDevice.Action3.WasReleased)
		{
			player.keepShooting = false;
		}
	}
	
	private void keyboardInput(){
		if(Input.GetKey(KeyCode.X))
		{
				if(manager.canShoot){

					shoot();
				}else if(tutorial.currentState == Tutorial.TutorialState.SHOOT){
					shoot ();
					manager.canShoot = true;
				}
		}

		if(Input.GetKeyUp(KeyCode.X))
		{
			player.keepShooting = false;
		}
	}

	public void shoot(){

		if(!player.gameObject.activeSelf){
			return;
		}

		// Holding the button calls shoot every frame, but canShoot stays false until firingCadence
		// milliseconds have passed since the reset below, which limits the rate.
		if(weaponOptions.canShoot && manager.isGamePlaying)
		{		
						
			manager.ammoUsed++;
			if(sound != null){
				audioManager.PlaySound(sound);	
			}
			
			if(effectAnimator != null){
				effectAnimator.Play(AnimationEffectName);
			}
			
			weaponOptions.firingCadenceTime = 0.00f;
			weaponOptions.currentAmmo--;
		
			// multipleShoots is a half-open row range: the default (0,1) fires one bullet, while
			// (-1,2) fires rows -1, 0 and 1, each 0.2 sprite heights apart. Each row is also
			// pushed 20 to 60 percent of the sprite width against the parent's x scale.
			for(float i = multipleShoots.x; i < multipleShoots.y; i++)
			{
			
				spawnPosition = transform.position;
				spawnPosition.y += i*spriteRenderer.sprite.textureRect.height*0.2f;
				spawnPosition.x += spriteRenderer.sprite.textureRect.width * Random.Range(0.2f,0.6f) * -transform.parent.localScale.x;
				// With a child present, every bullet spawns at that child's position instead of at
				// the computed spawnPosition.
				if(transform.childCount > 0){
					bullet.Spawn(transform.GetChild(0).transform.position, transform.rotation);
				}else{
					bullet.Spawn(spawnPosition, transform.rotation);
				}

			}

			if(casing != null){
				GameObject casingSpent = casing.Spawn(transform.position, transform.rotation);
				// The casing direction is the parent's x scale cast to int, and SetDirection also
				// uses it as the sideways speed.
				casingSpent.GetComponent<WeaponCasingThrow>().SetDirection((int)transform.parent.localScale.x);
			}

			shake.setCameraShake();
			player.DoRecoil( Vector3.right, transform.parent.localScale.x * weaponOptions.recoil );

			UpdateAmmoHUD();
		}
			
		// This check runs whether or not a shot fired above, and outside ammo-limited levels it
		// hands the player weaponList[0].
		if(weaponOptions.currentAmmo <= 0){
			if(manager.selectedMode == ChallengeManager.LevelMode.AmmoLimit){
				Invoke ("setRanOutOfShots", 2);
			}else{
				WeaponHandler handler = GetComponentInParent<WeaponHandler>();
				handler.SetWeapon(handler.weaponList[0]);
			}
		}
		player.keepShooting = true;
	}

	private void setRanOutOfShots(){
		ranOutOfShots = true;
	}

	public void UpdateAmmoHUD(){

		// The low-ammo warning fires once per Shoot instance, at or below 20 percent of maxAmmo;
		// for example, maxAmmo 30 warns at 6 rounds or fewer.
		if(weaponOptions.currentAmmo <= weaponOptions.maxAmmo*0.20f && !ammowarning){
			ammowarning = true;
			msgSystem.SetNewMessage(SmartLocalization.LanguageManager.Instance.GetTextValue("GameWarning.LowAmmo"),transform.position,transform.rotation, 1);
		}

		hud.setAmmo(weaponOptions.currentAmmo);

	}
	
}
