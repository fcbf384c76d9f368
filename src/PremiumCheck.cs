using UnityEngine;
using UnityEngine.UI;

public class PremiumCheck : MonoBehaviour
{
    public bool isPremium = false;
    void Start()
    {
			// Needs an IAPUtil on the same object when isPremium is set.
			if(isPremium)
				GetComponent<IAPUtil>().turnOffAds();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
