/*
 * Shows a chosen lifetime statistic from StatsUtil in the attached Text, refreshed on Awake and
 * again on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ShowStat : MonoBehaviour {

    public enum Statistic { KILLS,  DEATHS, DEPLOYMENTS, AMMO }
    public Statistic statToShow;

	// Use this for initialization
    void Awake() 
    {    
        setText();
	}

    void OnEnable()
    {
        setText();
    }
	
    public void setText()
    {
        Text textToSet = GetComponent<Text>();

        textToSet.text = StatsUtil.getStat(statToShow).ToString();
    }
}
