using System.Collections;
using UnityEngine;

public class QueenBeeScript : MonoBehaviour
{
	//veocidade de corrida
	public float runSpeed;

	//giro 360 para iniciar a batalha
	public float introTime;

	//tempo entre a descida e o reinicio do pulo, com a sequência de ataques na tela.
	public float stingTime;

	//tempo entre ataques em sequencia parada
	public float timeBetweenStings;

	//tempo de voo para cima antes de iniciar os ataques em voo
	public float flyUpTime;

	//tempo de voo para baixo, antes de iniciar ataques parado
	public float flyDownTime;

	//quanto tempo a rainha fica sobrevoando a cena
	public float flyOverTime;

	//quanto tempo em segundos entre os ataques do drop
	public float timeBetweenDrops;

	//gota do ataque headshot
	public GameObject drop;

	//ferrão do ataque em linha reta
	public GameObject sting;

	//variável que controla sobre quais objetos, de qual camada, o inimigo poderá caminhar
	public LayerMask platformMask = 0;

	//condicional lógico da direção do boss
	private Vector2 direction;

	private EnemyLife life;

	//Referencia para o Character Controller que dá movimento ao inimigo, acessado através do código
	private CharacterController2D controller;

	void Awake ()
	{
		//pega a referencia Character Controller que dá movimento ao inimigo, acessado através do código
		controller = GetComponent<CharacterController2D> ();

		//pega o componente de vida do inimigo
		life = GetComponent<EnemyLife> ();

		//manda o Boss se movimentar totalmente para esquerda
		direction.x = -1;

		//inicializa o valor do ponto y do voo do boss para iniciar indo para baixo
		direction.y = -1;

		//cria um pool objetos para drop e sting
		drop.CreatePool (5);
		// Five of each projectile are pooled for the drop and sting attacks.
		sting.CreatePool (5);

		//Inverte o eixo X do boss para ele olhar para a cena certa
		transform.localScale = new Vector3 (direction.x, transform.localScale.y, transform.localScale
			.z);

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;

		// The fight cycle is intro, then up, fly-over with drops, down, stings, and back to up.
		StartCoroutine (introBehavior ());
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//Lógica de comportamento de intro do chefe
	//@return
	IEnumerator introBehavior ()
	{
		//Esconde a barra de vida e o dano no boss durante a intro
		life.isProtected = true;

		float currentTime = 0f;

		while (currentTime <= introTime) {
			Debug.LogWarning ("is in intro");
			currentTime += Time.deltaTime;

			yield return new WaitForSeconds (Time.deltaTime);
		}

		StartCoroutine (upBehavior ());
	}

	//Comportamento de sobe no ar
	//@return
	IEnumerator upBehavior ()
	{
		//Esconde a barra de vida e o dano no boss durante a intro
		life.isProtected = true;

		float currentTime = 0f;

		//mudar a cor do boss porque acabou a introdução
		GetComponent<SpriteRenderer> ().material.color = Color.white;

		while (currentTime <= flyUpTime) {
			Vector3 _velocity = controller.velocity;

			//move to up
			_velocity.y = Mathf.Lerp (_velocity.y, -direction.y * runSpeed, Time.deltaTime);

			controller.move (_velocity * Time.deltaTime);
			
			currentTime += Time.deltaTime;
			yield return new WaitForSeconds (Time.deltaTime);
		}

		StartCoroutine (flyAndDropBehavior ());
	}

	//Comportamento de voar e se preparar para descer com ataque
	//@return
	IEnumerator flyAndDropBehavior ()
	{
		float currentTime = 0f;
		float currentDropTime = 0f;

		// This flips y so the next down phase moves toward the ground. The flip in
		// launchStingsBehavior restores it before the next climb.
		direction.y *= -1;

		while (currentTime <= flyOverTime) {
			Vector3 _velocity = controller.velocity;

			//move para esquerda baseado na direção X
			_velocity.x = Mathf.Lerp (_velocity.x, -direction.x * runSpeed, Time.deltaTime);

			controller.move (_velocity * Time.deltaTime);

			currentDropTime += Time.deltaTime;

			// The drop timer resets to zero instead of carrying the overshoot, so the spacing is
			// slightly longer than timeBetweenDrops.
			if (currentDropTime >= timeBetweenDrops) {
				currentDropTime = 0f;

				dropAttack ();
			}
			
			currentTime += Time.deltaTime;
			yield return new WaitForSeconds (Time.deltaTime);
		}

		StartCoroutine (downBehavior ());
	}

	//Ataque headshot
	//@return
	void dropAttack ()
	{
		drop.Spawn (transform.position);
	}

	//Comportamento de descer
	//@return
	IEnumerator downBehavior ()
	{
		float currentTime = 0f;

		direction.x *= -1;

		//Inverte o eixo X do boss para ele olhar para o outro lado do voo
		transform.localScale = new Vector3 (direction.x, transform.localScale.y, transform.localScale
			.z);

		while (currentTime <= flyDownTime) {
			Vector3 _velocity = controller.velocity;

			//move para baixo baseado na direção y
			_velocity.y = Mathf.Lerp (_velocity.y, -direction.y * runSpeed, Time.deltaTime);

			controller.move (_velocity * Time.deltaTime);
			
			currentTime += Time.deltaTime;
			yield return new WaitForSeconds (Time.deltaTime);
		}

		// Vertical speed is zeroed so the queen hovers during the sting phase instead of drifting.
		controller.velocity.y = 0;
		
		StartCoroutine (launchStingsBehavior ());
	}

	//descer e atacar com stings
	//@return
	IEnumerator launchStingsBehavior ()
	{
		// The queen can only be damaged while she is down firing stings.
		life.isProtected = false;
		
		float currentTime = 0f;

		direction.y *= -1;

		GetComponent<SpriteRenderer> ().material.color = Color.red;

		while (currentTime <= stingTime) {
			currentTime += Time.deltaTime;

			// The wait happens before each sting, so the first sting comes timeBetweenStings after
			// landing.
			yield return new WaitForSeconds (timeBetweenStings);

			currentTime += timeBetweenStings;

			stingAttack ();
		}

		StartCoroutine (upBehavior ());
	}

	//ataque sting
	//@return
	void stingAttack ()
	{
		sting.Spawn (transform.position);
	}

	//Callback ao entrar em trigger com o personagem principal
	//@param col = objeto que colidiu com o rei das vespas
	//@return
	void onTriggerEnterEvent (Collider2D col)
	{
	}

	//Colisões que acontecerão na rainha das vespas
	//@param hit = objeto que receber collision
	//@return
	void onControllerCollider (RaycastHit2D hit)
	{
	}
}
