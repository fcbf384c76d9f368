/*
 * Cycles a UI Text through the HTML color strings in colors, one every 0.3 seconds, while the
 * component is enabled. Disabling it stops the cycle, restores the Text's starting color and
 * restarts from the first entry.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TextColorChanger : MonoBehaviour {

	public string[] colors;
	Text text;

	Color col;

	int index = 0;

	IEnumerator changing;

	// Use this for initialization
	void Awake () {
		text = GetComponent<Text>();
		col = text.color;

	}

	void OnEnable(){
		changing = ChangeColor();
		StartCoroutine(changing);
	}
	
	IEnumerator ChangeColor () {
		while(this.enabled){
			Color newColor;
			ColorUtility.TryParseHtmlString(colors[index], out newColor);
			text.color = newColor;
			index++;
			// Wraps back to the first entry after the last one: with three colors the index goes
			// 0, 1, 2, 0.
			if(index > colors.Length -1){
				index = 0;
			}

			yield return new WaitForSeconds(0.3f);
		}
	}

	void OnDisable(){
		StopCoroutine(changing);
		text.color = col;
		index = 0;
	}
}
