/*
 * Alternates a walk phase and an attack phase of stateInterval seconds each, using two coroutines
 * that hand off to each other through the shared stateTime counter. Walking moves the bug under
 * gravity and turns it at walls and ledges. The attack phase only plays an animation, whose event
 * calls SporeLaunch to fire pooled projectiles.
 */
using UnityEngine;
using System.Collections;

public class LittleSporeBug : MonoBehaviour {
  public float runSpeed;
  public float damping;
  public float stateInterval;

  /// <summary>
  /// little spore projectile prefab
  /// </summary>
  public GameObject littleSpore;

  private float direction;
  private RaycastHit2D floorCheck;
  private Sprite sprite;
  private CharacterController2D controller;
  public float gravity = -25f;
  /// <summary>
  /// platform layer.
  /// </summary>
  public LayerMask platformMask = 0;

  private int state;
  private Animator anim;
  private float stateTime;
  void Awake()
  {
    controller = GetComponent<CharacterController2D>();
    sprite = GetComponent<SpriteRenderer>().sprite;
    anim = GetComponent<Animator>();
    controller.onControllerCollidedEvent += onControllerCollider;
    controller.onTriggerEnterEvent += onTriggerEnterEvent;

    // Five spore projectiles are pooled for SporeLaunch.
    littleSpore.CreatePool(5);
  }

  void OnEnable()
  {
    int randomValue = Random.Range(0, 65535) - 32768;
    randomValue = (randomValue > 0) ? (1) : (-1);
    direction = randomValue;
    transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);

    // Walk and attack alternate each stateInterval; each phase starts the next and ends.
    StartCoroutine(WalkLogic());
  }

  void OnDisable()
  {
    // Stopping the coroutines ends the walk and attack chain; OnEnable starts a fresh walk phase.
    StopAllCoroutines();
  }

  IEnumerator AttackLogic()
  {
    while (stateTime < stateInterval)
    {
      stateTime += Time.deltaTime;
      anim.Play("SporeBugLauncherAttack");
      yield return new WaitForSeconds(Time.deltaTime);
    }
    stateTime = 0;
    StartCoroutine(WalkLogic());
  }
  /// <summary>
  /// sent to animator to use it
  /// </summary>
  public void SporeLaunch()
  {
    GameObject g = littleSpore.Spawn(transform.position, transform.rotation);
    // The spore's x impulse follows the facing, since -direction has the same sign as the walking
    // velocity.
    g.GetComponent<BeeGrenadeScript>().addImpulseinX((int)-direction);
  }

  IEnumerator WalkLogic()
  {
    while (stateTime < stateInterval)
    {
      stateTime += Time.deltaTime;
      anim.Play("SporeBugLauncher");
      Vector3 _velocity;
      _velocity = controller.velocity;
      // damping multiplies the lerp step; damping 5 at 60 fps closes about 8% of the gap to the
      // target speed per frame.
      _velocity.x = Mathf.Lerp(_velocity.x, -direction * runSpeed, Time.deltaTime * damping);
      _velocity.y += gravity * Time.deltaTime;
      controller.move(_velocity * Time.deltaTime);
      Debug.Log(_velocity.y);
      // The probe sits half a sprite width ahead of center in the direction of travel, because
      // scale.x always equals direction, and the ray reaches down one sprite height.
      Vector2 rayPosition = new Vector2(transform.position.x + sprite.bounds.size.x / 2 * -transform.localScale.x, transform.position.y);
      floorCheck = Physics2D.Raycast(rayPosition, -Vector2.up, sprite.bounds.size.y, platformMask);
      // Turning only while grounded keeps the bug from flipping mid-fall when the probe finds no
      // floor.
      if (floorCheck.collider == null && controller.isGrounded)
      {
        direction *= -1;
        controller.velocity.x = 0;
        transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);
      }
      yield return null;
    }
    stateTime = 0;
    StartCoroutine(AttackLogic());
  }
  private void onTriggerEnterEvent(Collider2D col)
  {
  }

  private void onControllerCollider(RaycastHit2D hit)
  {
    if (hit.normal.y == 1f)
      return;
    if (hit.normal.x == 1f || hit.normal.x == -1f)
    {
      direction *= -1;
      transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);
    }
  }
}
