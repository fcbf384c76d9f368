/*
 * Plays the ending cinematic as a chain of timed steps: a fade in from black, the characters
 * walking in, localized messages typed one after another, a camera shake while the background
 * darkens, the scientist's entrance, then everyone walking off while the camera climbs and the
 * credits appear. Each step starts the next through Invoke or a coroutine. The shared textIndex
 * carries the message position from step to step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class EndingManagerScript : MonoBehaviour {

    public AutoText text;
    public List<string> texts;
    /// <summary>
    /// Index of the next key in texts. Steps raise it in order 0 to 8, so texts needs at least
    /// eight keys.
    /// </summary>
    private int textIndex;


    //cinematic chars
    public CinematicCharacter colonel;
    public CinematicCharacter lillith;
    public CinematicCharacter alien;
    public CinematicCharacter commando;
    public CinematicCharacter android;
    public CinematicCharacter scientist;

    private ScreenShake shake;

    public AudioClip shakeSound;
    public AudioClip music;

    public GameObject creditsHolder;

    void Start()
    {
        shake = GetComponent<ScreenShake>();
        StartCoroutine(FadeToImage());
    }


    /// <summary>
    /// The scientist is left out here and walks in later, in ScientistIn.
    /// </summary>
    void StartCinematic()
    {
        colonel.moveToPositon =
        lillith.moveToPositon =
        alien.moveToPositon =
        commando.moveToPositon =
        android.moveToPositon = true;


        Invoke("InitialMessage", 2f);

    }

    void InitialMessage()
    {
        StartCoroutine(DoMessages(2, ShakeAndBackgroundChange()));
    }

    /// <summary>
    /// Types texts[textIndex] every 5 seconds until textIndex reaches indexMax, then starts the
    /// follow-up step. For example, from index 0 with indexMax 2, keys 0 and 1 appear 5 s apart,
    /// and the follow-up starts 10 s after the first message.
    /// </summary>
    IEnumerator DoMessages(int indexMax, IEnumerator CorutineToStart)
    {

        while (textIndex < indexMax)
        {
            text.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(texts[textIndex]));
            textIndex++;
            yield return new WaitForSeconds(5f);
        }

        // Stops any other running step first; the follow-up is started after the stop, so it keeps
        // running.
        StopAllCoroutines();
        StartCoroutine(CorutineToStart);
    }

    IEnumerator ShakeAndBackgroundChange()
    {

        if (!AudioManager.instance._soundSource.isPlaying)
        {
            AudioManager.instance.PlaySound(shakeSound);
        }

        text.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(texts[textIndex]));
        textIndex++;

        // Each pass shakes the camera and moves the background a fraction of the way toward black.
        // The loop ends only when the colour equals black exactly.
        while (Camera.main.backgroundColor != Color.black)
        {
            shake.setCameraShake();
            Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, Color.black, Time.deltaTime * 5f);

            yield return new WaitForSeconds(Time.deltaTime);
        
        }


        StopAllCoroutines();
        StartCoroutine(DoMessages(4, ScientistIn()));
    }

    IEnumerator ScientistIn()
    {
        colonel.transform.localScale = new Vector3(1f, colonel.transform.localScale.y, colonel.transform.localScale.z);
        text.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(texts[textIndex]));
        textIndex++;

        scientist.moveToPositon = true;

        yield return new WaitForSeconds(4f);

        text.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(texts[textIndex]));
        textIndex++;

        StopAllCoroutines();
        // Invoke is not affected by the StopAllCoroutines just above, so the 5 s wait still
        // happens.
        Invoke("FlipAndContinue", 5f);
    }

    void FlipAndContinue()
    {
        colonel.transform.localScale = new Vector3(-1f, colonel.transform.localScale.y, colonel.transform.localScale.z);
        StartCoroutine(DoMessages(8, MoveOut()));
    }

    IEnumerator MoveOut()
    {

        colonel.MoveToPosition = lillith.MoveToPosition = alien.MoveToPosition = commando.MoveToPosition = android.MoveToPosition = scientist.MoveToPosition = 640;
        colonel.moveToPositon =
        lillith.moveToPositon =
        alien.moveToPositon =
        commando.moveToPositon =
        android.moveToPositon =
        scientist.moveToPositon
        = true;


        lillith.transform.localScale = new Vector3(-1f, colonel.transform.localScale.y, colonel.transform.localScale.z);
        alien.transform.localScale = new Vector3(-1f, colonel.transform.localScale.y, colonel.transform.localScale.z);
        android.transform.localScale = new Vector3(-1f, colonel.transform.localScale.y, colonel.transform.localScale.z);
        commando.transform.localScale = new Vector3(-1f, colonel.transform.localScale.y, colonel.transform.localScale.z);
        // With follow disabled, only the loop below moves the camera.
        Camera.main.GetComponent<CameraFollow>().enabled = false;

        // disable Messages
        text.AssignTextAndStartTyping(string.Empty);
        AudioManager.instance.PlayMusic(music, 1f, true);
        // Climbs 25 units per second until y reaches 490, then shows the credits; a climb of 490
        // units takes about 19.6 s.
        while (Camera.main.transform.position.y < 490)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + 25f * Time.deltaTime, transform.position.z);

            yield return new WaitForSeconds(Time.deltaTime);
        }

        creditsHolder.SetActive(true);

    }

    IEnumerator FadeToImage()
    {
        // Alpha drops by the elapsed time, so the overlay goes from opaque black to clear in about
        // one second.
        float alpha = 1f;

        SpriteRenderer fade = GameObject.FindGameObjectWithTag("FadeElement").GetComponent<SpriteRenderer>();


        while (alpha > 0f)
        {
            alpha -= Time.deltaTime;
            fade.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        StopAllCoroutines();
        Invoke("StartCinematic", 1f);

    }
}
