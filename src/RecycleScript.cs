using UnityEngine;

public class RecycleScript : MonoBehaviour
{
    public float ttl;
    public bool autoCall;

    // Use this for initialization
    private void OnEnable()
    {
        // Clean runs ttl seconds after each activation, so a pooled copy is cleaned again each
        // time it is spawned; otherwise callers must call it.
        if (autoCall)
            Invoke("Clean", ttl);
    }

    public void Clean()
    {
        gameObject.Recycle();
    }
	
}
