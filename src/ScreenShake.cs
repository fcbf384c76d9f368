/*
 * Shakes the main camera through a CameraShakeTween built once in Awake, using the inspector
 * intensity, degradation and direction, but only when screenshake is enabled in Settings.
 */
using UnityEngine;
using Prime31.ZestKit;

public class ScreenShake : MonoBehaviour
{
    protected AbstractGoTween _tween;
    public float intensity;
    public float degradation;
    public Vector2 direction;

    private Camera mainCamera;
    private CameraShakeTween shakeTween;

    private int randomDir;


    private void Awake()
    {
        mainCamera = Camera.main;

        shakeTween = new CameraShakeTween(mainCamera, 1, 0.95f, Vector2.right);
    }
	
	public void setCameraShake () 
	{
	
        // Only a stored value of exactly 1 shakes.
        if (Settings.getScreenshakePref() == 1)
        {
            CameraShake();
        }
	}

    // Sacudidas de camara
    void CameraShake()
    {
        shakeTween.shake(intensity, degradation, direction);
    }


}
