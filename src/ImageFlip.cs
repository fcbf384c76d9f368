using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays FXLayer01 textures on a RawImage. Every timeToSecondary seconds it plays one pass of
/// FXLayer02, then returns.
/// </summary>
public class ImageFlip : MonoBehaviour
{
    public Texture[] FXLayer01;                                   
    public Texture[] FXLayer02;					// secondary layer with which to alternate this material
    public float delay;							    // how long between loops
    public Rect UVRect1;
    public Rect UVRect2;

    private RawImage myRawImage;                   // the raw image component
    private int frameCounter;
    private Texture[] activeFXLayer;
    private bool isSecondActive = false;
    private float currentTime = 0f;
    public float timeToSecondary = 3f;

    void Awake()
    {

        isSecondActive = false;
        //cache the raw image component
        myRawImage = GetComponent<RawImage>();

        // assigne the frame column  as the active layer to be played
        activeFXLayer = FXLayer01;

        // With an empty FXLayer02 no swap is scheduled. timeToSecondary is only read here, so
        // later changes have no effect.
        if (FXLayer02.Length > 0)
            InvokeRepeating("swapToSecondary", timeToSecondary, timeToSecondary);
    }

    // play the tiling fx loop on each frame update
    void Update()
    {


        // Unscaled time, so the animation keeps running when timeScale is 0.
        currentTime += Time.unscaledDeltaTime;

        // delay is only a start-up wait. Once it has passed it is set to 0, and because
        // currentTime is never reset, every later frame advances the animation.
        if (currentTime >= delay)
        {
            PlayLoop();
            delay = 0;
        }
    }

    void swapToSecondary()
    {

        myRawImage.uvRect = UVRect2;
        isSecondActive = true;
        Debug.LogWarning(" changing to secondary");
        frameCounter = 0;
        activeFXLayer = FXLayer02;
    }

    void returnToPrimary()
    {

        isSecondActive = false;
        frameCounter = 0;

        activeFXLayer = FXLayer01;

        myRawImage.uvRect = UVRect1;

    }

    void PlayLoop()
    {

        // iterate through the active FX layer; looping back from end to start
        frameCounter = ++frameCounter % activeFXLayer.Length;

        // assign the 'next' texture to the image
        myRawImage.texture = activeFXLayer[frameCounter];


        if ((isSecondActive) && (frameCounter == activeFXLayer.Length - 1))
        {
            Debug.LogWarning(" changing to primary");
            returnToPrimary();
        }

    }
}
