using UnityEngine;
using System.Collections;

public class OrbScript : MonoBehaviour 
{
    private SpriteRenderer render;
    private float alpha;
    private RecycleScript recycle;

    public int lifeValue = 0;
    public AudioClip sound;

	void Awake() 
    {
        render = GetComponent<SpriteRenderer>();
        recycle = GetComponent<RecycleScript>();
	}

    void OnEnable()
    {
        // Opacity is reset because pooled orbs come back enabled again.
        alpha = 1;
        render.color = new Color(render.color.r, render.color.g, render.color.b, alpha);
        // After five seconds uncollected, the orb starts fading.
        Invoke("Kill", 5);
    }

	IEnumerator Fade() 
    {
        while (alpha > 0)
        {
            // Each step keeps a (1 − deltaTime) share of alpha.
            alpha = Mathf.Lerp(alpha, 0, Time.deltaTime);
            render.color = new Color(render.color.r, render.color.g, render.color.b, alpha);
            yield return new WaitForSeconds(Time.deltaTime);
        }
	
        alpha = 1;
        // Back to the pool with alpha restored for reuse.
        recycle.Clean();
        StopCoroutine(Fade());
    }

    public void Collect()
    {
        AudioManager.instance.PlaySound(sound);
        alpha = 1;
        recycle.Clean();
        StopCoroutine(Fade());
    }

    void Kill()
    {
        // StartCoroutine cannot run on an inactive object.
        if (isActiveAndEnabled)
        {
            StartCoroutine(Fade());
        }
    }

    void Update()
    {
        // Bobbing stops while the game is paused.
        if (Time.timeScale != 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + Mathf.Lerp(0f, 0.2f, Mathf.PingPong(Time.time, 1.0f)));
        }
    }
}
