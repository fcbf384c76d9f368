using UnityEngine;

public class LittleSpore : MonoBehaviour {
  /// <summary>
  /// target player
  /// </summary>
  private Vector3 dest;

  public float velocityY;

  /// <summary>
  /// controls speed on y
  /// </summary>
  public float jumpImpulse = 10.0f;

  /// <summary>
  /// subtracted from the vertical speed each second
  /// </summary>
  public float gravity=9.8f;

  public float xAlignmentSpeed=200f;

	/// <summary>
	/// Target is captured once at spawn; the spore does not track later player movement.
	/// </summary>
	void OnEnable () {
    GameObject player = GameObject.FindGameObjectWithTag("Player");
    if (player != null)
    {
      dest = player.transform.position;
      Debug.Log(xAlignmentSpeed);
    }
    // Reset here because pooled spores are re-enabled rather than recreated.
    velocityY = jumpImpulse;
	}
  void Update()
  {
    velocityY -= gravity * Time.deltaTime;
    // velocityY is added per frame without deltaTime, so vertical travel depends on frame rate; x
    // moves at most xAlignmentSpeed units per second toward dest.
    transform.position = new Vector3(Mathf.MoveTowards(transform.position.x, dest.x, xAlignmentSpeed*Time.deltaTime), transform.position.y + velocityY);
  }
  void OnDisable()
  {
    velocityY = 0;
  }
}
