/*
 * Drops a weapon capsule at a random tile-map spawn point on a repeating timer, together with an
 * explosion effect. Awake builds prefabsInUse: in Endless mode from weapons whose achievement
 * status is 1, otherwise from the manager's selectedWeapons. Each weapon type is mapped to a
 * prefab through the prefabs list. spawnWeapon spawns only while the game is playing, no capsule
 * is waiting and the level is not the tutorial. A spawned capsule sets isWeaponWaitingPickup until
 * it is picked up or expires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.TileMapping.Unity;

public class WeaponSpawner : MonoBehaviour {
	public List<WeaponPrefab> prefabs;
	public GameObject capsule;
	public GameObject explosion;
	public float spawnRate;
	private List<GameObject> prefabsInUse;

	public float initialWaitTime;

	private ChallengeManager manager;

	private TileMap map;


	private void Awake(){
		// The spawner's own sprite, if it has one, is hidden at runtime.
		if(GetComponent<SpriteRenderer>()){
			GetComponent<SpriteRenderer>().enabled = false;
		}

		explosion.CreatePool(2);
		prefabsInUse = new List<GameObject>();
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		map = manager.transform.FindChild("Tilemap").GetComponent<TileMap>();
	


		if(manager.selectedMode == ChallengeManager.LevelMode.Endless){
			// Each unlocked achievement adds its matching prefab, and types with no entry in
			// prefabs are skipped because findPrefab returns null.
			foreach(String achieve in Achievements.achieve){
				if(Settings.getWeaponStatus(achieve) == 1){
					if(achieve == Achievements.flamethrower){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.Flamethrower);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.grenade){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.GrenadeLauncher);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.laser){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.Lasergun);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.machinegun){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.Machinegun);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.magnum){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.Magnum);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.minigun){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.Minigun);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.rocketlauncher){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.RocketLauncher);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
					if(achieve == Achievements.shotgun){
						GameObject temp = findPrefab(ChallengeManager.WeaponType.Shotgun);
						if(temp){
							prefabsInUse.Add(temp);
						}
					}
				}
			}
		}else{

			// Outside Endless mode the pool follows the manager's selectedWeapons, and a weapon
			// added twice is twice as likely to be rolled in chooseWeaponToSpawn.
			for(int i=0;i<manager.selectedWeapons.Count;i++){
				if(manager.selectedWeapons[i] == 0){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Handgun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == 0){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Handgun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.Flamethrower){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Flamethrower);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.GrenadeLauncher){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.GrenadeLauncher);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == 0){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Handgun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.Lasergun){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Lasergun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.Machinegun){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Machinegun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.Magnum){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Magnum);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.Minigun){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Minigun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.RocketLauncher){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.RocketLauncher);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
				if(manager.selectedWeapons[i] == ChallengeManager.WeaponType.Shotgun){
					GameObject temp = findPrefab(ChallengeManager.WeaponType.Shotgun);
					if(temp){
						prefabsInUse.Add(temp);
					}
				}
			}
		}
	}

	/// <summary>
	/// Searches the inspector list in order, so the first entry with a matching type wins, and null
	/// means no prefab is set for that type.
	/// </summary>
	public GameObject findPrefab(ChallengeManager.WeaponType wType){
		foreach(var weaponType in prefabs){
			if(weaponType.weapon == wType){
				return weaponType.weaponPrefab;
			}
		}

		return null;
	}

	void OnEnable () {
		// Starts the spawn timer on each enable: the first call comes after initialWaitTime
		// seconds, then one every spawnRate seconds.
		InvokeRepeating("spawnWeapon",initialWaitTime,spawnRate);	
	}
	
	void spawnWeapon () {
		// The waiting flag holds back a new capsule while an earlier one is still uncollected, and
		// an empty pool spawns nothing.
		if(manager.isGamePlaying && !manager.isWeaponWaitingPickup && !manager.isTutorial){
			if(prefabsInUse.Count > 0){
				chooseWeaponToSpawn();
			}
		}
	}
	
	void chooseWeaponToSpawn () {
		// Rerolls while the pick equals the last spawned weapon and the pool holds another weapon.
		int index = UnityEngine.Random.Range(0,prefabsInUse.Count);

		if(prefabsInUse[index] == manager.lastSpawnedWeapon && prefabsInUse.Exists(p => p != manager.lastSpawnedWeapon)){
			chooseWeaponToSpawn();
		}else{
		
		if(manager.isTutorial){
			manager.isWeaponWaitingPickup = false;
		}else{
			manager.isWeaponWaitingPickup = true;
		}
		
		if(map.weaponSpawnPoints.Count <= 0){
			return;
		}

		Vector2 point = map.weaponSpawnPoints[UnityEngine.Random.Range(0,map.weaponSpawnPoints.Count)];

		// Spawn points are stored in tile coordinates and scaled to world units; for example,
		// point (4,2) with TileWidth 1.5 and TileHeight 1 gives (6,2,0).
		Vector3 spawnPoint = new Vector3(point.x*map.TileWidth,point.y*map.TileHeight,0f);

		GameObject spawnedCapsule = capsule.Spawn(spawnPoint);
		// The pooled capsule gets the chosen prefab, which it equips on the player when touched.
		spawnedCapsule.GetComponent<WeaponPickup>().weaponPrefab = prefabsInUse[index];

		if(explosion != null){
			explosion.Spawn(spawnPoint,transform.rotation);
		}
	}
	}

	void Update()
	{
		// In the tutorial the waiting flag acts as a request: it is cleared at once, and a capsule
		// spawns three seconds later.
		if(manager.isTutorial && manager.isWeaponWaitingPickup){
			Invoke("chooseWeaponToSpawn",3f);
			manager.isWeaponWaitingPickup = false;
		}

		// Destroying the spawner when the game is done also ends its repeating spawn timer.
		if(manager.isGameDone){
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Inspector pair that maps a weapon type to its prefab, searched by findPrefab.
	/// </summary>
	[Serializable]
	public struct WeaponPrefab
	{
		public ChallengeManager.WeaponType weapon;
		public GameObject weaponPrefab;
	}
}
