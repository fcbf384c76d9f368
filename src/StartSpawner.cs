/*
 * Scatters maxStars star copies at random screen points on Start, converted to world space at half
 * the camera's far clip distance.
 */
using UnityEngine;

// Controla la aparición en pantalla de los starts
public class StartSpawner : MonoBehaviour {

	public GameObject star;
	
	public int maxStars;
	
	public float VerticalImit;

    public bool mustOverride;
	
	void Start () 
	{		
		for (int i = 0; i < maxStars; i++)
		{
            Vector3 position;

            // mustOverride limits heights to the band from VerticalImit to twice it; for example
            // 100 gives 100 to 200 pixels up.
            if (mustOverride)
            {
                // Integer arguments pick whole pixels from 0 to Screen.width minus one, as the int
                // Range excludes its maximum.
                position = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(0, Screen.width),
                        Random.Range(VerticalImit, VerticalImit * 2), 
                        Camera.main.farClipPlane / 2));
            }
            else
            {
                position = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(0, Screen.width),
                        Random.Range(0, Screen.height), 
                        Camera.main.farClipPlane / 2));
            }
            

            // Generamos cada star en posiciones aleatorias de la pantalla
            Instantiate(star, position, transform.rotation); 
            
        }

	}
}
