using UnityEngine;

public class SetInitialAlpha : MonoBehaviour 
{
	public float initialAlpha;
	// Use this for initialization
	void Start () 
	{
		// Applied once at Start; expected in the 0–1 range.
		GetComponent<CanvasRenderer>().SetAlpha(initialAlpha);
	}
	
}
