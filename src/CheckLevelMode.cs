/*
 * Hides one of two buttons according to the map's challenge mode: in Endless mode the object named
 * ChallengesButton is deactivated, and in any other mode the one named MenuButton.
 */
using UnityEngine;

public class CheckLevelMode : MonoBehaviour {

    void Awake()
    {

        ChallengeManager cm = GameObject.FindGameObjectWithTag("Map").GetComponent<ChallengeManager>();


        if (cm.selectedMode == ChallengeManager.LevelMode.Endless)
        {

            if (gameObject.name == "ChallengesButton")
            {



                gameObject.SetActive(false);
            }
        }
        else
        {

            if (gameObject.name == "MenuButton")
            {



                gameObject.SetActive(false);
            }
        }

    }
}
