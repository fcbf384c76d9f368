using UnityEngine;
using System.Collections;

// Script que controla o comportamento da minhoquinha 
public class RedWormScript : MonoBehaviour
{
	//veocidade de corrida
	public float runSpeed;

	//força de inércia da corrida
	public float damping;

	//variável que controla a gravidade que atua sobre o objeto
	public float gravity = -25f;

	//variável que controla sobre quais objetos, de qual camada, o inimigo poderá caminhar
	public LayerMask platformMask = 0;

	//condicional lógico da direção do worm
	private float direction;

	//variável que controla a escanear o chão para ver qual valor mínimo que a minhoquinha pode se aproximar para não cair, 
	//assim ela fica invertendo de direção ao chegar em plataformas.
	private RaycastHit2D floorCheck;

	//Pega a imagem de sprite do worm
	private Sprite sprite;

	//Referencia para o Character Controller que dá movimento ao inimigo, acessado através do código
	private CharacterController2D controller;

	void Awake ()
	{
		//pega a referencia Character Controller que dá movimento ao inimigo, acessado através do código
		controller = GetComponent<CharacterController2D> ();

		//pega o sprite do personagem que esta no objeto que esse script foi anexado
		sprite = GetComponent<SpriteRenderer> ().sprite;

		controller.onControllerCollidedEvent += onControllerCollider;
		controller.onTriggerEnterEvent += onTriggerEnterEvent;
	}

	void OnEnable ()
	{
		//escolhe um angulo aleatorio para ele mover
		int randomValue = UnityEngine.Random.Range (0, 65535) - 32768;

		// The range split gives about even odds of -1 or 1. Zero maps to 1.
		randomValue = randomValue < 0 ? -1 : 1;

		direction = randomValue;

		//Inverte a direção que o inimigo olha baseado na direção que o inimigo está indo movendo
		transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
			.z);
		// The edge check runs as a coroutine tied to enable, and OnDisable stops it for pooled
		// reuse.
		StartCoroutine (WallCheck ());
	}

	void OnDisable ()
	{
		StopAllCoroutines ();
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 _velocity = controller.velocity;

		//movimento 2D do inimigo, movendo no X lentamente com ajuda da inercia do damping
		_velocity.x = Mathf.Lerp (_velocity.x, -direction * runSpeed, Time.deltaTime * damping);
		_velocity.y += gravity * Time.deltaTime;

		controller.move (_velocity * Time.deltaTime);
	}

	//Scaneamento continuo do chão para ver qual valor mínimo que a minhoquinha pode se aproximar para não cair, 
	//assim ela fica invertendo de direção ao chegar em plataformas.
	//@return
	IEnumerator WallCheck ()
	{
		while (true) {
			//ponto do sprite raio feito para scanear a quantidade mínima que pode se aproximar sem colidir na posição x da minhoquinha.
			Vector2 rayPosition = new Vector2 (transform.position.x + sprite.bounds.size.x / 2f * -transform.localScale.x, transform.position.y);

			//desenha um raio na direção Y+ do personagem até a distância da  altura dele 
			floorCheck = Physics2D.Raycast (rayPosition, -Vector2.up, sprite.bounds.size
				.y, platformMask);

			// The worm turns only when grounded, so it does not reverse in mid-air while falling.
			if (floorCheck.collider == null && controller.isGrounded) {
				direction *= -1;
				// Horizontal speed is zeroed so the lerp restarts from rest in the new direction,
				// instead of carrying the worm over the edge.
				controller.velocity.x = 0;

				//Inverte a direção que o inimigo olha baseado na direção que o inimigo está indo movendo
				transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale
					.z);
			}

			//Desenha os raios ciano
			Debug.DrawRay (new Vector3 (rayPosition.x, rayPosition.y), Vector3.down * sprite
				.bounds.size.y, Color.cyan);

			// A zero-length wait resumes next frame, so the check runs about once per frame.
			yield return new WaitForSeconds (Time.deltaTime);
		}
	}

	//Callback ao entrar em trigger com o personagem principal
	//@param col = objeto que colidiu com a worm vermelha.
	//@return
	void onTriggerEnterEvent (Collider2D col)
	{
		if (col.CompareTag ("PlayerAmmo")) {
		}
	}

	//Colisões que acontecerão na worm vermelha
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
