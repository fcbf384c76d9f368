using UnityEngine;

public class MantisBulletScript : MonoBehaviour
{
	public Vector2 velocity;
	public float ttl;
	// Use this for initialization

	void OnEnable ()
	{
		// The timer restarts on every enable, so a pooled bullet returns to the pool ttl seconds
		// after each spawn.
		Invoke ("destroyBullet", ttl);
	}

	void destroyBullet ()
	{
		gameObject.Recycle ();
	}

	// Update is called once per frame
	void Update ()
	{
		// Velocity is applied per frame, not scaled by deltaTime, so bullet speed depends on frame
		// rate.
		transform.Translate (velocity);
	}

	public void setVelocity (float x, float y)
	{
		velocity.x = x;
		velocity.y = y;
	}
}
