/*
 * Keeps the player's current weapon as a child object. Awake equips the map's starter weapon with
 * the map's starter ammo. SetWeapon throws off any held weapon by adding WeaponThrow and spawns a
 * fresh copy of a prefab. ChangeWeapon instead destroys the held children and re-parents an
 * existing weapon object. Both place the weapon against the holder's sprite, copy its facing
 * scale, hook it to the virtual controller, refresh the ammo HUD and show the weapon's localized
 * name. Number keys 0 to 9 equip weaponList entries directly.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

//Handles the weapon held by the player
public class WeaponHandler : MonoBehaviour {
	Sprite sprite;
	private ChallengeManager manager;

	public List<GameObject> weaponList;
	public GameObject activeWeapon;
	public AudioClip sound;
	private MessageSystem msgSystem;

	private void Awake(){
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		GameObject starterWeapon = manager.starterWeapon;
		msgSystem = GameObject.Find ("InGameUI").GetComponent<MessageSystem>();

		// The ammo is written on the prefab itself, so the copy that SetWeapon instantiates from
		// it starts with that ammo.
		if(starterWeapon)
			starterWeapon.GetComponent<WeaponOptions>().currentAmmo = manager.starterAmmo;
		
		SetWeapon(starterWeapon);

	}

	public void SetWeapon(GameObject weapon){
		// In its Start, WeaponThrow detaches the old weapon and destroys it shortly after, so the
		// weapon flies off instead of vanishing.
		if(transform.childCount > 0){
			foreach(Transform child in transform){
				child.gameObject.AddComponent<WeaponThrow>();
			}
		}
		
		AudioManager.instance.PlaySound(sound);
		
		sprite = GetComponent<SpriteRenderer>().sprite;
		// The weapon sits 0.6 sprite widths against the holder's x scale and a quarter sprite
		// height down; for example, a 2-unit-wide sprite at scale x 1 puts it 1.2 units left.
		Vector2 spawnPosition = new Vector2(transform.position.x+sprite.bounds.size.x*0.6f*transform.localScale.x*-1,transform.position.y-sprite.bounds.size.y/4);	
		if(weapon){
			
			GameObject spawn = Instantiate(weapon,spawnPosition, Quaternion.identity) as GameObject;
			spawn.GetComponent<SpriteRenderer>().transform.localScale = transform.localScale;
			spawn.transform.parent = transform;
			spawn.GetComponent<Shoot>().SetHookToVirtualController();
			spawn.GetComponent<Shoot>().UpdateAmmoHUD();

			// Outside play the weapon is still attached, but its collider and sprite are turned
			// off.
			if(!manager.isGamePlaying){
				spawn.GetComponent<BoxCollider2D>().enabled = false;
				spawn.GetComponent<SpriteRenderer>().enabled = false;
			}

			msgSystem.SetNewMessage(LanguageManager.Instance.GetTextValue(weapon.GetComponent<WeaponOptions>().displayName),transform.position,transform.rotation, 1);

			manager.lastSpawnedWeapon = weapon;
		}
	}

	public void ChangeWeapon(GameObject weapon){
		if(transform.childCount > 0){
			foreach(Transform child in transform){
				Destroy(child.gameObject);
			}
		}

		AudioManager.instance.PlaySound(sound);

		sprite = GetComponent<SpriteRenderer>().sprite;
		Vector2 spawnPosition = new Vector2(transform.position.x+sprite.bounds.size.x*0.6f*transform.localScale.x*-1,transform.position.y-sprite.bounds.size.y/4);	

		weapon.GetComponent<SpriteRenderer>().transform.localScale = transform.localScale;
		weapon.transform.position = spawnPosition;
		weapon.transform.parent = transform;
		weapon.GetComponent<Shoot>().SetHookToVirtualController();
		weapon.GetComponent<Shoot>().UpdateAmmoHUD();
		
		if(!manager.isGamePlaying){
			weapon.GetComponent<BoxCollider2D>().enabled = false;
			weapon.GetComponent<SpriteRenderer>().enabled = false;
		}	
		GameObject.Find ("InGameUI").GetComponent<MessageSystem>().SetNewMessage(LanguageManager.Instance.GetTextValue(weapon.GetComponent<WeaponOptions>().displayName), transform.position, transform.rotation, 1);
	}
	
	void Update () {
		
		if(Input.GetKeyDown (KeyCode.Alpha0)){
			SetWeapon(weaponList[0]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha1)){
			SetWeapon(weaponList[1]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha2)){
			SetWeapon(weaponList[2]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha3)){
			SetWeapon(weaponList[3]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha4)){
			SetWeapon(weaponList[4]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha5)){
			SetWeapon(weaponList[5]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha6)){
			SetWeapon(weaponList[6]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha7)){
			SetWeapon(weaponList[7]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha8)){
			SetWeapon(weaponList[8]);
		}
		if(Input.GetKeyDown (KeyCode.Alpha9)){
			SetWeapon(weaponList[9]);
		}
	}
}
