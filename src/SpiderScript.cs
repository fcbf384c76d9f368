using UnityEngine;

// Script que controla o comportamento da aranha
public class SpiderScript : MonoBehaviour
{
	//velocidade de corrida a aranha
	public float runSpeed;

	//Distância X,Y que o player precisa estar para a aranha começar a atacar
	public Vector2 rangeDistance;

	//altura do pulo de ataque
	public float jumpHeight;

	//variável que controla a gravidade que atua sobre o objeto
	public float gravity = -25f;

	//variável que controla sobre quais objetos, de qual camada, o inimigo poderá caminhar
	public LayerMask platformMask = 0;

	//direção que a aranha está virada, sempre em referencia a X
	private float direction;

	//referencia ao player no momento
	private Transform player;

	//Referencia para o Character Controller que dá movimento ao inimigo, acessado através do código
	private CharacterController2D controller;

	private ChallengeManager manager;

	//animator do inimigo
	private Animator anim;

	void Awake ()
	{
		//pega a referencia do objeto que gerencia as fases
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();

		//pega a referencia Character Controller que dá movimento ao inimigo, acessado através do código
		controller = GetComponent<CharacterController2D> ();

		//pega referência do animador da aranha
		anim = GetComponent<Animator> ();

		//se a fase estiver acontecendo e tiver player na tela
		if (manager.isGamePlaying && GameObject.FindGameObjectWithTag ("Player"))
			player = GameObject.FindGameObjectWithTag ("Player").transform;

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;
	}

	void OnEnable ()
	{
		//escolhe direção aleatória inicial
		int randomValue = UnityEngine.Random.Range (0, 65535) - 32768;

		randomValue = randomValue < 0 ? -1 : 1;

		direction = randomValue;

		//Inverte a direção que o inimigo olha baseado na direção que o inimigo está indo movendo
		transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
			.z);
	}

	void OnDisable ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (player != null) {
			// Unlike the Oni and scorpion, the spider reacts to a player on either side, within
			// the x and y ranges.
			if (Mathf.Abs (player.position.x - transform.position.x) <= rangeDistance.x) {
				if (Mathf.Abs (player.position.y - transform.position.y) <= rangeDistance.y) {
					inRangeLogic ();
				} else {
					outOfRangeLogic ();
				}
			} else {
				outOfRangeLogic ();
			}

		} else {
			outOfRangeLogic ();
		}
	}

	//Lógica de estar fora do range do player, player ainda na tela no momento
	void outOfRangeLogic ()
	{
		Vector3 _velocity = controller.velocity;

		_velocity.x = Mathf.Lerp (_velocity.x, -direction * runSpeed, Time.deltaTime);
		_velocity.y += gravity * Time.deltaTime;

		controller.move (_velocity * Time.deltaTime);

		//ativa a animação de apenas parar fora de range
		anim.Play ("Spider");
	}

	//Lógica de estar dentro do range do player
	void inRangeLogic ()
	{
		Vector3 _velocity = controller.velocity;

		int playerDirection = player.position.x < transform.position.x ? -1 : 1;

		//lógica que verifica se o player está virado na mesma direção. Se sim, ele faz o inimigo virar na direção do player imediatamente
		direction = -playerDirection;

		//Inverte a direção que o inimigo olha baseado na direção que o inimigo está indo movendo
		transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
			.z);

		// Horizontal chase uses the player's side directly, independent of the direction flag.
		_velocity.x = Mathf.Lerp (_velocity.x, playerDirection * runSpeed, Time.deltaTime);

		//inicia o pulo
		if (controller.isGrounded) {
			// A jump is relaunched on every grounded frame in range, so the spider keeps hopping
			// toward the player.
			_velocity.y = Mathf.Sqrt (2F * jumpHeight * -gravity);
		}

		_velocity.y += gravity * Time.deltaTime;
		controller.move (_velocity * Time.deltaTime);

		//ativa a animação de andar para frente e ajustar o pulo
		anim.Play ("SpiderJump");
	}

	//Callback ao entrar em trigger com o personagem principal
	//@param col = objeto que colidiu com a aranha
	//@return
	void onTriggerEnterEvent (Collider2D col)
	{
	}

	//Colisões que acontecerão na aranha
	//@param hit = objeto que receber collision
	//@return
	void onControllerCollider (RaycastHit2D hit)
	{
		// bail out on plain old ground hits cause they arent very interesting

		if (hit.normal.y == 1f) {
			return;
		}

		if (hit.normal.x == 1f || hit.normal.x == -1f) {
			direction *= -1;

			//Inverte a direção horizontal que o inimigo anda caso ele colida com qualquer coisa(Provavelmente outro inimigo)
			transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
				.z);
		}
	}
}
