using UnityEngine;

/// <summary>
/// Life of a boss: it can knock down the player's shield, and it dies in a long chain of
/// explosions.
/// </summary>
public class BossLife : EnemyLife {

	/// <summary>
	/// The level prefab holds the boss and the game scene holds the HUD, so the boss hands itself
	/// (and its full, scaled life) to the progress slider.
	/// </summary>
	void Start () {
		GameObject slider = GameObject.Find("ProgressSlider");
		if (slider != null) {
			slider.GetComponent<ProgressSlider>().boss = this;
			slider.GetComponent<ProgressSlider>().initialLife = lifePoints;
		}
	}

	public void RemovePlayerShield () {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
			player.GetComponent<PlayerScript>().DeactivateShield();
	}

	protected override void Explode (ExplosionPooler pool) {
		pool.GenerateRepeatExplosion(transform.position);
	}
}
