/*
 * Keeps lifetime counters in PlayerPrefs: each add method reads the stored int, treating a missing
 * key as 0, and writes the sum back, while getStat maps a ShowStat.Statistic to its key. None of
 * these call PlayerPrefs.Save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatsUtil : MonoBehaviour
{
    public const string shotsFired = "shotsFired";
    public const string deaths = "deaths";
    public const string enemyKills = "enemyKills";
    public const string usedDeployments = "usedDeployments";
    
    public static void addShotsFired(int numberOfShots)
    {
        // For example, 5 stored plus addShotsFired(3) stores 8; a negative count lowers the total.
        PlayerPrefs.SetInt(shotsFired, PlayerPrefs.GetInt(shotsFired) + numberOfShots);
    }

    public static void addDeath()
    {
        PlayerPrefs.SetInt(deaths, PlayerPrefs.GetInt(deaths) + 1);
        
    }

    public static void addEnemyKills(int numberOfKills)
    {
        PlayerPrefs.SetInt(enemyKills, PlayerPrefs.GetInt(enemyKills) + numberOfKills);
    }

    public static void addUsedDeployment()
    {
        PlayerPrefs.SetInt(usedDeployments, PlayerPrefs.GetInt(usedDeployments) + 1);
    }

    public static int getStat(ShowStat.Statistic stat)
    {
        switch (stat)
        {
            // AMMO reports shots fired and DEPLOYMENTS reports used deployments, not those
            // remaining.
            case ShowStat.Statistic.AMMO:
                return PlayerPrefs.GetInt(shotsFired);

            case ShowStat.Statistic.DEATHS:
                return PlayerPrefs.GetInt(deaths);

            case ShowStat.Statistic.KILLS:
                return PlayerPrefs.GetInt(enemyKills);

            case ShowStat.Statistic.DEPLOYMENTS:
                return PlayerPrefs.GetInt(usedDeployments);

            // Reached only for an int cast outside the four members.
            default:
                Debug.LogWarning("There is no such a stat");
                return 0;
                

        }
    }
}
