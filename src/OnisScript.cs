using UnityEngine;
using System.Collections;

// Script que controla o comportamento do Oni
public class OnisScript : MonoBehaviour
{
	//velocidade de corrida
	public float runSpeed;

	//velocidade de caminhada
	public float moveSpeed;

	//Distância X,Y que o player precisa estar para o Oni começar a atacar
	public Vector2 rangeDistance;

	//altura do pulo de ataque
	public float jumpHeight;

	//variável que controla a gravidade que atua sobre o objeto
	public float gravity = -25f;

	//variável que controla sobre quais objetos, de qual camada, o inimigo poderá caminhar
	public LayerMask platformMask = 0;

	//direção que o oni olha
	private float direction;

	//variáveis de controle de estado
	private bool isPreparingAttack;
	private bool isAttacking;

	//tempo de waiting/animação de bola antes do ataque
	public float preparingTime;

	//tempo de ataque
	public float attackingTime;

	//referência do player no momento
	private Transform player;

	//Referencia para o Character Controller que dá movimento ao inimigo, acessado através do código
	private CharacterController2D controller;

	private ChallengeManager manager;

	private Animator anim;

	void Awake ()
	{
		isPreparingAttack = false;
		isAttacking = false;

		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();

		//pega a referencia Character Controller que dá movimento ao inimigo, acessado através do código
		controller = GetComponent<CharacterController2D> ();

		//pega a referência do animator do oni
		anim = GetComponent<Animator> ();

		// The player is captured only if play has started at Awake. Otherwise player stays null
		// and the Oni only patrols.
		if (manager.isGamePlaying && GameObject.FindGameObjectWithTag ("Player"))
			player = GameObject.FindGameObjectWithTag ("Player").transform;

		direction = 1;

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;
	}

	// Update is called once per frame
	void Update ()
	{
		if (player != null) {
			if (direction == 1) {
				// Facing +1, the Oni moves left (-direction), so only a player on the left within
				// rangeDistance.x counts. Zero distance counts as in range.
				if (transform.position.x - player.position.x <= rangeDistance.x && transform.position.x - player.position.x >= 0) {
					if (Mathf.Abs (player.position.y - transform.position.y) <= rangeDistance.y) {
						inRangeLogic ();
					} else {
						outOfRangeLogic ();
					}
				} else {
					outOfRangeLogic ();
				}
			} else if (direction == -1) {
				// This is the mirrored check for facing -1: the player must be to the right,
				// within range.
				if (player.position.x - transform.position.x <= rangeDistance.x && player.position.x - transform.position.x >= 0) {
					if (Mathf.Abs (player.position.y - transform.position.y) <= rangeDistance.y) {
						inRangeLogic ();
					} else {
						outOfRangeLogic ();
					}
				} else {
					outOfRangeLogic ();
				}
			}
		} else {
			outOfRangeLogic ();
		}
	}

	//Método que gerencia a lógica do oni fora do range do jogador(sair andando)
	//@return
	void outOfRangeLogic ()
	{
		// Walking is skipped while the preparing or attacking coroutine drives movement, so the
		// two never fight over velocity.
		if (!isPreparingAttack && !isAttacking) {
			
			Vector3 _velocity = controller.velocity;

			// Lerp by deltaTime eases velocity toward the walk speed instead of snapping to it.
			_velocity.x = Mathf.Lerp (_velocity.x, -direction * moveSpeed, Time.deltaTime);
			_velocity.y += gravity * Time.deltaTime;

			controller.move (_velocity * Time.deltaTime);

			//ativa animação de andar
			anim.Play ("OniscideaWalk");
		}
	}

	//Lógica de preparação para atacar/bola
	//@return
	IEnumerator preparingLogic ()
	{
		float currentTime = 0f;

		// The Oni cannot be damaged while curled up, and becomes vulnerable when the roll starts.
		GetComponent<EnemyLife> ().isProtected = true;

		int playerDirection;

		//direção do player
		playerDirection = player.position.x < transform.position.x ? -1 : 1;

		while (currentTime <= preparingTime) {
			currentTime += Time.deltaTime;

			Vector3 _velocity = controller.velocity;

			_velocity.x = 0;
			_velocity.y += gravity * Time.deltaTime;

			// This turns one degree per second around z, a very slow spin.
			transform.Rotate (Vector3.forward * Time.deltaTime);

			controller.move (_velocity * Time.deltaTime);

			//ativa animação de girar como bola
			anim.Play ("OniscideaBall");

			yield return new WaitForSeconds (Time.deltaTime);
		}

		// The flags switch before the next routine starts, so inRangeLogic cannot start a second
		// preparation.
		isPreparingAttack = false;
		isAttacking = true;

		StartCoroutine (attackLogic (playerDirection));
	}

	//Lógica de ataque rodando
	//@param pdir = direção do player no momento do inicio do ataque. Como o ataque é um pouco mais lento, evita bugs de saber onde ele está
	//@return
	IEnumerator attackLogic (float pdir)
	{
		float currentTime = 0f;

		GetComponent<EnemyLife> ().isProtected = false;

		while (currentTime <= attackingTime) {
			Vector3 _velocity = controller.velocity;

			_velocity.x = Mathf.Lerp (_velocity.x, -direction * runSpeed, Time.deltaTime);
			_velocity.y += gravity * Time.deltaTime;

			controller.move (_velocity * Time.deltaTime);

			currentTime += Time.deltaTime;

			//ativa animação de girar como bola
			anim.Play ("OniscideaBall");

			yield return new WaitForSeconds (Time.deltaTime);
		}

		isAttacking = false;

		// This clears any leftover routine so the next detection starts fresh.
		StopAllCoroutines ();
	}

	//Lógica de estar dentro do range do jogador(Iniciar ataque)
	//@return
	void inRangeLogic ()
	{
		if (!isPreparingAttack && !isAttacking) {
			//inicia rotina de preparo para ataque
			isPreparingAttack = true;

			// The flag is set first, so Update calls in the same or later frames do not start
			// duplicate coroutines.
			StartCoroutine (preparingLogic ());
		}
	}

	//Callback ao entrar em trigger com o personagem principal
	//@param col = objeto que colidiu com o oni
	//@return
	void onTriggerEnterEvent (Collider2D col)
	{
	}

	//Método que gerencia colisões que acontecerão no oni
	//@param hit = objeto que receber collision
	//@return
	void onControllerCollider (RaycastHit2D hit)
	{
		// bail out on plain old ground hits cause they arent very interesting

		if (hit.normal.y == 1f) {
			return;
		}

		if (hit.normal.x == 1f || hit.normal.x == -1f) {
			// Only pure side hits (normal x of exactly ±1) turn the Oni. Slopes and ceilings are
			// ignored.
			direction *= -1;

			//Inverte a direção horizontal que o oni anda caso ele colida com qualquer coisa(Provavelmente outro oni)
			transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
				.z);
		}
	}
}
