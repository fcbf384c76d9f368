/*
 * Hides its object on every enable while the no_ads preference equals 1.
 */
using UnityEngine;

public class NoAdsChecker : MonoBehaviour
{
	void OnEnable()
	{
		if(PlayerPrefs.GetInt("no_ads") == 1)
		{
			gameObject.SetActive(false);
		}
	}
}
