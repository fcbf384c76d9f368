using UnityEngine;

/// <summary>
/// Keeps the camera over the object tagged Player (x and y; the camera keeps its own z).
/// </summary>
public class CameraFollow : MonoBehaviour {

	private Transform target;

	void LateUpdate () {
		if (target == null) {
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
				return;
			target = player.transform;
		}
		transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
	}
}
