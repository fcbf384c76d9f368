using UnityEngine;
using UnityEngine.UI;

public class TextScriptChanger : MonoBehaviour {

	Text text;
	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetText(string textValue){
		text.text = textValue;
	}


	/// <summary>
	/// Needs a StartPanel on this object or an ancestor, otherwise this throws.
	/// </summary>
	public void CallParentStartGameMethod(){
		GetComponentInParent<StartPanel>().StartGame();
	}
}
