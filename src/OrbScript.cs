using UnityEngine;
using System.Collections;

public class OrbScript : MonoBehaviour 
{
    private SpriteRenderer render;
    private float alpha;
    private float startY;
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
        // The bob is measured from where the pool placed the orb.
        startY = transform.position.y;
        // After five seconds uncollected, the orb starts fading.
        Invoke("Kill", 5);
    }

	IEnumerator Fade() 
    {
        while (alpha > 0)
        {
            // Each step takes deltaTime off alpha, so it reaches zero in about a second.
            alpha = Mathf.MoveTowards(alpha, 0, Time.deltaTime);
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
        // A reused orb sets its own fade timer in OnEnable.
        CancelInvoke("Kill");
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
            transform.position = new Vector3(transform.position.x, startY + Mathf.Lerp(0f, 0.2f, Mathf.PingPong(Time.time, 1.0f)));
        }
    }
}
