/*
 * Gates firing: the cadence timer counts milliseconds, and canShoot turns true only once the timer
 * reaches firingCadence and ammo remains.
 */
using UnityEngine;

public class WeaponOptions : MonoBehaviour {
	public float firingCadence;
	public float firingCadenceTime;
	public int maxAmmo;
	public int currentAmmo;
	public float recoil;
	public bool canShoot;
	public string displayName;

	void Update () {
		firingCadenceTime += Time.deltaTime*1000;
		
		if(firingCadenceTime < firingCadence){
			canShoot = false;
		}else{
			if(currentAmmo <= 0){
				canShoot = false;
			}else{
				canShoot = true;	
			}
		}
	}
		
}
