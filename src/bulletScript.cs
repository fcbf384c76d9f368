/*
 * Bullet that takes one launch impulse toward the player's facing plus a small random vertical
 * kick. It damages an enemy it enters, then leaves an impact effect and returns to the pool. It
 * also ends on walls, on its timer, or when the game finishes.
 */
using UnityEngine;

public class bulletScript : MonoBehaviour {


	public float timeToLive;
	public LayerMask platformMask; 
	public float speed;
	public float damage;
	public Vector2 verticalRandomness;
	private float randomV;
	private bool isAwake; 
	private float direction;
	private RaycastHit2D hit;
	private ExplosionPooler explosionPool;
	private Transform player; 
	private Rigidbody2D rigidBody;
	private ChallengeManager manager; 
	void Awake()
	{
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager>();
		explosionPool = GameObject.FindGameObjectWithTag ("ExplosionPool").GetComponent<ExplosionPooler>();
		rigidBody = GetComponent<Rigidbody2D> ();
	}
	
	void OnEnable()
	{
		rigidBody.WakeUp();
		Invoke("killIt", timeToLive);
		direction = player.localScale.x;
		transform.localScale = new Vector3 (direction, transform.localScale.y, transform.localScale.z); 
		randomV = Random.Range(verticalRandomness.x , verticalRandomness.y); 
		rigidBody.AddForce(Vector2.right * -direction * speed , ForceMode2D.Impulse);
		// The vertical kick scales with the frame time at firing, so randomV 2, speed 10 and
		// deltaTime 0.02 give an upward impulse of 0.4.
		rigidBody.AddForce(Vector2.up * randomV *  (speed * Time.deltaTime) , ForceMode2D.Impulse);
	}

	public void killIt()
	{
		explosionPool.GenerateBulletImpact(transform.position); 
		// Clearing velocity and sleeping the body stops a reused bullet from carrying old motion,
		// and OnEnable wakes it again.
		rigidBody.velocity = Vector2.zero; 
		rigidBody.Sleep();
		gameObject.Recycle();
		CancelInvoke(); 
	}

	void Update()
	{
		if(manager.isGameDone)
		{
			killIt();
		}
	}
	void OnTriggerEnter2D(Collider2D info)
	{
		 
		if(!info.gameObject.CompareTag("Player"))

		{
			
			if(info.gameObject.CompareTag("Wall"))
			{
				killIt();
			}
			
			if(info.gameObject.CompareTag("Enemy"))
			{
				if (info.GetComponent<EnemyLife>() != null) { 
					info.GetComponent<EnemyLife> ().takeDamage (damage, (int)-direction); 
				} 

				killIt(); 
			}
		}
	}
}
