/*
 * Blinks the button's normal color between normal and selected every repetitionSpeed seconds,
 * starting after one interval.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportHightlighter : MonoBehaviour {

    private Button button;

    public Color normal;

    public Color selected;

    public float repetitionSpeed;
    // Use this for initialization
    void Start()
    {
        button = GetComponent<Button>();


        // Starting from normal makes the first switch go to selected.
        ColorBlock cb = button.colors;

        cb.normalColor = normal;

        button.colors = cb;

        InvokeRepeating("SwitchColor", repetitionSpeed, repetitionSpeed); 
    }

    void SwitchColor()
    {
        // If anything else sets normalColor to a third value, neither branch matches and the
        // blinking stops.
        if (button.colors.normalColor == normal)
        {
            ColorBlock cb = button.colors;

            cb.normalColor = selected;

            button.colors = cb;
        }
        else if (button.colors.normalColor == selected)
        {
            ColorBlock cb = button.colors;

            cb.normalColor = normal;

            button.colors = cb;
        }
    }
}
