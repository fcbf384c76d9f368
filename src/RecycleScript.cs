using UnityEngine;

public class RecycleScript : MonoBehaviour
{
    public float ttl;
    public bool autoCall;

    // Use this for initialization
    private void Awake()
    {
        // Clean runs once, ttl seconds after Awake; otherwise callers must call it.
        if (autoCall)
            Invoke("Clean", ttl);
    }

    public void Clean()
    {
        gameObject.Recycle();
    }
	
}
