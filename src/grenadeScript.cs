/*
 * Grenade thrown in an arc toward the player's facing. It explodes on its timer, on touching an
 * enemy by trigger or collision, or when the game finishes. Exploding plays the optional sound,
 * shakes the camera, requests a blast from the explosion pool with argument 5, and recycles the
 * object.
 */
using UnityEngine;

public class grenadeScript : MonoBehaviour {

	public float timeToLive;
	public float speed;
	public float impulseX; 
	public float impulseY; 
	private float direction;
	public float damage; 
	private bool firstImpact;
	private ExplosionPooler pooler;
	public AudioClip sound;
	private AudioManager audioManager;
	private ScreenShake shake; 
	private Rigidbody2D rigidBody;
	private ChallengeManager manager;
	void Awake()
	{
		audioManager = AudioManager.instance;
		manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
		pooler = GameObject.FindGameObjectWithTag("ExplosionPool").GetComponent<ExplosionPooler>();
		shake = GetComponent<ScreenShake>();
		rigidBody = GetComponent<Rigidbody2D>();
	}
	
	void OnEnable()
	{
		Invoke("killIt", timeToLive);
		direction = GameObject.FindGameObjectWithTag("Player").transform.localScale.x;
		transform.localScale = new Vector3(direction, transform.localScale.y , transform.localScale.z); 
		// A single launch impulse on enable, from rest. Gravity shapes the arc from here.
		rigidBody.velocity = Vector2.zero;
		rigidBody.AddForce(Vector2.right * -direction * impulseX , ForceMode2D.Impulse);
		rigidBody.AddForce(Vector2.up * impulseY , ForceMode2D.Impulse);
	}
	
	public void killIt()
	{ 
		if(sound != null)
		{
			audioManager.PlaySound(sound);
		}
		shake.setCameraShake();
		pooler.GenerateExplosion(transform.position, 5);
		gameObject.Recycle();
		// Cancelling after recycling keeps the pending timed killIt from exploding a reused
		// grenade a second time.
		CancelInvoke ();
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

			if(info.gameObject.CompareTag("Enemy"))
			{   
				killIt ();
			}
		}
	}

	/// <summary>
	/// Collisions with anything other than an enemy are ignored here, so the grenade can bounce
	/// until its timer runs out.
	/// </summary>
	void OnCollisionEnter2D(Collision2D info)
	{
		
		if(!info.gameObject.CompareTag("Player"))
			
		{
			
			if(info.gameObject.CompareTag("Enemy"))
			{  
				killIt ();
			}
		}
	}
}
