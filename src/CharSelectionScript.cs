using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows only unlocked characters (or all of them when debugEmAll is set), restores the saved pick
/// and scroll position, and writes the pick back to PlayerPrefs.
/// </summary>
public class CharSelectionScript : MonoBehaviour
{

    public bool debugEmAll;
    //static constants to work with
    public static string Lillith = "Lillith";
    public static string Alien = "Alien";
    public static string Robot = "Robot";
    public static string Dude = "Commando";
    public static string Scientist = "Scientist";
    public static string Colonel = "Colonel";

    //instances of character groups of elements
    [System.Serializable]
    public class Character
    {

        //the name of the character
        public string characterName;

        //the parent gameobject in the heirarchy
        public GameObject characterPanel;

        public bool isSelected;

        public bool isAlwaysUnlocked;
    }

    //collection of characters for which this scripts controll their visible elements
    public List<Character> characters;

    //last element being choosen, used to re-activate elements when the toggle changes
    public GameObject lastChoosen;

    //the position of the characters lists
    public Vector2 lastPosition;


    //flag to blocK canvasgroupts being fade before the character load is done
    private bool hasLoaded;

    /// <summary>
    /// hasLoaded stays false until loadCharPanel finishes, so toggle callbacks fired while it sets
    /// isOn are ignored by hideNotSelectedLabels.
    /// </summary>
    void Awake()
    {
        hasLoaded = false;
        loadCharPanel();
    }

    void OnEnable()
    {
        Debug.LogWarning("on enable Activating...");
        loadCharPanel();

    }

    void OnDisable()
    {
        hasLoaded = false;    
    }

    /// <summary>
    /// Loads the previously selected char icon, and the char icons which already were unlocked
    /// </summary>
    public void loadCharPanel()
    {

        //debug
        Debug.LogWarning("Load Char Panel Activating...");

        //if the player hasnt got an saved char (first time) set it as default
        if (!PlayerPrefs.HasKey("Character"))
        {
            // On first run the default character is Lillith.
            PlayerPrefs.SetString("Character", Lillith);
            PlayerPrefs.Save();
        }

        //loop each defined character
        foreach (Character c in characters)
        {
            //if we matchs the selected one, enable the game char selection
            if ((Settings.getCharStatus (c.characterName) == 1) || debugEmAll)
            {
                c.characterPanel.SetActive(true);


                c.characterPanel.GetComponentInChildren<CanvasGroup>().alpha = 0f;

                if (PlayerPrefs.GetString("Character").Equals(c.characterName))
                {

                    c.characterPanel.GetComponent<Toggle>().isOn = true;
                    c.characterPanel.GetComponentInChildren<CanvasGroup>().alpha = 1f;
                    // The shown pick is the one the next toggle change turns down.
                    c.isSelected = true;
                    lastChoosen = c.characterPanel;
                }
                else
                {
                    c.characterPanel.GetComponent<Toggle>().isOn = false;
                    c.characterPanel.GetComponentInChildren<CanvasGroup>().alpha = 0f;
                    c.isSelected = false;
                }
            }
            else
            {
                Debug.LogWarning("deactivating "+c.characterPanel.name);
                c.characterPanel.SetActive(false);
            }

        }


        // GetFloat returns 0 when the key is missing, so a first visit starts the list at the left
        // edge; y is always 1.
        lastPosition = new Vector2(PlayerPrefs.GetFloat("ScrollPosition"), 1f);
        GetComponentInParent<ScrollRect>().normalizedPosition = lastPosition;
        Debug.Log("last saved position "+lastPosition);

        hasLoaded = true;
    }


    /// <summary>
    /// Called by the changeBehaviours of the toggles mad for each character icon, used as an helper to hidemolabels of not selected characters 
    /// </summary>
    /// <param name="selected">icon being activated</param>
    public void hideNotSelectedLabels(GameObject selected)
    {

        //only react once the panel has been loaded
        if (selected && hasLoaded)
        {
            //debug
            Debug.LogWarning("The toggle group is changing and the selected GO is " + selected.name);

            //only do something if the last choosen selection is different from null
            if (lastChoosen != null)
            {
                //turn down the lable of the last selected if its not null
                if (lastChoosen.GetComponentInChildren<CanvasGroup>())
                    lastChoosen.GetComponentInChildren<CanvasGroup>().alpha = 0f;

                //turn off the last selected character
                foreach (Character c in characters)
                {
                    // Clears the previous panel's flag, so saveAndReturnToTitleScreen normally
                    // finds a single selected character.
                    if (c.characterPanel == lastChoosen)
                    {
                        c.isSelected = false;
                    }

                }
            }


            //loop each defined character
            foreach (Character c in characters)
            {
                //if we matchs the selected one, enable the game char selection
                if (c.characterPanel == selected)
                {

                    //update last scroll position
                    lastPosition = GetComponentInParent<ScrollRect>().normalizedPosition;
                    Debug.Log("last position" + lastPosition);
                    c.isSelected = true;
                    lastChoosen = selected;
                    break;
                }
            }

            //set the last selected character name
            if (selected.GetComponentInChildren<CanvasGroup>())
                selected.GetComponentInChildren<CanvasGroup>().alpha = 1f;
        }

    }


    /// <summary>
    /// used as an button hendle, to save the selected character and go back to the title screen
    /// </summary>
    public void saveAndReturnToTitleScreen()
    {

        //loop selects the character
        foreach (Character c in characters)
        {
            // If several entries are flagged, the last one in the list is stored; if none is, the
            // saved character and scroll position stay as they were.
            if (c.isSelected)
            {
                PlayerPrefs.SetString("Character", c.characterName);
                PlayerPrefs.SetFloat("ScrollPosition", lastPosition.x);
                PlayerPrefs.Save();
                Debug.Log("selecting " + c.characterName);
            }
        }

        PlayerPrefs.Save();

    }

    public void Align()
    {
        // Invoke finds the method by its string name, so renaming DoAligment breaks this without a
        // compile error.
        Invoke("DoAligment", 1.25f);
    }

    void DoAligment()
    {
        GetComponentInParent<ScrollRect>().normalizedPosition = lastPosition;
    }
}
