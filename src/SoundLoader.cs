/*
 * Forwards its assigned clip to the shared AudioManager when PlaySound is called.
 */
using UnityEngine;

public class SoundLoader : MonoBehaviour
{
    public AudioClip sound;
    
    public void PlaySound()
    {
        AudioManager.instance.PlaySound(sound);
    }
}
