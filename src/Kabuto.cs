/*
 * Drives a boss beetle as a chain of coroutines. It walks until a head ray sees the player, which
 * leads to a wind-up and then a hopping ram, or until a body ray sees a wall, which leads to a
 * grenade volley. A ram that hits a wall stuns it, after which it throws grenades and walks the
 * other way. Each state sets currentState and EnemyLife.isProtected, which KabutoLife reads, so
 * damage lands only while stunned or attacking. Update applies gravity and moves the controller
 * every frame, in addition to any movement made by a state coroutine.
 */
using UnityEngine;
using System.Collections;

public class Kabuto : MonoBehaviour {
  /// <summary>
  /// states of the enemy
  /// </summary>
  public enum States
  { 
    Walk,
    Stunned,
    Ram,
    Attack
  }

  //enemy stats
  public float runSpeed;
  public float ramSpeed;
  /// <summary>
  /// Holds runSpeed while walking and ramSpeed during the wind-up and the ram; both movement
  /// helpers lerp toward it.
  /// </summary>
  private float currentSpeed;
  public float jumpHeight;
  [HideInInspector]
  public States currentState = States.Walk;

  /// <summary>
  /// the grenades throw range in x
  /// </summary>
  public Vector2 throwRangeX;
  /// <summary>
  /// enemy throw range in y
  /// </summary>
  public Vector2 throwRangeY;

  /// <summary>
  /// enemy grenade on throw
  /// </summary>
  public GameObject grenade;

  public AudioClip bossMusic;
  public AudioClip bossSound;
  public AudioClip shootSound;
  public AudioClip wallRam;

  public LayerMask platformMask = 0;

  public LayerMask defaultMask = 0;

  /// <summary>
  /// enemy forward raycast lenght
  /// </summary>
  public int playerCheckDistance = 300;

  public int wallCheckDistance = 150;
  /// <summary>
  /// enemy forward raycast number
  /// </summary>
  public int rayNumber = 1;

  /// <summary>
  /// enemy forward raycast number distance to reference
  /// </summary>
  public int rayNDistance = 5;

  public float introTime = 5.0f;
  public float stunnedTime = 3.0f;
  public float attackTime = 3.0f;
  public float timeBetweenAttacks = 0.5f;
  public float ramTime = 4.0f;
  public float ramPreparingTime = 2.0f;

  ChallengeManager manager;

  /// <summary>
  /// origin of the player check raycasts
  /// </summary>
  public GameObject head;

  private bool isWalking;
  private bool isRamming;

  private float direction;
  private Transform player;

  private float gravity = -25f;

  private CharacterController2D controller;
  private Vector2 _velocity;

  /// <summary>
  /// the enemys animator
  /// </summary>
  private Animator anim;

  private ScreenShake shake;

  void Awake()
  {
    manager = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();
    controller = GetComponent<CharacterController2D>();

    anim = GetComponent<Animator>();

    shake = GetComponent<ScreenShake>();

    if (manager.isGamePlaying)
    {
      if (GameObject.FindGameObjectWithTag("Player"))
      {
        player = GameObject.FindGameObjectWithTag("Player").transform;
      }
    }

    direction = 1;
    currentSpeed = runSpeed;

    controller.onControllerCollidedEvent += onControllerCollider;

    // Ten grenades are pooled up front for AttackState's volleys.
    grenade.CreatePool(10);
    AudioManager.instance.PlaySound(bossSound);
  }

  void Update()
  {
    _velocity = controller.velocity;
    _velocity.y += gravity * Time.deltaTime;
    controller.move(_velocity * Time.deltaTime);
  }

  IEnumerator IntroState()
  {
    AudioManager.instance.PlayMusic(bossMusic);
    GetComponent<EnemyLife>().isProtected = true;
    float timer = 0;
    while (timer <= introTime)
    {
      timer += Time.deltaTime;
      yield return null;
    }
    isWalking = true;
    yield return StartCoroutine(WalkState());
  }
  public void DoShake()
  {
    shake.setCameraShake();
    AudioManager.instance.PlayMusic(bossMusic);
  }
  /// <summary>
  /// Public entry into the walk loop; Awake starts no state coroutine.
  /// </summary>
  public void StartLogic()
  {
    isWalking = true;
    StartCoroutine(WalkState());
  }
  IEnumerator WalkState()
  {
    currentState = States.Walk;
    GetComponent<EnemyLife>().isProtected = true;
    while (isWalking)
    {
      // Casts 2*rayNumber rays, with i running from rayNumber down to -rayNumber+1; rayNumber 2
      // and rayNDistance 5 give vertical offsets of 20, 10, 0 and -10 along -direction, the way
      // the boss moves.
      for (int i = rayNumber; i > -rayNumber; i--)
      {
        //raycasts for checking the player, attack on detect
        RaycastHit2D hit = Physics2D.Raycast(new Vector3(head.transform.position.x, head.transform.position.y + rayNumber * rayNDistance * i, head.transform.position.z), Vector2.right * -direction, playerCheckDistance, defaultMask);
        // Raycast returns only the first hit, so an enemy in front hides anything behind it on
        // that ray.
        if (hit.collider != null && !hit.collider.gameObject.CompareTag("Enemy"))
        {

          if (hit.collider.gameObject.CompareTag("Player"))
          {
            // Yielding on the nested coroutine suspends this walk loop until the sequence it
            // starts finishes.
            yield return StartCoroutine(RamInitState());
          }
        }

        hit = Physics2D.Raycast(new Vector3(transform.position.x, transform.position.y + rayNumber * rayNDistance * i, transform.position.z), Vector2.right * -direction, wallCheckDistance, defaultMask);
        if (hit.collider != null && !hit.collider.gameObject.CompareTag("Enemy"))
        {

          if (hit.collider.gameObject.CompareTag("Wall"))
          {
            yield return StartCoroutine(AttackState());
          }
        }


      }
      outOfRangeLogic();
      yield return null;
    }
  }
  IEnumerator RamInitState()
  {
    currentState = States.Ram;
    GetComponent<EnemyLife>().isProtected = true;
    isRamming = true;
    isWalking = false;
    float timer = 0;
    while (timer <= ramPreparingTime)
    {
      anim.Play("KabutoPreRam");
      // x velocity is zeroed every frame of the wind-up so the boss stands still while the pre-ram
      // animation plays.
      controller.velocity.x = 0;

      timer += Time.deltaTime;
      currentSpeed = ramSpeed;
      yield return null;
    }

    yield return StartCoroutine(RamState());
  }

  IEnumerator RamState()
  {
    isRamming = true;
    isWalking = false;
    float timer = 0;
    while (timer <= ramTime)
    {
      anim.Play("KabutoRam");
      inRangeLogic();
      timer += Time.deltaTime;
      currentSpeed = ramSpeed;
      yield return null;
    }
    // A ram that runs out of time without hitting a wall goes back to walking at runSpeed with no
    // stun.
    isRamming = false;
    isWalking = true;
    currentSpeed = runSpeed;
    yield return StartCoroutine(WalkState());
  }

  IEnumerator AttackState()
  {
    currentState = States.Attack;
    GetComponent<EnemyLife>().isProtected = false;
    float timer = 0;
    // lerped and lerpedY are each grenade's horizontal and upward impulse; they step by 50 and 20
    // and wrap to their range minimum once past the maximum, so throws sweep farther and higher
    // and then start over.
    float lerped = throwRangeX.x;
		float lerpedY = throwRangeY.x;
    // If the game is not playing, this coroutine ends without throwing or resuming the walk.
    if (manager.isGamePlaying)
    {
      // timer grows by timeBetweenAttacks per throw, so attackTime 3 with 0.5 between throws fires
      // seven grenades (timer 0 to 3 inclusive).
      while (timer <= attackTime)
      {
        anim.Play("KabutoAttack");
        controller.velocity.x = 0;
        timer += timeBetweenAttacks;
        GameObject g = grenade.Spawn(transform.position);
        if (lerped > throwRangeX.y)
        {
          lerped = throwRangeX.x;
        }
				if ( lerpedY > throwRangeY.y)
				{
					lerpedY = throwRangeY.x;
				}
				g.transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * lerpedY, ForceMode2D.Impulse);
				g.transform.GetComponent<Rigidbody2D>().AddForce(Vector2.right * lerped * direction, ForceMode2D.Impulse);
        lerped += 50f;
				lerpedY += 20f;
        AudioManager.instance.PlaySound(shootSound);
        yield return new WaitForSeconds(timeBetweenAttacks);
      }
      // The boss turns around after the volley, so an attack started by a wall sends it back away
      // from that wall.
      direction *= -1;
      transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);
      currentSpeed = runSpeed;
      isWalking = true;
      isRamming = false;
      yield return StartCoroutine(WalkState());
    }
  }

  IEnumerator StunnedState()
  {
    GetComponent<ScreenShake>().setCameraShake();
    currentState = States.Stunned;
    GetComponent<EnemyLife>().isProtected = false;
    float timer = 0;
    while (timer <= stunnedTime)
    {
      anim.Play("KabutoStunned");
      timer += Time.deltaTime;
      yield return new WaitForSeconds(Time.deltaTime);
    }
    StartCoroutine(AttackState());
  }

  /// <summary>
  /// the enemy logic when not doing it
  /// </summary>
  void outOfRangeLogic()
  {
    anim.Play("KabutoWalk");
    Vector3 _velocity;
    _velocity = controller.velocity;
    _velocity.x = Mathf.Lerp(_velocity.x, -direction * currentSpeed, Time.deltaTime);
    _velocity.y += gravity * Time.deltaTime;
    controller.move(_velocity * Time.deltaTime);
  }

  /// <summary>
  /// enemy ground logic
  /// </summary>
  void inRangeLogic()
  {
    Vector3 _velocity;
    _velocity = controller.velocity;
    _velocity.x = Mathf.Lerp(_velocity.x, -direction * currentSpeed, Time.deltaTime);
    if (controller.isGrounded)
    {

      // Takeoff speed for a hop of jumpHeight under this gravity: sqrt(2*h*25), so a jumpHeight of
      // 2 gives 10 units per second upward.
      _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
    }
    _velocity.y += gravity * Time.deltaTime;

    controller.move(_velocity * Time.deltaTime);
  }
  /// <summary>
  /// directions check
  /// </summary>
  /// <param name="hit"></param>
  private void onControllerCollider(RaycastHit2D hit)
  {
    // Only exact side contacts count. A walking boss turns around; a ramming boss has every
    // running state coroutine stopped before the stun begins, so the ram loop cannot resume.
    if (hit.normal.x == 1f || hit.normal.x == -1f)
    {
      //if hit a wall while its inside range its time to reset
      if (isWalking)
      {
        direction *= -1;
        transform.localScale = new Vector3(direction, transform.localScale.y, transform.localScale.z);
      }

      
      if (isRamming)
      {
        StopAllCoroutines();
        isRamming = false;
				shake.setCameraShake();
				AudioManager.instance.PlaySound(wallRam);
        StartCoroutine(StunnedState());
      }
    }
  }

}
