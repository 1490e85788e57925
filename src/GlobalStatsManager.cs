using UnityEngine;

/// <summary>
/// Keeps career totals and per-sortie counters side by side. Saving and loading go through
/// SaveStats.
/// </summary>
public class GlobalStatsManager : MonoBehaviour
{
    [Header("Global Statistics")]
    [SerializeField] int enemiesKilled;       //number of enemies destroyed in all sorties
    [SerializeField] int objectsDestroyed;    //number of objects (point, primary, secondary) destroyed in all sorties
    [SerializeField] int playerDeaths;        //number of times player has died
    [SerializeField] int secretsFound;        //number of secrets found in all sorties
    [SerializeField] int sortiesComplete;     //number of sorties completed

    [Header("Current Sortie Statistics")]
    [SerializeField] int enemiesKilledCurrentSortie;       //number of enemies destroyed in current sortie
    [SerializeField] int objectsDestroyedCurrentSortie;    //number of objects (point, primary, secondary) destroyed in current sortie
    [SerializeField] int playerDeathsCurrentSortie;        //number of times player has died in current sortie
    [SerializeField] int secretsFoundCurrentSortie;        //number of secrets found in current sortie

    [Header("Save Stats")]
    [SerializeField] SaveStats saveStats;  //save stats script link

    public int EnemiesKilled { get { return enemiesKilled; } set { enemiesKilled = value; } }
    public int ObjectsDestroyed { get { return objectsDestroyed; } set { objectsDestroyed = value; } }
    public int PlayerDeaths { get { return playerDeaths; } set { playerDeaths = value; } }
    public int SecretsFound { get { return secretsFound; } set { secretsFound = value; } }
    public int SortiesComplete { get { return sortiesComplete; } set { sortiesComplete = value; } }
    public int EnemiesKilledCurrentSortie { get { return enemiesKilledCurrentSortie; } set { enemiesKilledCurrentSortie = value; } }
    public int ObjectsDestroyedCurrentSortie { get { return objectsDestroyedCurrentSortie; } set { objectsDestroyedCurrentSortie = value; } }
    public int PlayerDeathsCurrentSortie { get { return playerDeathsCurrentSortie; } set { playerDeathsCurrentSortie = value; } }
    public int SecretsFoundCurrentSortie { get { return secretsFoundCurrentSortie; } set { secretsFoundCurrentSortie = value; } }

    private void Start()
    {
        // Falls back to a SaveStats on the same object when none is assigned in the Inspector.
        if (saveStats == null)
            if (GetComponent<SaveStats>())
                saveStats = GetComponent<SaveStats>();

        // With no SaveStats assigned or found, this throws and no stats are loaded.
        saveStats.LoadData();
    }

    /// <summary>
    /// Persistence is delegated to SaveStats, so this manager holds only the in-memory values.
    /// </summary>
    public void SaveData()
    {
        saveStats.SaveData();
    }

    public void LoadData()
    {
        saveStats.LoadData();
    }

    public void SaveSortieData()
    {
        saveStats.SaveSortieData();
    }
}
