using UnityEngine;

// Script que controla o comportamento do Portal de Vaspas
public class PortalScript : MonoBehaviour
{
	//controle de contador de crescimento
	private int growthCounter;

	private ChallengeManager manager;

	void Awake ()
	{
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager> ();
	}

	void  OnEnable ()
	{
		growthCounter = 0;
		transform.localScale = Vector3.one;

		// Growth first runs three seconds after each enable, then every three seconds after that.
		InvokeRepeating ("growth", 3, 3);
	}

	//Método que gerencia o crescimento dos portais
	//@return
	void growth ()
	{
		growthCounter += 1;

		// Scale compounds: after n growths it is 1.2^n. For example, after 3 it is about 1.73.
		transform.localScale *= 1.2F;

		// Each growth adds 2 life, so a portal left alone gets harder to destroy.
		GetComponent<EnemyLife> ().lifePoints += 2;
	}

	// Update is called once per frame
	void Update ()
	{
		//condição de destruição do portal ao tomar dano
		if (GetComponent<EnemyLife> ().lifePoints <= 0) {
			// This runs every frame while life is at or below zero, so activatePortal can be
			// called repeatedly until something disables the portal.
			manager.activatePortal ();
		}
	}
}
