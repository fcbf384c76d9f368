/*
 * Enables the Image from the stored scanline preference on enable, or from ScanLinesToggle's state
 * when SetScanlines runs, without saving it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScanlineLoader : MonoBehaviour {

    void OnEnable()
    {

        if (Settings.getScanLinesPref() == 0)
            GetComponent<Image>().enabled = false;

        else
            GetComponent<Image>().enabled = true;
    }

	public void SetScanlines()
	{
        GetComponent<Image>().enabled =  GameObject.Find("ScanLinesToggle").gameObject.GetComponent<Toggle>().isOn;
	}
}
