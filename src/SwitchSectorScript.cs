/*
 * Drives a sector picker over parallel arrays of scenes, images, localized title and description
 * keys, and unlock keys, all read at one shared index. Each index change fades the image out,
 * swaps in that sector's content or the locked placeholder, and fades back in. A sector is
 * unlocked when its PlayerPrefs key holds 1 or the key is the literal "none". Only an unlocked
 * sector's scene is loaded asynchronously, and the operation is handed to a loading screen if one
 * exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using static Scenes;
using SmartLocalization;

public class SwitchSectorScript : MonoBehaviour {

	public scenes targetScene;
    public scenes[] targetScenes;
    public Sprite[] images;
    public string[] titles;
    public string[] descriptions;
    public string[] levelsToUnlockSectors;
    public bool isEndlessSelection;
    public string[] endlessLevels;
	public Text TitleArea;
	public AutoText SectorDescription;
    private int index;
    public Image image;

    public Sprite lockedImage;
    public string LockedSector;
    public string LockedDescription;
	
	void Start () {
	
	}

    void OnEnable()
    {
        OnChangeLanguage(LanguageManager.Instance);
        MoveIndex(0);
    }
	
    /// <summary>
    /// Wraps one step past either end: with three scenes, index 0 plus -1 becomes 2, and index 2
    /// plus 1 becomes 0. Bigger jumps past the range land on the last or first entry instead of
    /// wrapping.
    /// </summary>
    public void MoveIndex(int val)
    {
        index += val;
        if (index < 0)
        {
            index = targetScenes.Length - 1;
        }
        if (index > targetScenes.Length - 1)
        {
            index = 0;
        }
        targetScene = targetScenes[index];
        // A fade still running from an earlier press is stopped, so only one fade drives the image.
        StopAllCoroutines();
        StartCoroutine(FadeOutImage());
    }

    public void goBackToScene()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a sector whose level was never saved
        // stays locked.
        if (PlayerPrefs.GetInt(levelsToUnlockSectors[index]) == 1 || levelsToUnlockSectors[index].Equals("none"))
        {
            if (isEndlessSelection)
            {
                LevelSelectionScript levelSelectionScript = GameObject.FindGameObjectWithTag("LevelChooser").GetComponent<LevelSelectionScript>();
                levelSelectionScript.levelName = endlessLevels[index];
            }

            // The scene enum value is used as the build index.
            AsyncOperation operation = Application.LoadLevelAsync((int)targetScene);
            LoadingScreen loadingScreen = FindObjectOfType<LoadingScreen>();
            if (loadingScreen != null)
            {
               loadingScreen.waitForLevelLoading(operation);
            }
        }
    }

    IEnumerator FadeOutImage()
    {
        float alpha = 1.0f;

        // Alpha drops by 2 per second, so the fade-out lasts about half a second before the
        // content swap.
        while(alpha > 0.0f)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            alpha -= Time.deltaTime * 2;
            yield return null;
        }

        if (PlayerPrefs.GetInt(levelsToUnlockSectors[index]) == 1 || levelsToUnlockSectors[index].Equals("none"))
        {
            image.sprite = images[index];
            TitleArea.text = LanguageManager.Instance.GetTextValue(titles[index]);
            SectorDescription.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(descriptions[index]));
        }
        else
        {
            image.sprite = lockedImage;
            TitleArea.text = LanguageManager.Instance.GetTextValue(LockedSector);
            SectorDescription.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(LockedDescription));
        }

        yield return StartCoroutine(FadeInImage());
    }

    IEnumerator FadeInImage()
    {
        float alpha = 0.0f;

        while (alpha < 1.0f)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            alpha += Time.deltaTime * 2;
            yield return null;
        }
        // The loop exits with the last assigned alpha just under 1, so full opacity is forced
        // here.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
        yield return null;
    }


    void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        TitleArea.text = LanguageManager.Instance.GetTextValue(titles[index]);
        SectorDescription.AssignTextAndStartTyping(LanguageManager.Instance.GetTextValue(descriptions[index]));
    }

}
