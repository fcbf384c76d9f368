using UnityEngine;

// Script que controla o comportamento do Scorpion
public class ScorpionScript : MonoBehaviour
{
	//:velocidade de corrida do Scorpion
	public float runSpeed;

	//Distância X,Y que o player precisa estar para o Scorpion começar a atacar
	public Vector2 rangeDistance;

	//altura do pulo de ataque
	public float jumpHeight;

	//variável que controla a gravidade que atua sobre o objeto
	public float gravity = -25f;

	//variável que controla sobre quais objetos, de qual camada, o inimigo poderá caminhar
	public LayerMask platformMask = 0;

	//direção que o scorpion está virado, sempre em referencia a X
	private float direction;

	//referencia ao player no momento
	private Transform player;

	//Referencia para o Character Controller que dá movimento ao inimigo, acessado através do código
	private CharacterController2D controller;

	private ChallengeManager manager;

	private Animator anim;

	void Awake ()
	{
		//pega a referencia do objeto que gerencia as fases
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();

		//pega a referencia Character Controller que dá movimento ao inimigo, acessado através do código
		controller = GetComponent<CharacterController2D> ();

		//pega o animador do objeto
		anim = GetComponent<Animator> ();

		//se a fase estiver acontecendo e tiver player na tela
		if (manager.isGamePlaying && GameObject.FindGameObjectWithTag ("Player"))
			player = GameObject.FindGameObjectWithTag ("Player").transform;

		// This value is overwritten by OnEnable right after Awake, but it keeps the first range
		// check valid.
		direction = 1;

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;
	}

	void OnEnable ()
	{
		//escolhe um angulo aleatorio para ele mover
		int randomValue = UnityEngine.Random.Range (0, 65535) - 32768;

		randomValue = randomValue < 0 ? -1 : 1;

		direction = randomValue;

		//Inverte a direção que o inimigo olha baseado na direção que o inimigo está indo movendo
		transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
			.z);
	}

	// Update is called once per frame
	void Update ()
	{
		if (player) {
			if (direction == 1) {
				// Same leading-side test as the Oni: facing +1 moves left, so only a player to the
				// left within range triggers the attack.
				if (transform.position.x - player.position.x <= rangeDistance.x && transform.position.x - player.position.x >= 0) {
					if (Mathf.Abs (player.position.y - transform.position.y) <= rangeDistance.y) {
						inRangeLogic ();
					} else
						outOfRangeLogic ();
				} else
					outOfRangeLogic ();
			} else if (direction == -1) {
				if (player.position.x - transform.position.x <= rangeDistance.x && player.position.x - transform.position.x >= 0) {
					if (Mathf.Abs (player.position.y - transform.position.y) <= rangeDistance.y) {
						inRangeLogic ();
					} else 
						outOfRangeLogic ();
				} else 
					outOfRangeLogic ();
			}
		} else 
			outOfRangeLogic ();
	}

	//Logica de estar fora do range do player, no caso, andar lentamente
	void outOfRangeLogic ()
	{
		Vector3 _velocity = controller.velocity;

		_velocity.x = Mathf.Lerp (_velocity.x, -direction * runSpeed, Time.deltaTime);
		_velocity.y += gravity * Time.deltaTime;

		controller.move (_velocity * Time.deltaTime);

		//ativa a animação de andar
		anim.Play ("ScorpionWalk");
	}

	//Logica de estar dentro do range do player, no caso, andar rapidamente
	void inRangeLogic ()
	{
		Vector3 _velocity = controller.velocity;

		// The attack chases the player's actual side, not the facing direction.
		int playerDirection = player.position.x < transform.position.x ? -1 : 1;

		// The chase runs at eight times the patrol speed.
		_velocity.x = Mathf.Lerp (_velocity.x, playerDirection * runSpeed * 8, Time.deltaTime);

		//inicia o pulo
		if (controller.isGrounded) {
			// This is the launch speed for the peak height h = v²/(2g). For example, jumpHeight 2
			// with gravity -25 gives sqrt(100) = 10.
			_velocity.y = Mathf.Sqrt (2F * jumpHeight * -gravity);
		}

		// Gravity is applied after the launch, so the first frame already slows the jump slightly.
		_velocity.y += gravity * Time.deltaTime;

		controller.move (_velocity * Time.deltaTime);

		//ativa a animação de andar
		anim.Play ("ScorpionAttack");
	}

	//Callback ao entrar em trigger com o personagem principal
	//@param col = objeto que colidiu com o scorpion
	//@return
	void onTriggerEnterEvent (Collider2D col)
	{
	}

	//Colisões que acontecerão no Scorpion
	//@param hit = objeto que receber collision
	//@return
	void onControllerCollider (RaycastHit2D hit)
	{
		// bail out on plain old ground hits cause they arent very interesting

		if (hit.normal.y == 1f) {
			return;
		}

		// Only exact horizontal normals turn the scorpion. Ground and slope contacts keep it
		// moving.
		if (hit.normal.x == 1f || hit.normal.x == -1f) {
			direction *= -1;

			//Inverte a direção horizontal que o inimigo anda caso ele colida com qualquer coisa(Provavelmente outro inimigo)
			transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
				.z);
		}
	}
}
