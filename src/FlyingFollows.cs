/*
 * Steers a flying enemy through a CharacterController2D with no gravity. Each frame it linecasts
 * toward the player; if the farthest hit is the player it flies straight at them at full runSpeed,
 * and otherwise it drifts at a fifth of that speed. isWatchingPlayer, set by that sight test,
 * gates the collision handler, so walls and floors flip direction only while the player is out of
 * view.
 */
using UnityEngine;

public class FlyingFollows : MonoBehaviour {

  /// <summary>
  /// gravity is set as 0
  /// </summary>
  public float gravity;
  /// <summary>
  /// enemy speed.
  /// </summary>
  public float runSpeed;
  /// <summary>
  /// sets the direction of the flyer
  /// </summary>
  private Vector2 direction;
  /// <summary>
  /// character controller 2d for movement
  /// </summary>
  private CharacterController2D controller;
  /// <summary>
  /// reference to the player
  /// </summary>
  private Transform player;
  
  private bool isWatchingPlayer;


  void Awake()
  {
    controller = GetComponent<CharacterController2D>();

    // The player is looked up only once; if none exists at Awake, the enemy only drifts for its
    // whole life.
    if (GameObject.FindGameObjectWithTag("Player"))
    {
      player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    direction.x = 1;
    // Velocity uses -direction, so a y of -1 makes the first drift upward.
    direction.y = -1;

    int randomValue = Random.Range(0, 65535) - 32768;
    randomValue = (randomValue > 0) ? (1) : (-1);
    direction.x = randomValue;
    transform.localScale = new Vector3(direction.x, transform.localScale.y, transform.localScale.z);

    controller.onControllerCollidedEvent += onControllerCollider;
  }

  /// <summary>
  /// The farthest hit read below is the first thing past this enemy's own collider (index 0) along
  /// the linecast, or the only hit when there is one.
  /// </summary>
  RaycastHit2D[] hits = new RaycastHit2D[2];
  void Update()
  {
    if (player != null && player.gameObject) {
      //look for player
      int hitCount = Physics2D.LinecastNonAlloc(this.transform.position, player.transform.position, hits);
      // With no hit at all, nothing moves this frame.
      if (hitCount > 0)
      {
        Debug.LogWarning("the collider name is " + hits[hitCount - 1].collider.name);
        if (hits[hitCount - 1].collider.CompareTag("Player"))
        {
          if (!isWatchingPlayer)
          {
            isWatchingPlayer = true;
          }
          // direction points away from the player because velocity uses its negation; standing
          // right of the player gives direction.x 1 and a target x speed of -runSpeed, which is
          // toward the player.
          if (this.transform.position.x >= player.position.x)
          {
            direction.x = 1;
            if (transform.localScale.x != direction.x)
            {
              transform.localScale = new Vector3(direction.x, transform.localScale.y, transform.localScale.z);
            }
          }
          else
          {
            direction.x = -1;
            if (transform.localScale.x != direction.x)
            {
              transform.localScale = new Vector3(direction.x, transform.localScale.y, transform.localScale.z);
            }
          }
          if (this.transform.position.y >= player.transform.position.y)
          {
            direction.y = 1;
          }
          else
          {

            direction.y = -1;
          }

          Vector3 _velocity;
          _velocity = controller.velocity;
          _velocity.x = Mathf.Lerp(_velocity.x, -direction.x * runSpeed, Time.deltaTime);
          _velocity.y = Mathf.Lerp(_velocity.y, -direction.y * runSpeed, Time.deltaTime);
          controller.move(_velocity * Time.deltaTime);
        }
        else
        {

          if (isWatchingPlayer)
          {
            isWatchingPlayer = false;
          }
          Vector3 _velocity;
          _velocity = controller.velocity;
          // Out of sight the enemy keeps its last direction at 20% speed, so it carries on the way
          // it last chased.
          _velocity.x = Mathf.Lerp(_velocity.x, -direction.x * runSpeed * 0.2f, Time.deltaTime);
          _velocity.y = Mathf.Lerp(_velocity.y, -direction.y * runSpeed * 0.2f, Time.deltaTime);
          controller.move(_velocity * Time.deltaTime);
        }
      }
      
    }
    else
    { //if player not found, dance
      Vector3 _velocity;
      _velocity = controller.velocity;
      _velocity.x = Mathf.Lerp(_velocity.x, -direction.x * runSpeed * 0.2f, Time.deltaTime);
      _velocity.y = Mathf.Lerp(_velocity.y, -direction.y * runSpeed * 0.2f, Time.deltaTime);
      controller.move(_velocity * Time.deltaTime);
    }
  }

  private void onControllerCollider(RaycastHit2D hit)
  {
    //vertical check
    if (!isWatchingPlayer)
    {
      // Exact ±1 normals mean flat floors, ceilings and vertical walls; sloped hits flip nothing.
      if (hit.normal.y == 1f || hit.normal.y == -1f)
      {
        direction.y *= -1;
      }

      if (hit.normal.x == 1f || hit.normal.x == -1f)
      {
        direction.x *= -1;
        transform.localScale = new Vector3(direction.x, transform.localScale.y, transform.localScale.z);
      }
    }
  }
}
