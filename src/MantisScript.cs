using UnityEngine;
using System.Collections;

// Script que controla o comportamento da mantis religiosa
public class MantisScript : MonoBehaviour
{
	//variável que controla a gravidade que atua sobre o objeto
	public float gravity = -25f;

	//variável que controla sobre quais objetos, de qual camada, o inimigo poderá caminhar
	public LayerMask platformMask = 0;

	//Tempo de introdução do Boss
	public float introWaitingTime;

	//tempo de ataque do boss, importante para o loop controlado por coroutine
	public float attackingTime;

	//tempo em que o boss fica parado fazendo a animação de idle
	public float teleportingTime;

	//tempo em que o boss fica parado fazendo a animação de idle
	public float idleTime;

	//tempo de espera entre os saltos
	public float jumpyWaitTime;

	//tempo que demora entre cada rodada de balas
	public float timeBetweenBulletRounds;

	//número de balas atiradas por vez
	public float numberOfBullets;

	//velocidade das balas
	public float bulletsVelocity;

	//ângulo inicial dos tiros do inimigo
	public float initialBulletAngle;
	
	public GameObject mantisBullets;

	public int[] changingAngles;

	private float direction;

	private float totalLife;

	private ChallengeManager manager;

	private BossLife life;

	private bool lastState = true;

	//Referencia para o Character Controller que dá movimento ao inimigo, acessado através do código
	private CharacterController2D controller;
	public GameObject ProjectileEmissionPoint;

	public GameObject attackParticles;

	private Animator anim;

	//referencia ao jogador no momento atual
	private GameObject player;

	//vetor que marca aonde o projetil da mantis vai cair e causar dano
	private Vector2 playerPos;

	public float jumpImpulse;

	public float xAlignmentSpeed;

	private int currentJumpCount = 0;

	private int totalJumps = 3;

	//música do Boss
	public AudioClip bossMusic;

	//som de introdução do boss
	public AudioClip bossSound;

	//som do tiro da mantis
	public AudioClip shootSound;

	//som do salto da mantis
	public AudioClip jumpSound;

	private ScreenShake shake;

	//velocidade y da mantis
	private float velocityY;

	private int changingIndex = -1;

	void Awake ()
	{
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();

		//pega a referencia Character Controller que dá movimento ao inimigo, acessado através do código
		controller = GetComponent<CharacterController2D> ();

		//pega o componente de vida do inimigo
		life = GetComponent<BossLife> ();

		//Pega o animador do objeto
		anim = GetComponent<Animator> ();

		//salva a vida total do inimigo para fazer cálculos de quanto dano ele já recebeu
		totalLife = life.lifePoints;

		//manda a mantis olhar para o lado do jogador no momento de criação do personagem
		if (Camera.main.WorldToScreenPoint (transform.position).x <= Screen.width / 2f) {
			// A negative x scale mirrors the sprite; the mantis faces the player's side of the
			// screen from the first frame.
			transform.localScale = new Vector3 (-1, transform.localScale.y, transform.localScale
				.z);
		} else {
			transform.localScale = new Vector3 (1, transform.localScale.y, transform.localScale
				.z);
		}

		//cria um pool objectos para disparar as balas
		mantisBullets.CreatePool (16);

		attackParticles.CreatePool (10);

		shake = GetComponent<ScreenShake> ();

		// The controller raises these events during move, so handlers must be attached before the
		// first Update calls applyGravity.
		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;

		//captura o game object do jogador baseado na tag
		player = GameObject.FindGameObjectWithTag ("Player");

		StartCoroutine (introBehavior ());

		AudioManager.instance.PlaySound (bossSound);
	}

	// Lógica de introdução do Boss
	//@return
	IEnumerator introBehavior ()
	{
		float currentTime = 0f;

		anim.Play ("MantisTeleportingBack");

		InvokeRepeating ("CreateSparks", .2f, .2f);

		// The loop condition uses <=, so the intro runs a little past introWaitingTime before the
		// shake and music start.
		while (currentTime <= introWaitingTime) {
			// This is set on every pass, so the boss stays protected for the whole intro even if
			// something else clears the flag.
			life.isProtected = true;
	
			currentTime += Time.deltaTime;

			yield return new WaitForSeconds (Time.deltaTime);
		}

		shake.setCameraShake ();

		AudioManager.instance.PlaySound (shootSound);
		AudioManager.instance.PlayMusic (bossMusic);
	}

	public void DoShake ()
	{
		//estouro de escudo durante shake
		life.RemovePlayerShield ();

		shake.setCameraShake ();
	}

	public void StartAttackLogic ()
	{
		// The attack starts two seconds after this call, which leaves room for the intro to
		// finish.
		Invoke ("RealStartAttack", 2f);
	}

	void RealStartAttack ()
	{
		// A new enumerator is passed here, not the running one, so this call does not stop the
		// intro coroutine.
		StopCoroutine (introBehavior ());
		StartCoroutine (attackBehavior ());
	}

	//Lógica de ataque do Boss
	//@return
	IEnumerator attackBehavior ()
	{
		float currentTime = 0f;

		anim.Play ("MantisVulnerable");

		while (currentTime <= attackingTime) {
			life.isProtected = true;

			// This is the spacing between bullets in degrees. For example, with 8 bullets the
			// angle is 45, giving shots at 0, 45, ..., 315 plus the offset.
			float angle = 360 / numberOfBullets;

			//loopa os indexes da array de angulos
			changingIndex++;
			// The index wraps to 0 so each round takes the next offset in changingAngles. An empty
			// array would throw on the lookup below.
			if (changingIndex > changingAngles.Length - 1)
				changingIndex = 0;

			// This overwrites the inspector value, so initialBulletAngle only matters through
			// changingAngles.
			initialBulletAngle = changingAngles [changingIndex];

			//CÓDIGO PARA ATIRAR SHOT GUN
			for (int i = 0; i < numberOfBullets; i++) {
				//Calcula a velocidade em X que o tiro terá, baseado no angulo inicial dos disparos e da quantidade
				float velX = Mathf.Cos ((angle * i + initialBulletAngle) * Mathf.PI / 180) * bulletsVelocity;

				//Calcula a velocidade em Y que o tiro terá, baseado no angulo inicial dos disparos e da quantidade
				float velY = Mathf.Sin ((angle * i + initialBulletAngle) * Mathf.PI / 180) * bulletsVelocity;

				//Instancia o tiro exatamente na mesma posição do Boss
				GameObject bullet = mantisBullets.Spawn (ProjectileEmissionPoint.transform.position);

				//Valor para movimentar o tiro num certo angulo
				bullet.GetComponent<MantisBulletScript> ().setVelocity (velX, velY);

				AudioManager.instance.PlaySound (shootSound);
			}
			//FIM CÓDIGO PARA ATIRAR SHOT GUN

			currentTime += Time.deltaTime;

			// Each round advances the timer by one frame plus the wait, so attackingTime is
			// counted roughly in rounds.
			yield return new WaitForSeconds (timeBetweenBulletRounds);

			currentTime += timeBetweenBulletRounds;
		}

		// The jump count resets here so the jump cycle after each barrage starts at zero.
		currentJumpCount = 0;

		StartCoroutine (WaitForBulletsEnd ());
	}

	IEnumerator WaitForBulletsEnd ()
	{
		float currentTime = 0f;

		// There is a half-second pause before the first jump, giving the last bullets time to
		// clear.
		while (currentTime <= 0.5f) {
			currentTime += Time.deltaTime;

			yield return new WaitForSeconds (Time.deltaTime);
		}

		StartCoroutine (InitJump ());
	}

	//Lógica de ataque do Boss
	//@return
	IEnumerator InitJump ()
	{
		float currentTime = 0f;

		CancelInvoke ("CreateSparks");

		// Sparks restart only before the last of the three jumps.
		if (currentJumpCount == 2)
			InvokeRepeating ("CreateSparks", .2f, .2f);


		while (currentTime <= jumpyWaitTime) {
			// The boss can only be damaged during the jump windup and the jump itself.
			life.isProtected = false;

			if (manager.isGamePlaying) {
				// The target x is sampled until the jump starts, so the boss aims where the player
				// stood when it took off.
				playerPos.x = player.transform.position.x;
			} else
				StopAllCoroutines ();

			currentTime += Time.deltaTime;

			yield return new WaitForSeconds (Time.deltaTime);
		}

		//inicia animação de pulo
		anim.Play ("MantisAttacking");

		//começa a pular
		StartCoroutine (Jump ());
	}

	IEnumerator Jump ()
	{
		currentJumpCount += 1;
		float currentTime = 0f;

		//jump impulse
		controller.velocity.y = jumpImpulse;

		//salva a velocidade inicial antes de aplicar gravidade
		velocityY = controller.velocity.y;

		AudioManager.instance.PlaySound (jumpSound);

		// Air steering lasts idleTime, whether or not the boss has landed.
		while (currentTime <= idleTime) {
			Vector3 _velocity = controller.velocity;

			if (!controller.isGrounded) {
				// This pushes horizontal velocity toward the sampled player x only while airborne,
				// and accelerates by xAlignmentSpeed per second.
				if (transform.position.x > playerPos.x)
					_velocity.x -= xAlignmentSpeed * Time.deltaTime;
				else
					_velocity.x += xAlignmentSpeed * Time.deltaTime;
			}
			
			// This move stacks on the one in applyGravity, so the boss moves twice per frame while
			// jumping.
			controller.move (_velocity * Time.deltaTime);

			currentTime += Time.deltaTime;

			yield return new WaitForSeconds (Time.deltaTime);
		}

		if (currentJumpCount < totalJumps) {
			// Other routines are stopped before the next step starts, so only one behaviour
			// coroutine runs at a time.
			StopAllCoroutines ();
			StartCoroutine (InitJump ());
		} else {
			currentJumpCount = 0;

			StopAllCoroutines ();
			StartCoroutine (attackBehavior ());
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Gravity runs before the playing check, so the boss keeps falling even when the game is
		// not playing.
		applyGravity ();

		if (!manager.isGamePlaying)
			return;
		
		//Flip da mantis de acordo com a posição dela em relação ao jogador
		if (transform.position.x < player.transform.position.x) {
			// A negative x scale faces right, toward a player on that side, matching the facing
			// set in Awake.
			transform.localScale = new Vector3 (-1, transform.localScale.y, transform.localScale.z);
		} else {
			transform.localScale = new Vector3 (1, transform.localScale.y, transform.localScale.z);
		}
	}

	void  applyGravity ()
	{
		Vector3 _velocity = controller.velocity;

		_velocity.y += gravity * Time.deltaTime;

		controller.move (_velocity * Time.deltaTime);
	}

	//Ataque da mantis religiosa
	void CreateSparks ()
	{
		Instantiate (attackParticles, ProjectileEmissionPoint.transform.position, Quaternion.identity);
	}

	void onTriggerEnterEvent (Collider2D col)
	{
	}

	//Colisões que acontecerão no inimigo
	//@param hit = objeto que receber collision
	//@return
	void onControllerCollider (RaycastHit2D hit)
	{
		// bail out on plain old ground hits cause they arent very interesting

		if (hit.normal.y == 1f) {
			return;
		}

		if (hit.normal.x == 1f || hit.normal.x == -1f) {
			Debug.Log ("collision");

			// direction is never set elsewhere and starts at 0, so this stays 0 and the product
			// below sets x velocity to zero.
			direction *= -1;

			//Inverte a direção horizontal que o inimigo anda caso ele colida com qualquer coisa(Provavelmente outro inimigo)
			controller.velocity.x *= direction * 10f;
		}
	}
}
