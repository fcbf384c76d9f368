using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapLoading : MonoBehaviour 
{
	// Use this for initialization
	void Awake() 
	{
		LevelSelectionScript levelSelection = GameObject.FindGameObjectWithTag("LevelChooser").GetComponent<LevelSelectionScript>();

		// The prefab must sit under Resources/Prefabs/Levels with exactly the chosen level name.
		var level = Instantiate(Resources.Load("Prefabs/Levels/" + levelSelection.levelName));
		// Drop the "(Clone)" suffix so the instance carries the prefab's own name.
		level.name = level.name.Replace ("(Clone)", string.Empty);
	}
	// Update is called once per frame
	void Update() 
	{
	}
}
