/*
 * Starts Unity Ads when the scene begins, using a separate game ID per mobile platform; other
 * platforms skip it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsAndAnalyticsIntegration : MonoBehaviour
{
	void Start()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The false argument turns off test mode, so live ads are requested.
			Advertisement.Initialize("YOUR_IOS_GAME_ID", false);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
		}
	}
}
