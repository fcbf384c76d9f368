/*
 * Fires an instant horizontal beam from the player's position whenever enabled. Rays sweep ahead
 * and damage enemies short of the first wall, then pooled impact and lightning effects are laid
 * along the beam. Facing comes from the player's x scale, with the beam running toward negative x
 * when that scale is positive.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour {
	
	public float timeToLive;
	public float speed;
	public float damage;
	private float direction;
	private Vector3 impactDestination;
	public GameObject lightningEffect;
	public GameObject impactPointEffect;
	public LayerMask platformMask = 0; 
	public LayerMask defaultMask = 0; 
	private ChallengeManager manager;
	private Transform player;
	public int maxImpactDistance = 300;
	public int rayNumber = 1;
	public int rayNDistance = 5;
	
	
	/// <summary>
	/// Pools and scene lookups are set up once per instance, while per-shot work sits in OnEnable,
	/// which Unity calls on every activation.
	/// </summary>
	void Awake()
	{
		lightningEffect.CreatePool(15);
		impactPointEffect.CreatePool(2);
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager>();
		player = GameObject.FindGameObjectWithTag ("Player").transform;

	}
	
	void OnEnable() {
		
		Invoke("killIt", timeToLive);
		direction = player.localScale.x;
		transform.position = player.transform.position;
		// With no wall on the ray, the beam ends at its full length.
		impactDestination = transform.position + Vector3.right * -direction * maxImpactDistance;


		for (int i = 0; i < rayNumber; i++)
		{ 


						// Ray i starts rayNumber * rayNDistance * i above the laser, so 3 rays
						// with a spacing of 5 start at offsets 0, 15 and 30.
						RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector3(transform.position.x, transform.position.y + (rayNumber * rayNDistance * i) , transform.position.z) , Vector2.right * -direction, maxImpactDistance , defaultMask);
						Debug.DrawRay (new Vector3(transform.position.x, transform.position.y + (rayNumber * rayNDistance * i) , transform.position.z), Vector2.right * -direction * maxImpactDistance, Color.blue, 1f); 
						
						for (int j = 0; j < hit.Length; j++)
						{

							if (hit[j].collider != null)
							{
								
								if(hit[j].collider.gameObject.CompareTag("Wall"))
								{
									// The beam ends at the wall's centre rather than the hit
									// point, and a later ray that meets a wall overwrites this.
									impactDestination = hit[j].collider.transform.position;
									// Hits come nearest first; the first wall stops the beam.
									break;
								}
								
								if(hit[j].collider.gameObject.CompareTag("Enemy") && hit[j].collider.GetComponent<EnemyLife>() != null)
								{
									// Raycast hits pass 0 as the second argument, while trigger
									// hits pass the negated facing.
									hit[j].collider.GetComponent<EnemyLife>().takeDamage(damage, 0);
								}
							}
						}


		}
		impactPointEffect.Spawn(impactDestination, transform.rotation); 


		// One lightning segment is placed per whole 12 units, stepping back from the impact point
		// toward the laser, so a 300-unit beam gives 25.
		for(int i = 0; i < (int)Vector2.Distance(impactDestination, transform.position) / 12; i++)
		{

			lightningEffect.Spawn(new Vector3(impactDestination.x - -direction * 12 * i, transform.position.y  , impactDestination.z), transform.rotation); 
		}

		transform.localScale = new Vector3(direction, transform.localScale.y , transform.localScale.z); 
		
		killIt(); 
		
	}
	
	void OnTriggerEnter2D(Collider2D info)
	{
		
		if(!info.gameObject.CompareTag("Player"))

		{
			
			if(info.gameObject.CompareTag("Wall"))

			{
				direction *= -1;
				transform.localScale = new Vector3(direction, transform.localScale.y , transform.localScale.z); 
			}
			
			if(info.gameObject.CompareTag("Enemy") && info.GetComponent<EnemyLife>() != null)
			{
				info.GetComponent<EnemyLife>().takeDamage(damage, (int)-direction); 
			}
		}
	}

	void Update()
	{
		killIt(); 
	}

	public void killIt()
	{
		gameObject.Recycle();
		// Cancelling after recycling stops the pending timed killIt from firing on a reused
		// instance.
		CancelInvoke(); 
	}
}
