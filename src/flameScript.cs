/*
 * Flame that drifts ahead of the player with a random vertical slope and spin. It halts when a
 * platform lies within one unit ahead or it touches a wall. While active it damages any enemy it
 * enters, and it recycles itself once the game is done.
 */
using UnityEngine;

public class flameScript : MonoBehaviour {
	public float timeToLive;
	public LayerMask platformMask = 0;
	public float speed;
	public float damage;
	private float direction; 
	public Vector2 verticalRandomness;
	
	private float randomV; 
	private int spinDirection; 
	private bool shouldMove; 
	private ChallengeManager manager;

	void OnEnable()
	{
		direction = GameObject.FindGameObjectWithTag("Player").transform.localScale.x;
		manager = GameObject.FindGameObjectWithTag ("Map").GetComponent<ChallengeManager>();
		transform.localScale = new Vector3(direction, transform.localScale.y , transform.localScale.z);
		randomV = Random.Range(verticalRandomness.x, verticalRandomness.y)  ;
		// The integer form of Random.Range excludes its upper bound, so this yields -1 or 0.
		spinDirection = Random.Range(-1 , 1); 
		
		shouldMove = true;
	}
	
	void Update () {
		
		if(manager.isGameDone)
		{
			killIt();
		}
		
		if(shouldMove)
		{
			// The vertical step multiplies the frame time twice, and the new position's z is set
			// to 0.
			transform.position = new Vector3(transform.position.x - direction * speed * Time.deltaTime , transform.position.y + randomV * Time.deltaTime * (speed * Time.deltaTime)); 	
		}
		
		// A steady spin of about 229 degrees (4 radians) a second.
		transform.Rotate(0f, 0f, spinDirection * 229f * Time.deltaTime);
		Vector2 startPosition =  transform.position;
		RaycastHit2D hit = Physics2D.Raycast(startPosition, Vector2.right * -direction , 1, platformMask);
		
		if (hit.collider != null)
		{
			shouldMove = false;
		}
	}
	
	public void killIt()
	{ 
		gameObject.Recycle();
	}
	
	void OnTriggerEnter2D(Collider2D info)
	{
		
		if(!info.CompareTag("Player"))
		{
			if(info.CompareTag("Wall"))
			{
				shouldMove = false;
			}
			
			
			if(info.CompareTag("Enemy") && info.GetComponent<EnemyLife>()   != null)
			{
				info.GetComponent<EnemyLife>().takeDamage(damage, (int)-direction); 
			}
		}
	}
}
