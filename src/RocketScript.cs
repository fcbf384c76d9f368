/*
 * Rocket that flies along the player's facing, building up speed over several steps. It explodes
 * on nearing a wall or enemy, on its timer, or when the game ends. Each explosion plays the
 * optional sound, shakes the camera and asks the shared explosion pool for a blast at the rocket's
 * position with argument 10.
 */
using UnityEngine;
using System.Collections;


public class RocketScript : MonoBehaviour {
	
	public float timeToLive;
	public float speed;
	public float damage;
	public LayerMask platformMask; 

	public Vector2 verticalRandomness;
	private float randomV; 
	private float direction; 
	private float initialSpeed;
	public AudioClip sound;
	private AudioManager audioManager;
	private ExplosionPooler explosionPooler;
	private ScreenShake shake; 
	private Rigidbody2D rigidBody;
	private ChallengeManager manager;
	private SpriteRenderer sprite; 
	private RaycastHit2D hit;
	public LayerMask defaultMask = 0; 
	public int maxImpactDistance = 300;
	
	void Awake()
	{

		audioManager = AudioManager.instance;
		explosionPooler = GameObject.FindGameObjectWithTag("ExplosionPool").GetComponent<ExplosionPooler>(); 
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager>();
		sprite = GetComponent<SpriteRenderer>();
		shake = GetComponent<ScreenShake>();
		rigidBody = GetComponent<Rigidbody2D>();

	}
	
	void OnEnable()
	{
		Invoke("killIt", timeToLive);
		direction = GameObject.FindGameObjectWithTag("Player").transform.localScale.x;
		transform.localScale = new Vector3(direction, transform.localScale.y , transform.localScale.z); 

		randomV = Random.Range(verticalRandomness.x, verticalRandomness.y)  ;
		StartCoroutine(BuildSpeed()); 
	}
	
	/// <summary>
	/// Each step raises initialSpeed by speed times the frame time and adds that much impulse, so
	/// velocity keeps stacking until initialSpeed reaches speed; with deltaTime 0.02 that takes 50
	/// steps.
	/// </summary>
	IEnumerator BuildSpeed()
	{
		while(initialSpeed < speed)
		{
			initialSpeed += speed * Time.deltaTime;
			rigidBody.AddForce(Vector2.right * -direction * initialSpeed , ForceMode2D.Impulse);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	void Update()
	{
		if(manager.isGameDone)
		{
			killIt(); 
			return;
		}
		
		// The rocket ends as soon as the nearest defaultMask collider within maxImpactDistance
		// ahead is a wall or enemy, even before contact.
		RaycastHit2D hit = Physics2D.Raycast(new Vector3(transform.position.x , transform.position.y  , transform.position.z) , Vector2.right * -direction, maxImpactDistance , defaultMask);
		Debug.DrawRay (new Vector3(transform.position.x, transform.position.y , transform.position.z), Vector2.right * -direction, Color.blue, 1f); 
		if (hit.collider != null)
		{
			if(hit.collider.gameObject.CompareTag("Wall") || hit.collider.gameObject.CompareTag("Enemy"))
			{
				killIt(); 
			}
		}
	}
	
	public void killIt()
	{ 
		if(sound != null)
		{
			audioManager.PlaySound(sound);
		}
		shake.setCameraShake();
		// Zeroing initialSpeed and velocity lets the next activation ramp up again from rest.
		initialSpeed = 0; 
		rigidBody.velocity = Vector2.zero;
		explosionPooler.GenerateExplosion(transform.position, 10);
		StopCoroutine(BuildSpeed());
		gameObject.Recycle();
		// Cancelling the timer here keeps a stale timed killIt from exploding the reused rocket.
		CancelInvoke(); 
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
				killIt (); 
			}
		}
	}
}
