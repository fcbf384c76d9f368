/*
 * Applies frameRate as the target frame rate on Awake.
 */
using UnityEngine;

public class FPSConfig : MonoBehaviour {

    public int frameRate = 30;

    void Awake()
    {
        Application.targetFrameRate = frameRate;
        // Unity ignores targetFrameRate while vsync is on.
        QualitySettings.vSyncCount = 0;
    }
}
