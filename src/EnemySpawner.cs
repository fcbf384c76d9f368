/*
 * Runs one enemy portal. On Awake it fills prefabsInUse, either from the manager's current wave
 * entry or from the player's selected enemy types, and on enable it schedules a repeating spawn
 * tick and a faster particle tick. A spawn tick may first advance the shared wave on the
 * ChallengeManager, then either spawns one random enemy or closes the portal; both outcomes
 * recycle this portal and ask the manager to activate a portal. The manager's wave index, kill
 * counters and active-enemy count are shared by every portal, so portals steer each other through
 * those fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {

	/// <summary>
	/// Pairs an enemy type with its prefab so findPrefab can resolve the manager's selected types;
	/// only the first entry for a type is ever returned.
	/// </summary>
	[System.Serializable]
	public struct EnemyPrefab
	{
		public ChallengeManager.EnemyType enemy;
		public GameObject enemyPrefab;

	}
	public List<EnemyPrefab> prefabs;

	/// <summary>
	/// Enemies this portal has spawned since it was last enabled, compared with spawnRound to
	/// decide when the portal closes without spawning.
	/// </summary>
	private int currentRound;
	/// <summary>
	/// This portal's copy of the manager's wave index, so spawnEnemy can notice when another portal
	/// has moved the shared wave and reload prefabsInUse.
	/// </summary>
	private int currentWave;

	public GameObject teleportObject;

  /// <summary>
  /// The spawn rate in seconds
  /// </summary>
  public float spawnRate;
  /// <summary>
  /// the spawn round.
  /// </summary>
  public int spawnRound;
  /// <summary>
  /// The prefabs in use.
  /// </summary>
  private List<GameObject> prefabsInUse;

  /// <summary>
  /// the time before the enemy spans for the first time
  /// </summary>
  public float initialWaitTime;

  /// <summary>
  /// the amount of enemies spawned
  /// </summary>
  public int enemyCounter;

  /// <summary>
  /// therefrence to the game manager
  /// </summary>
  ChallengeManager manager;

	/// <summary>
	/// The enemy death explosion pooller.
	/// </summary>
	ExplosionPooler enemyExplosionPooler;
	/// <summary>
	/// The count of the particle.
	/// </summary>
	int particleCount = 2;

  /// <summary>
  /// In difficulty mode every portal's Awake resets the manager's shared wave to 0, restarting the
  /// wave sequence for all portals.
  /// </summary>
  void Awake()
  {
    prefabsInUse = new List<GameObject>();
    manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();

    if (manager.useDifficultyEnemyList)
    {
      manager.currentWave = 0;
      setEnemyWave();
    }
    else
    {
      setRandomEnemies();
    }
		enemyExplosionPooler = GameObject.FindGameObjectWithTag("EnemyExplosionPool").GetComponent<ExplosionPooler> ();
  }

  /// <summary>
  /// used when difficulty mode is chosen
  /// </summary>
  void setEnemyWave()
  {
    // prefabsInUse is cleared first so the previous wave's enemies stop spawning; the entry's
    // spawn interval and enemy cap then overwrite manager values that every portal reads.
    currentWave = manager.currentWave;
    prefabsInUse.Clear();
    foreach (GameObject enemy in manager.enemyList[manager.currentWave].enemies)
    {
      prefabsInUse.Add(enemy);
    }
    manager.enemySpawningRate = manager.enemyList[manager.currentWave].timeToSpawn;
    manager.maximumEnemies = manager.enemyList[manager.currentWave].maxEnemies;
  }

  /// <summary>
  /// used when the custom mode is chosen
  /// </summary>
  void setRandomEnemies()
  {
    // Each selected entry adds its prefab once, so a type listed twice is added twice and becomes
    // twice as likely in the uniform pick; selecting Worm, Worm, Flea gives Worm a 2 in 3 chance.
    GameObject prefabToUse = null;
    for(int i = 0; i < manager.selectedEnemies.Count; i++)
    {
      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Worm)
      {
        // A null result means prefabs has no entry for this type, and the type is then left out
        // with no error.
        prefabToUse = findPrefab(ChallengeManager.EnemyType.Worm);
        if (prefabToUse)
        {
          // The first eight types are pooled with ten instances each.
          prefabToUse.CreatePool(10);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Flea)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.Flea);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(10);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Spider)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.Spider);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(10);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.BigBug)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.BigBug);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(10);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.SporeLauncher)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.SporeLauncher);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(10);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Flying)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.Flying);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(10);
          prefabsInUse.Add(prefabToUse);
        }
      }

			if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Scorpion)
			{
				prefabToUse = findPrefab(ChallengeManager.EnemyType.Scorpion);
				if (prefabToUse)
				{
					prefabToUse.CreatePool(10);
					prefabsInUse.Add(prefabToUse);
				}
			}

			if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Onis)
			{
				prefabToUse = findPrefab(ChallengeManager.EnemyType.Onis);
				if (prefabToUse)
				{
					prefabToUse.CreatePool(10);
					prefabsInUse.Add(prefabToUse);
				}
			}

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Mantis)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.Mantis);
        if (prefabToUse)
        {
          // From Mantis down the pools are created with one instance instead of ten.
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.SporeBug)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.SporeBug);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.RedWorm)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.RedWorm);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.QueenBee)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.QueenBee);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.DimensionalWorm)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.DimensionalWorm);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.LittleSporeBug)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.LittleSporeBug);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.FlyingFollows)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.FlyingFollows);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }

      if (manager.selectedEnemies[i] == ChallengeManager.EnemyType.Kabuto)
      {
        prefabToUse = findPrefab(ChallengeManager.EnemyType.Kabuto);
        if (prefabToUse)
        {
          prefabToUse.CreatePool(1);
          prefabsInUse.Add(prefabToUse);
        }
      }
    }
  }

	/// <summary>
	/// Linear search over prefabs returning the first matching prefab, or null when the type has no
	/// entry.
	/// </summary>
	public GameObject findPrefab(ChallengeManager.EnemyType eType)
	{
		foreach (var pref in prefabs) 
		{
			if (pref.enemy == eType) 
			{
				return pref.enemyPrefab;
			}
		}
		return null;
	}

  void OnEnable()
  {
    currentRound=0;
    Debug.LogWarning("the spawning rate is " + spawnRate);
    // The first spawn waits one full spawnRate and then repeats at that period; a spawnRate of 2
    // calls spawnEnemy at 2 s, 4 s and 6 s after enabling until cancelled.
    InvokeRepeating("spawnEnemy", spawnRate, spawnRate);
		// Particles start immediately and fire four times as often; with spawnRate 2 they burst at
		// 0, 0.5, 1 and 1.5 s before the first spawn.
		InvokeRepeating ("GenerateParticles", 0, spawnRate/4.0f);
  }

  /// <summary>
  /// cancel the invoke so it doesnt take place when the object is destroyed
  /// </summary>
  void OnDisable()
  {
    if (IsInvoking("spawnEnemy"))
    {
      CancelInvoke("spawnEnemy");
    }
		if (IsInvoking ("GenerateParticles")) 
		{
			CancelInvoke ("GenerateParticles");
		}
  }
  /// <summary>
  /// Called only through InvokeRepeating; while the manager reports the game not playing, a tick
  /// does nothing at all.
  /// </summary>
  void spawnEnemy()
  {

    //incase to respect the timer, as cancel invoke doesnt work when destroy is called
    if (manager.isGamePlaying)
    {
      //incrementing difficulty
      if (manager.useDifficultyEnemyList)
      {
        // Reaching the entry's nextWave kill threshold resets the shared kill count, but the wave
        // only advances if a later entry exists, so on the last entry the count just keeps
        // resetting.
        if (manager.totalWaveKills >= manager.enemyList[manager.currentWave].nextWave)
        {

          manager.totalWaveKills = 0;
          Debug.Log("current wave is " + manager.currentWave + " and the enemy list size is " + manager.enemyList.Count);
          if (manager.currentWave < manager.enemyList.Count - 1)//next wave event
          {
            manager.currentWave++;
            setEnemyWave();
          }

        }
        // Another portal may have advanced the wave; every portal follows the manager's wave.
        if (currentWave != manager.currentWave)
        {
          setEnemyWave();
        }
      }

      //kil the hole
      if (currentRound == spawnRound || manager.activeEnemies >= manager.maximumEnemies)
      {
        // The portal closes without spawning once it has spawned spawnRound enemies or when the
        // shared active count is at the cap; with spawnRound 0 the first tick already lands here.
        gameObject.Recycle();
        manager.activatePortal();
      }
      else
      {

        // In BossBattle mode an enemy comes out only before the first kill; afterwards a tick does
        // nothing and the portal stays open, repeating the check every spawnRate.
        if (manager.selectedMode == ChallengeManager.LevelMode.BossBattle)
        {
          if (manager.totalKills < 1)
          {
            int intIndex = Random.Range(0, prefabsInUse.Count);
            prefabsInUse[intIndex].Spawn(transform.position, transform.rotation);
            currentRound++;
            manager.activeEnemies += 1;
            enemyCounter++;
            Instantiate(teleportObject, transform.position, transform.rotation);
            // After one spawn the portal recycles itself and hands over to another activated
            // portal, so each activation yields at most one enemy.
            gameObject.Recycle();
            manager.activatePortal();
          }
        }
        else
        {
          // Integer Random.Range excludes the upper bound, so every entry of prefabsInUse is
          // equally likely.
          int intIndex = Random.Range(0, prefabsInUse.Count); //get a random index of an enemy
          prefabsInUse[intIndex].Spawn(transform.position, transform.rotation);
          currentRound++;
          manager.activeEnemies += 1;//adding an active enemy
          enemyCounter++; //increasing the enemy counter
          Instantiate(teleportObject, transform.position, transform.rotation);
          gameObject.Recycle();
          manager.activatePortal();
        }
      }

    }
  }
	void GenerateParticles()
	{
		for (int i = 0; i < particleCount; i++) 
		{
			enemyExplosionPooler.GenerateBulletImpact (transform.position);
		}
	}
  void Update()
  {
    // Polled every frame so portals close as soon as the manager marks the game done, without
    // waiting for the invoke timers.
    if (manager.isGameDone)
    {
      gameObject.Recycle();
    }
  }
}
