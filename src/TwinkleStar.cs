/*
 * Gives a star a random sprite and, if its random period is positive, sets its alpha from a
 * ping-pong of global time at that period.
 */
using UnityEngine;
using System.Collections.Generic;

public class TwinkleStar : MonoBehaviour {

    public float twinkle;
    SpriteRenderer render;
    public List<Sprite> starList;


    void Start()
    {
        // The inspector value becomes the random period's upper bound.
        twinkle = UnityEngine.Random.Range(0, twinkle);
        render = GetComponent<SpriteRenderer>();
        render.sprite = starList[UnityEngine.Random.Range(0, starList.Count)];
        if (twinkle > 0)
        {
            InvokeRepeating("Twinkle", twinkle, twinkle);
        }
    }

    void Twinkle()
    {
        render.color = new Color(render.color.r, render.color.g, render.color.b, Mathf.PingPong(Time.time, 1));
    }

}
