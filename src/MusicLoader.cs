/*
 * On scene start, plays the assigned clip through the shared AudioManager, or stops music when no
 * clip is set.
 */
using UnityEngine;

public class MusicLoader : MonoBehaviour
{
    public AudioClip song;

	void Start() 
    {
        if (song)
        {
            AudioManager.instance.PlayMusic(song);
        }
        else
        {
            AudioManager.instance.StopMusic();
        }
    }

}
