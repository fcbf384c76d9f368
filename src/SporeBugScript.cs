/*
 * Drives the spore bug boss as a cycle of coroutines, each starting the next. introBehavior sinks
 * it 50 units while protected, and WaitASec plays the exposed animation, sound and camera shake,
 * then starts the music and attackBehavior. attackBehavior fires bullets from the starting point
 * while the boss glides back there and stays protected. TranslationBehaviour then shuttles it
 * between the start and map waypoints, exposedBehavior leaves it open for teleportingTime, and the
 * cycle returns to attacking. currentState tells SporeBugLife which damage multiplier to use, and
 * Update shortens attacks and raises speed as health falls.
 */
using UnityEngine;
using System.Collections;

public class SporeBugScript : MonoBehaviour {

	public float introWaitingTime;
	public float attackingTime;
	public float teleportingTime;
	public float timeBetweenBulletRounds;

	public float lifeFactor;

	public GameObject sporeBullets;

	public Vector2 impulseX;
	public Vector2 impulseY;

	float totalLife;

	ChallengeManager manager;

	Game.TileMapping.Unity.TileMap map;

	EnemyLife life;

	CharacterController2D controller;

	public Vector2 desiredPosition;
	Vector2 initialPosition;

	int movementIndex;

	bool canMove;
	bool align;

	public SporeStates currentState;

	public AudioClip bossMusic;
	public AudioClip bossSound;
	public AudioClip shootSound;
	public AudioClip exposedSound;

	ScreenShake shake;

	int translationCounts;

	bool first;
	bool half;
	bool quarter;

	public enum SporeStates {
		TranslatingState,
		AttackingState,
		ExposedState
	}

	public float gravity = -25f;
	public float translationSpeed = 10f;
	
	public LayerMask platformMask = 0;

	void Awake() {

		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();

		map = GameObject.FindGameObjectWithTag("Map").GetComponentInChildren<Game.TileMapping.Unity.TileMap>();

		controller = GetComponent<CharacterController2D>();
		life = GetComponent<EnemyLife>();

		totalLife = life.lifePoints;

		// Sixteen bullets are pooled ahead of time so the attack can Spawn them repeatedly.
		sporeBullets.CreatePool (16);

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;

		initialPosition = transform.position;

		StartCoroutine(introBehavior());

		shake = GetComponent<ScreenShake>();
	}

	IEnumerator introBehavior() {

		life.isProtected = true;

		GetComponent<SpriteRenderer>().material.color = Color.blue;

		float currentTime = 0;

		desiredPosition = transform.position - Vector3.up * 50;
		
		while(currentTime <= introWaitingTime) {

			currentTime += Time.deltaTime;


			transform.position = Vector2.MoveTowards(transform.position, desiredPosition, translationSpeed * Time.deltaTime);

			// The wait lasts one frame's duration, so currentTime grows by about one deltaTime per
			// step.
			yield return new WaitForSeconds(Time.deltaTime);
		}


		Debug.Log("desired position : " + desiredPosition);
		StartCoroutine(WaitASec());
	
	}

	IEnumerator WaitASec() {

		GetComponent<Animator>().Play("SporeBugExposed");

		float currentTime = 0;

		AudioManager.instance.PlaySound(bossSound);

		shake.setCameraShake();

		GetComponent<BossLife>().RemovePlayerShield();


		while(currentTime <= introWaitingTime) {

			currentTime += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}

		AudioManager.instance.PlayMusic(bossMusic);

		StartCoroutine(attackBehavior());

		// Waypoints are multiplied by 12 on both axes before use, here and in
		// TranslationBehaviour.
		desiredPosition = map.waypoints[GetNextIndex()];
		desiredPosition.x *= 12f;
		desiredPosition.y *= 12f;

		
	}

	IEnumerator attackBehavior() {

		currentState = SporeStates.AttackingState;

		life.isProtected = true;

		GetComponent<SpriteRenderer>().material.color = Color.red;
		
		float currentTime = 0;

		GetComponent<Animator>().Play("SporeBugAttacking");

		// The horizontal impulse sweeps upward by 15 per shot and restarts near impulseX.x once it
		// passes impulseX.y; with impulseX (-30, 30) and a start of -32 the shots get -32, -17,
		// -2, 13, 28, then a fresh random start.
		float lerped = impulseX.x + Random.Range(-10f,10f);

		align = true;

		StartCoroutine(AligmentTranslation());
		
		while(currentTime <= attackingTime) {

			var g = sporeBullets.Spawn(initialPosition);

			if(lerped > impulseX.y) {
				lerped = impulseX.x + Random.Range(-10f,10f);
			}

			g.transform.GetComponent<Rigidbody2D>().AddForce(-Vector2.up * Random.Range(impulseY.x, impulseY.y),ForceMode2D.Impulse);

			g.transform.GetComponent<Rigidbody2D>().AddForce(Vector2.right * lerped,ForceMode2D.Impulse);

			currentTime += Time.deltaTime;

			lerped += 15f;

			yield return new WaitForSeconds(timeBetweenBulletRounds);

			// Each round adds the wait plus one deltaTime, so about attackingTime divided by
			// timeBetweenBulletRounds rounds are fired.
			currentTime += timeBetweenBulletRounds;

			AudioManager.instance.PlaySound(shootSound);

		}

		// Vulnerability begins only once the bullet rounds are over.
		life.isProtected = false;
		
		StartCoroutine(TranslationBehaviour());
	}

	IEnumerator TranslationBehaviour() {

		currentState = SporeStates.TranslatingState;
		
		align = false;
		
		StopCoroutine(AligmentTranslation());
		
		canMove = true;
		
		while(canMove) {
			
			transform.position = Vector2.MoveTowards(transform.position, desiredPosition, translationSpeed * Time.deltaTime);

			if(Vector2.Distance(transform.position, desiredPosition) < 1) {

				// Trips alternate: reaching the start picks the next waypoint, and reaching a
				// waypoint heads back home and counts one translation.
				if(desiredPosition == initialPosition) {
					
					desiredPosition = map.waypoints[GetNextIndex()];
					desiredPosition.x *= 12f;
					desiredPosition.y *= 12f;
				} else {

					desiredPosition = initialPosition;
					translationCounts++;		

				}
			}

			// After the fourth waypoint is reached the loop ends with desiredPosition already set
			// to the start, so the next cycle heads straight for a new waypoint if the attack has
			// brought the boss within 1 unit of the start.
			if(translationCounts > 3) {
				StopCoroutine(TranslationBehaviour());
				translationCounts = 0;
				canMove = false;
			}

			yield return null;
		}

		yield return StartCoroutine(exposedBehavior()); 
	}

	IEnumerator AligmentTranslation () {

		while(align) {

			transform.position = Vector2.MoveTowards(transform.position, initialPosition, translationSpeed * Time.deltaTime);

			yield return null;

		}

	}

	IEnumerator exposedBehavior() {

		currentState = SporeStates.ExposedState;

		life.isProtected = false;

		SpriteRenderer sp = GetComponent<SpriteRenderer>();

		sp.material.color = Color.white;

		float currentTime = 0;

		GetComponent<Animator>().Play("SporeBugExposed");

		AudioManager.instance.PlaySound(exposedSound);

		while(currentTime <= teleportingTime) {

			currentTime += Time.deltaTime;

			yield return new WaitForSeconds(Time.deltaTime);

		}

		StartCoroutine(attackBehavior());
	
	}
	// Update is called once per frame
	void Update () {

		if(!manager.isGamePlaying) {
			return;
		}

		float lifeRatio = life.lifePoints / totalLife;

		// Each threshold fires once, guarded by its flag, and multiplies attackingTime by
		// lifeFactor and translationSpeed by 1.2; a hit taking life from 0.9 to 0.5 of total skips
		// the first band and applies only the second.
		if(lifeRatio <= 0.8 && lifeRatio > 0.6 && !first) {
			attackingTime *= lifeFactor;
			translationSpeed *= 1.2f;
			first = true;
		}

		if(lifeRatio <= 0.6 && lifeRatio > 0.3 && !half) {
			attackingTime *= lifeFactor;
			translationSpeed *= 1.2f;
			half = true;
		}

		if(lifeRatio <= 0.3 && !quarter) {
			attackingTime *= lifeFactor;
			translationSpeed *= 1.2f;
			quarter = true;
		}
	}

	void applyGravity() {

		Vector3 velocity = controller.velocity;
		velocity.y += gravity * Time.deltaTime;

		controller.move(velocity * Time.deltaTime);
	}

	/// <summary>
	/// The index advances before it is returned, so the first call yields 1; with three waypoints
	/// the sequence is 1, 2, 0, 1.
	/// </summary>
	int GetNextIndex() {

		movementIndex++;	

		if(movementIndex > map.waypoints.Count - 1) {
			movementIndex = 0;
		}

		return movementIndex;
	}
	

	void onTriggerEnterEvent( Collider2D col )
	{
		
	}
	
	
	void onControllerCollider( RaycastHit2D hit )
	{
		// bail out on plain old ground hits cause they arent very interesting
		if( hit.normal.y == 1f )
			return;
	}
}
