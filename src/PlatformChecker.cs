/*
 * Deactivates its object at start unless the running platform matches the one chosen in the
 * inspector.
 */
using UnityEngine;

public class PlatformChecker : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if(Application.platform != platform)
			gameObject.SetActive(false);
	}

    public RuntimePlatform platform;
}
