using UnityEngine;

/// <summary>
/// Ending character: while moveToPositon is set it walks along x to MoveToPosition, then stops and
/// clears the flag. Facing is left to the ending script.
/// </summary>
public class CinematicCharacter : MonoBehaviour {

	public bool moveToPositon;
	public float MoveToPosition;
	public float speed = 30f;

	void Update () {
		if (!moveToPositon)
			return;
		float x = Mathf.MoveTowards(transform.position.x, MoveToPosition, speed * Time.deltaTime);
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		if (x == MoveToPosition)
			moveToPositon = false;
	}
}
