using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Life of an enemy (or portal). takeDamage lowers lifePoints unless isProtected; Update notices
/// the death: the kill is counted, the enemy explodes, bleeds, drops an orb and goes back to its
/// pool. Pooled enemies get their full life back on every spawn.
/// </summary>
public class EnemyLife : MonoBehaviour {

	public float lifePoints;
	public bool isProtected;
	public AudioClip damageSound;
	public Color hitColor = Color.red;
	[HideInInspector]
	public int lastHitDirection;

	protected AudioManager audioManager;
	protected ChallengeManager manager;

	private float initialLifePoints;
	private List<SpriteRenderer> tintedRenderers = new List<SpriteRenderer>();
	private List<Color> originalColors = new List<Color>();

	public virtual void Awake () {
		initialLifePoints = lifePoints;
		GameObject map = GameObject.FindGameObjectWithTag("Map");
		if (map != null)
			manager = map.GetComponent<ChallengeManager>();
	}

	/// <summary>
	/// The prefab's life, scaled by the level's enemyLifeMultiplier when that is above 0.
	/// </summary>
	void OnEnable () {
		audioManager = AudioManager.instance;
		lifePoints = initialLifePoints;
		if (manager != null && manager.enemyLifeMultiplier > 0f)
			lifePoints *= manager.enemyLifeMultiplier;
	}

	public virtual void takeDamage (float lifePointsLost, int direction) {
		if (isProtected)
			return;
		ChangeColorToAllElements(transform.parent != null ? transform.parent : transform);
		Invoke("ResetColor", 0.1f);
		lifePoints -= lifePointsLost;
		if (lifePoints <= 0)
			lastHitDirection = direction;
		if (damageSound != null && audioManager != null)
			audioManager.PlaySound(damageSound);
	}

	void Update () {
		if (lifePoints <= 0)
			Die();
	}

	void Die () {
		if (manager != null) {
			manager.totalKills++;
			manager.totalWaveKills++;
			manager.activeEnemies = Mathf.Max(0, manager.activeEnemies - 1);
		}
		GameObject explosionPool = GameObject.FindGameObjectWithTag("EnemyExplosionPool");
		if (explosionPool != null)
			Explode(explosionPool.GetComponent<ExplosionPooler>());
		BloodPool bloodPool = FindObjectOfType<BloodPool>();
		if (bloodPool != null) {
			bloodPool.GenerateParticles(transform, lastHitDirection);
			bloodPool.GenerateOrbs(transform, lastHitDirection);
		}
		CancelInvoke("ResetColor");
		ResetColor();
		gameObject.Recycle();
	}

	protected virtual void Explode (ExplosionPooler pool) {
		pool.GenerateExplosion(transform.position);
	}

	/// <summary>
	/// Tints every sprite at or below root with hitColor; ResetColor gives back the colours they
	/// had before the first tint.
	/// </summary>
	public void ChangeColorToAllElements (Transform root) {
		foreach (SpriteRenderer sprite in root.GetComponentsInChildren<SpriteRenderer>()) {
			if (!tintedRenderers.Contains(sprite)) {
				tintedRenderers.Add(sprite);
				originalColors.Add(sprite.color);
			}
			sprite.color = hitColor;
		}
	}

	public void ResetColor () {
		for (int i = 0; i < tintedRenderers.Count; i++) {
			if (tintedRenderers[i] != null)
				tintedRenderers[i].color = originalColors[i];
		}
		tintedRenderers.Clear();
		originalColors.Clear();
	}
}
