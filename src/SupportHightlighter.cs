using UnityEngine;
using UnityEngine.UI;

public class SupportHightlighter : MonoBehaviour {

    private Button canvas;

    public Color normal;

    public Color selected;

    public float repetitionSpeed;
    // Use this for initialization
    void Start()
    {
        canvas = GetComponent<Button>();


        ColorBlock cb = canvas.colors;

        // So SwitchColor's first comparison matches.
        cb.normalColor = normal;

        canvas.colors = cb;

        // Flips every repetitionSpeed seconds, first after one interval; e.g. 0.5 changes colour
        // twice a second.
        InvokeRepeating("SwitchColor", repetitionSpeed, repetitionSpeed); 
    }

    void SwitchColor()
    {
        // A normalColor matching neither colour stops the blinking.
        if (canvas.colors.normalColor == normal)
        {
            ColorBlock cb = canvas.colors;

            cb.normalColor = selected;

            canvas.colors = cb;
        }
        else if (canvas.colors.normalColor == selected)
        {
            ColorBlock cb = canvas.colors;

            cb.normalColor = normal;

            canvas.colors = cb;
        }
    }
}
