/*
 * Controls a playable character built on CharacterController2D. Input methods only set
 * normalizedHorizontalSpeed or the jump flag. Update turns these into velocity with damping and
 * gravity, picks run or idle animations and moves the controller, while FixedUpdate tracks takeoff
 * and landing. Enemy contact either fails the level or costs the shield, and orbs recharge it.
 * StartPlayer then EnablePlayerSpriteRenderer reveals the character with a full shield, and
 * SetFinishedState starts the exit chain VictoryAnimation then TeleportPlayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class PlayerScript : MonoBehaviour {

		public string CharacterName;

		/// <summary>
		/// Must stay negative: PerformJump takes the square root of 2 times jumpHeight times
		/// -gravity, so jumpHeight 3 and gravity -25 give a launch speed of sqrt(150), about 12.2.
		/// </summary>
		public float gravity = -25f;
		public float runSpeed = 8f;
		public float groundDamping = 20f;
		public float inAirDamping = 5f;
		public float jumpHeight = 3f;
		public int maxJumps = 1;
		public float currentShieldPoints;
		public float pointsToShield = 100f;

		/// <summary>
		/// Counts air jumps already used, despite its name; Update resets it to 0 while grounded.
		/// </summary>
		private int jumpsLeft;
		public PlayerDust playerDust;

		[HideInInspector]
		private float normalizedHorizontalSpeed;
		/// <summary>
		/// Set when FixedUpdate first sees the controller off the ground, and cleared on landing,
		/// so the landing dust and sound fire once.
		/// </summary>
		private bool airborne;

		public CharacterController2D _controller;
		public Animator _animator;
		private RaycastHit2D _lastControllerColliderHit;
		public  Vector3 _velocity;
		public ChallengeManager manager;
		public ParticleTeleportScript particleTeleportScript;
		public GameObject teleportObject;
		public GameObject initialParticles;
		public GameObject shieldEffect;
		public GameObject shield;
		private bool jump;

		public bool moonwalkActive;
		public bool keepShooting;
		public bool AnimUp, AnimDown;
		public bool shouldChangeAnim;
		public AudioClip jumpSound;
		public AudioClip landSound;
		public AudioClip dieSound;
		public AudioClip ShieldDownSound;
		public AudioClip ShieldUpSound;

		public SpriteRenderer spriteRenderer;
		public Shader shaderWhite;
		public Shader shaderDefault;

		private bool gracePeriod;
		private float graceTimer = 2f;
		public HUDScript hud;
		public MessageSystem msgSystem;
		private bool shieldActive;
		private bool alreadyCalled;

		public virtual void Awake ()
		{
				_animator = GetComponent<Animator> ();
				_controller = GetComponent<CharacterController2D> ();
				manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();
				msgSystem = GameObject.Find ("InGameUI").GetComponent<MessageSystem> ();
				hud = GameObject.FindGameObjectWithTag ("HUD").GetComponentInChildren<HUDScript> ();
				// listen to some events for illustration purposes
				_controller.onControllerCollidedEvent += onControllerCollider;
				_controller.onTriggerEnterEvent += onTriggerEnterEvent;
				_controller.onTriggerExitEvent += onTriggerExitEvent;
				playerDust = GameObject.FindGameObjectWithTag ("PlayerDust").GetComponent<PlayerDust> ();
				if (Settings.getMoonwalkPref () == 1) {
						moonwalkActive = true;
				} else {
						moonwalkActive = false;
				}

				// make start invisible
				spriteRenderer = GetComponent<SpriteRenderer> ();
				// A Buddy stays visible; other characters stay hidden until
				// EnablePlayerSpriteRenderer.
				if (!tag.Equals ("Buddy")) {
						spriteRenderer.enabled = false;
						// The child sprite that EnablePlayerSpriteRenderer shows again.
						if (transform.childCount > 0) {
								transform.GetChild (0).GetComponent<SpriteRenderer> ().enabled = false;
						}
				}
	
		shaderWhite = Shader.Find("GUI/Text Shader");
		shaderDefault = spriteRenderer.material.shader;
		// The shield is a separate object, not a child, so Update copies the player's position
		// onto it every frame.
		shield = Instantiate (shieldEffect,transform.position, transform.rotation) as GameObject;
		shield.SetActive (false);
		}

		#region Event Listeners

		public void onControllerCollider (RaycastHit2D hit)
		{
				// bail out on plain old ground hits cause they arent very interesting
				if (hit.normal.y == 1f)
						return;
		}


		/// <summary>
		/// this is called when triggers enter
		/// </summary>
		/// <param name="col">Col.</param>
		public void onTriggerEnterEvent (Collider2D col)
		{

				
				if (!col.gameObject.CompareTag ("Player")) {  
						if (col.gameObject.CompareTag ("Enemy") || col.gameObject.CompareTag ("EnemyAmmo")) {  
								// Dies only with no shield and no grace period. On a shielded hit,
								// DeactivateShield then drops the shield and starts a one-second
								// grace period, so a second hit within that second is ignored.
								if (!shieldActive && !gracePeriod) {
										manager.setFailedLevelByKill ();
										Debug.Log ("Kill player");
										GetComponent<MegamanParticles> ().GenerateParticles ();
										if (dieSound != null) {
												AudioManager.instance.PlaySound (dieSound);
										}
										this.gameObject.SetActive (false);
								}

								DeactivateShield ();
						}
			
						if (col.gameObject.CompareTag ("Orb")) {  
								if (!gracePeriod) {
										// An orb worth 1 gives 10 points. Points are clamped at
										// pointsToShield, and reaching it raises the shield. While
										// the shield is up, points still accrue but no message or
										// HUD update is shown.
										float val = col.gameObject.GetComponent<OrbScript> ().lifeValue * 10;
										currentShieldPoints += val;
										currentShieldPoints = Mathf.Clamp (currentShieldPoints, 0f, pointsToShield);
										if (currentShieldPoints >= pointsToShield && !shieldActive) {
												ActivateShield ();
										} else if (!shieldActive){
												msgSystem.SetNewMessage ("+" + val, transform.position, transform.rotation,1);
												hud.SetShield (currentShieldPoints);
										}
								}
				
								// The orb is collected even during the grace period, when it gives
								// no points.
								col.gameObject.GetComponent<OrbScript> ().Collect ();
						}
				}
		}

		/// <summary>
		/// this is called when triggers exit
		/// </summary>
		/// <param name="col">Col.</param>
		public void onTriggerExitEvent (Collider2D col)
		{
		}

		#endregion

		// the Update loop contains a very simple example of moving the character around and controlling the animation
		public virtual void Update ()
	{
		_velocity = _controller.velocity;
		
		// Landing clears vertical speed and the air jump count before the jump is applied, so a
		// ground jump set this frame is not zeroed.
		if( _controller.isGrounded )
		{
			_velocity.y = 0;
			jumpsLeft = 0;
		}
		
		if( jump ) {
			PerformJump();
			jump = false;
		}
		// The factor scales the lerp step: ground damping 20 at 60 frames per second moves about a
		// third of the way to the target speed each frame.
		var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
		_velocity.x = Mathf.Lerp( _velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor );
		
		// Run and idle animations change only on the ground; the jump animation comes from
		// FixedUpdate and PerformJump.
		if( Mathf.Abs (_velocity.x) > 2f) {
				if( _controller.isGrounded )
					_animator.Play (Animator.StringToHash (CharacterName + "_Run"));
		} else{
				if( _controller.isGrounded )
					_animator.Play (Animator.StringToHash (CharacterName + "_Idle"));
		}

		if (!manager.isGamePlaying) {
				normalizedHorizontalSpeed = 0;
		}
		//Apply gravity after check if fall
	    _velocity.y += gravity * Time.deltaTime;
		_controller.move( _velocity * Time.deltaTime );
				
				if ((manager.isGamePaused || manager.isGameDone) && GetComponent<Rigidbody2D>().IsAwake()) {
				GetComponent<Rigidbody2D>().Sleep();
		}
				shield.transform.position = this.gameObject.transform.position;
	}
		
		public virtual void FixedUpdate(){
				// Landing is handled only while playing. Otherwise airborne stays true, and the
				// landing effects fire on the first grounded step once play resumes.
				if (airborne && _controller.isGrounded) {
						if (manager.isGamePlaying) {
								playerDust.GenerateLandingDust (transform.position);
								airborne = false;
								if (landSound != null) {
										AudioManager.instance.PlaySound (landSound);
								}
						}

				} else if (!airborne && !_controller.isGrounded) {
						airborne = true;
						_animator.Play (Animator.StringToHash (CharacterName + "_Jump"));
				}
		}

	public void DoJump()
	{
		jump = true;
	}
	
	private void PerformJump()
	{
		// Ground jumps are always allowed; air jumps only while fewer than maxJumps have been
		// used.
		if( _controller.isGrounded || jumpsLeft < maxJumps ) {
			if( _controller.isGrounded ) {
				playerDust.GenerateLandJump(transform.position);
			} else {
				playerDust.GenerateDoubleJump(transform.position);
				// Only jumps in the air count, so with maxJumps 1 one further jump is allowed after
				// a walk-off or a ground jump.
				jumpsLeft++;
			}
			if (jumpSound != null) {
					AudioManager.instance.PlaySound (jumpSound);
			}
			_velocity.y = Mathf.Sqrt( 2f * jumpHeight * -gravity );
			_animator.Play(Animator.StringToHash(CharacterName + "_Jump"));
		}
	}

		/// <summary>
		/// Facing left means a positive x scale and facing right a negative one. With moonwalk on
		/// and keepShooting set, the character moves without turning.
		/// </summary>
		public void MoveLeft(){
				normalizedHorizontalSpeed = -1;
				if (moonwalkActive && keepShooting) {
						//turn off the code for the no moonwalk gameplay
						return;
				}
				if (transform.localScale.x < 0f) {
						transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
		}

		public void MoveRight(){
				normalizedHorizontalSpeed = 1;
				if (moonwalkActive && keepShooting) {
						//turn off the code for the no moonwalk gameplay
						return;
				}
				if (transform.localScale.x > 0f) {
						transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
		}

		public void StayIdle(){
				normalizedHorizontalSpeed = 0;
		}

		/// <summary>
		/// The added velocity is picked up at the start of the next Update, which reads the
		/// controller velocity back.
		/// </summary>
		public void DoRecoil( Vector3 direction, float magnitude){
		_controller.velocity += direction * magnitude;
		}

		public void WeaponUp(){
				shouldChangeAnim = true;
				AnimUp = true;
				AnimDown = false;
		}

		public void WeaponDown(){
				shouldChangeAnim = true;
				AnimUp = false;
				AnimDown = true;
		}

		/// <summary>
		/// Sequence: particles every 0.4 seconds, the white shader after 0.8 seconds, then
		/// TeleportPlayer one second later.
		/// </summary>
		public void SetFinishedState(){
				if (alreadyCalled) {
						return;
				}
				Debug.Log ("finishing player state!");
				InvokeRepeating ("SpawnParticles", .4f, .4f);
				Invoke ("VictoryAnimation", .8f);
				alreadyCalled = true;
				shield.SetActive (false);
		}
	
	private void VictoryAnimation(){
				spriteRenderer.material.shader = shaderWhite;
				Invoke ("TeleportPlayer", 1f);
	}

	private void TeleportPlayer(){
				// Destroy takes effect at the end of the frame, so the transform is still valid
				// for the Instantiate and CancelInvoke below.
				Destroy (gameObject);
		Instantiate (teleportObject, transform.position, transform.rotation);
		CancelInvoke ("SpawnParticles");
		}

		/// <summary>
		/// Spawns particle rings every 0.2 seconds and reveals the character at 0.8 seconds, where
		/// the rings stop.
		/// </summary>
		public void StartPlayer(){
				InvokeRepeating ("SpawnParticles", 0f, .2f);
				Invoke ("EnablePlayerSpriteRenderer", .8f);
		}

		public void EnablePlayerSpriteRenderer(){
				spriteRenderer.enabled = true;
				if (transform.childCount > 0) {
						transform.GetChild (0).GetComponent<SpriteRenderer> ().enabled = true;
				}
				Instantiate (teleportObject, transform.position, transform.rotation);

				CancelInvoke ("SpawnParticles");

				// The character enters with a full shield, and ShieldDecay is started here.
				currentShieldPoints = 100;
				shield.SetActive (true);
				hud.SetShield (currentShieldPoints);
				shieldActive = true;
				StartCoroutine (ShieldDecay ());
		}

	public void SpawnParticles(){
		for(int i = 0; i < 360; i=i+60){
				GameObject particleInstance = initialParticles.Spawn (transform.position, transform.rotation);
			     	particleInstance.GetComponent<ParticleInitialScript>().centerPos = transform.position;
				particleInstance.GetComponent<ParticleInitialScript>().initialPosition = i;
		}
	}

		public IEnumerator GraceTime(float amount = 1){
				gracePeriod = true;
				float currentTime = 0;
				graceTimer = amount;
				// Toggles visibility every step to make the sprite blink; it always ends visible
				// once grace is over.
				while (currentTime < graceTimer) {
						spriteRenderer.enabled = spriteRenderer.enabled ? false : true;
						currentTime = currentTime + Time.deltaTime;
						yield return new WaitForSeconds (Time.deltaTime);
				}
				spriteRenderer.enabled = true;
				gracePeriod = false;
		}

		public IEnumerator ShieldDecay(){
				while (true) {
						// Points leak only while the shield is down, 1 point every 2 seconds;
						// while it is up, the value is held.
						if (!shieldActive) {
								currentShieldPoints--;
								currentShieldPoints = Mathf.Clamp (currentShieldPoints, 0f, pointsToShield);
								hud.SetShield (currentShieldPoints);
						}
						yield return new WaitForSeconds (2f);
				}
		}

		public void DeactivateShield(){
				if (shieldActive) {
						shieldActive = false;
						currentShieldPoints = 0f;
						hud.SetShield (currentShieldPoints);
						msgSystem.SetNewMessage (LanguageManager.Instance.GetTextValue("GameWarning.ShieldDown"), transform.position, transform.rotation, 1f);
						if (ShieldDownSound != null) {
								AudioManager.instance.PlaySound (ShieldDownSound);
						}
						shield.SetActive (false);
						StartCoroutine (GraceTime (1f));
				}
		}

		/// <summary>
		/// onTriggerEnterEvent calls this once points reach pointsToShield, so the HUD shows a full
		/// bar.
		/// </summary>
		public void ActivateShield(){
				msgSystem.SetNewMessage (LanguageManager.Instance.GetTextValue("GameWarning.ShieldUp"), transform.position, transform.rotation, 1f);
				if (ShieldUpSound != null) {
						AudioManager.instance.PlaySound (ShieldUpSound);
				}
				shield.SetActive (true);
				hud.SetShield (currentShieldPoints);
				shieldActive = true;

		}
}
