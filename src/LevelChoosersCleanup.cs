/*
 * On Awake, destroys every object tagged "LevelChooser" found in the loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelChoosersCleanup : MonoBehaviour {
	
	
	void Awake () {
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("LevelChooser")){
			// Destroy is deferred until the end of the frame, so these objects still exist during
			// this frame.
			Destroy(go);
		}
	}
}
