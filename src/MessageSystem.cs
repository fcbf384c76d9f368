/*
 * Spawns pooled Text labels at the screen position of a world point. Labels that would spill past
 * the camera's left or right pixel edge are nudged inward. Each label is then scaled, parented
 * under the InGameUI object and given its message. Awake first pre-creates a pool of five from the
 * textObject prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageSystem : MonoBehaviour
{
	public void SetNewMessage(string message, Vector3 position, Quaternion rotation, float scale = 1)
	{
		var screenPos = (Vector2)Camera.main.GetComponent<Camera>().WorldToScreenPoint (position);
		var newText = textObject.Spawn(Camera.main.GetComponent<Camera>().WorldToScreenPoint(position), rotation);
		// The rect's xMax is used as half the label's width, and the label is shifted by that much
		// toward the inside of the screen.
		if (screenPos.x - newText.GetPixelAdjustedRect ().xMax / 2 < Camera.main.pixelRect.xMin) 
		{
			newText.transform.position = new Vector2 (newText.transform.position.x + newText.GetPixelAdjustedRect ().xMax / 2, newText.transform.position.y);
		}

		if (screenPos.x + newText.GetPixelAdjustedRect ().xMax / 2 > Camera.main.pixelRect.xMax) 
		{
			newText.transform.position = new Vector2 (newText.transform.position.x - newText.GetPixelAdjustedRect ().xMax / 2, newText.transform.position.y);
		}


		newText.transform.localScale = new Vector3 (scale, scale, scale);
		// Passing true keeps the screen position computed above after reparenting.
		newText.transform.SetParent (GameObject.Find ("InGameUI").transform, true);
		
		newText.text = message;
	}

	void Awake()
	{
		textObject.CreatePool(5);
	}

	public Text textObject;
}
