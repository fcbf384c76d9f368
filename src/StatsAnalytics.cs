using UnityEngine;

/// <summary>
/// Argument order is deployments, deaths, ammo, kills; reports totals on each Start.
/// </summary>
public class StatsAnalytics : MonoBehaviour {

	// Use this for initialization
	void Start () {
        //Llamada a enviar los datos de juego (añadidos en el StatsUtil) a Unity Analytics
        AnalyticsUtil.registerStatsForUser(
            StatsUtil.getStat(ShowStat.Statistic.DEPLOYMENTS),
            StatsUtil.getStat(ShowStat.Statistic.DEATHS),
            StatsUtil.getStat(ShowStat.Statistic.AMMO),
            StatsUtil.getStat(ShowStat.Statistic.KILLS));
	}
}
