/*
 * Shows a Unity Ads video on request and grants 10 deployments through DeploymentUtil when it ends
 * well. ShowAd initializes the SDK on iOS or Android if needed, tries the rewarded placement first
 * and the non-rewarded one second, and attaches a matching result callback. Each callback hides
 * the support panel's canvas on success and plays the internet pop-up animation on failure, as
 * ShowAd does when neither placement is ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;



public class Ads : MonoBehaviour
{

    public GameObject purchasePanel;
    public GameObject supportPanel;
    private bool askingForAd = false;
    public GameObject popUp;
	private float maxTimeOut = 3f;

	void Awake()
	{
	}
 


    public void ShowAd()
    {
		if (!Advertisement.isInitialized) {

			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Advertisement.Initialize ("YOUR_IOS_GAME_ID", false);
			} else if (Application.platform == RuntimePlatform.Android) {
				Advertisement.Initialize ("YOUR_ANDROID_GAME_ID", false);
			}
		}

			// Set up options to notify the SDK of show events:
			ShowOptions options = new ShowOptions { resultCallback = callbackHandler };
			ShowOptions nonrewardedOptions =  new ShowOptions { resultCallback = nonRewardedCallbackHandler };

			// Show the ad:
			askingForAd = true;
			Debug.Log ("Is initialized " + Advertisement.isInitialized);
			Debug.Log ("Is supported " + Advertisement.isSupported);
			if (Advertisement.IsReady ("rewardedVideoZone")) {

				Advertisement.Show ("rewardedVideoZone" , options);

			}else if(Advertisement.IsReady("nonRewardedAds"))
			{

				Advertisement.Show("nonRewardedAds" , nonrewardedOptions);

			}else{
				Debug.Log ("calling pop up");
				popUp.GetComponent<Animator> ().Play ("InternetPopUp");



			}
		


    }


	void callbackHandler (ShowResult result)
	{
		// Only a finished rewarded ad pays out; a skipped one grants nothing and does not play the
		// pop-up either.
		if (result == ShowResult.Finished) {
			DeploymentUtil.instance.addDeployments (10);
            supportPanel.GetComponent<Canvas>().enabled = false;
        }
        if(result == ShowResult.Failed)
        {
			Debug.Log ("Ad failed");
			popUp.GetComponent<Animator> ().Play ("InternetPopUp");
        }
    }

	void nonRewardedCallbackHandler (ShowResult result)
	{
		

		// Unlike the rewarded handler, a skipped non-rewarded ad still grants the 10 deployments.
		if (result == ShowResult.Finished || result == ShowResult.Skipped) {
			
			DeploymentUtil.instance.addDeployments (10);
			supportPanel.GetComponent<Canvas>().enabled = false;

        }
		if (result == ShowResult.Failed) {
			
			popUp.GetComponent<Animator> ().Play ("InternetPopUp");

		}

    }



    public void ShowPurchaseOptionOrHide()
    {
        // Hides the nearest Canvas on this object or its parents, not the purchase panel.
        GetComponentInParent<Canvas> ().enabled = false;

    }

}
