/*
 * A weapon capsule that bobs in place and gives its weaponPrefab to the player on touch, clearing
 * the manager's waiting flag. Unparented capsules outside the tutorial are removed after
 * timeToLive seconds.
 */
using UnityEngine;

public class WeaponPickup : MonoBehaviour {
	public float timeToLive;
	private ChallengeManager manager;
	[HideInInspector]
	public GameObject weaponPrefab;
	private Animator anim;
	private float startY;
	
	private void Awake(){
		// The bob is measured from where the capsule was placed.
		startY = transform.position.y;
		if(transform.parent == null){
			manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
			if(!manager.isTutorial){
				Invoke("destroyWeapon",timeToLive);
			}
		}
	}

	private void Update(){
		if(Time.timeScale != 0){
			// PingPong over Time.time climbs from 0 to 1 in one second and falls back in the next,
			// so the capsule moves between 0.3 below and 0.3 above startY.
			transform.position = new Vector3(transform.position.x,startY+Mathf.Lerp(-0.3f,0.3f,Mathf.PingPong(Time.time,1)));
		}
	}

	
	private void destroyWeapon(){
		if(transform.parent == null)
		{
			manager.isWeaponWaitingPickup = false;
			Destroy(gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D info){
		if(transform.parent == null)
		{
			if(info.CompareTag("Player")){
				manager.isWeaponWaitingPickup = false;

				// The handler throws off any held weapon and instantiates this prefab as the new
				// one.
				info.GetComponent<WeaponHandler>().SetWeapon(weaponPrefab);

				if(manager.isTutorial){
					GameObject.Find ("InstructionsDisplay").GetComponent<Tutorial>().setMessage(GameObject.Find ("InstructionsDisplay").GetComponent<Tutorial>().shootMessage, Tutorial.TutorialState.SHOOT,2);
					manager.activatePortal();
				}

				Destroy(gameObject);
			}
		}
	}
}
