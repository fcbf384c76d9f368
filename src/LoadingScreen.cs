using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Overlay shown while a scene loads. Its children are the visible part; the object itself stays
/// active and is kept across loads (the first one only, later copies destroy themselves).
/// </summary>
public class LoadingScreen : MonoBehaviour {

	public Text description;

	private static LoadingScreen kept;

	void Awake () {
		if (kept != null && kept != this) {
			Destroy(gameObject);
			return;
		}
		kept = this;
		DontDestroyOnLoad(gameObject);
		show(false);
	}

	public void waitForLevelLoading (AsyncOperation operation) {
		StartCoroutine(waitUntilDone(operation));
	}

	IEnumerator waitUntilDone (AsyncOperation operation) {
		show(true);
		while (!operation.isDone) {
			yield return null;
		}
		show(false);
		if (description != null)
			description.text = string.Empty;
	}

	void show (bool visible) {
		foreach (Transform child in transform) {
			child.gameObject.SetActive(visible);
		}
	}
}
