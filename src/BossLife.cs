using UnityEngine;

/// <summary>
/// Life of a boss: it can knock down the player's shield, and it dies in a long chain of
/// explosions.
/// </summary>
public class BossLife : EnemyLife {

	public void RemovePlayerShield () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
			player.GetComponent<PlayerScript>().DeactivateShield();
	}

	protected override void Explode (ExplosionPooler pool) {
		pool.GenerateRepeatExplosion(transform.position);
	}
}
