using UnityEngine;

// Script que controla o comportamento dos projeteis que são lançados, invocado apartir do prefa "SpiderBullet" ou "GreenRedMantisBullet" ou "RedMantisBullet".
public class ProjectileCollision : MonoBehaviour
{
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	//Callback ao entrar em trigger com o personagem principal, método que controla as colisões dos projeteis e as interações entre eles.
	//@param col = objeto que colidiu com o o projetil
	//@return
	public void onTriggerEnterEvent (Collider2D col)
	{
		// An ammo hit is detected here but changes nothing yet.
		if (col.CompareTag ("PlayerAmmo")) {
		}
	}
}
