/*
 * Copies counters from GlobalStatsManager into small serializable classes and writes them as JSON
 * with JsonUtility, and can read the global file back into the manager. Files go to a relative
 * Data folder, resolved against the process working directory.
 */
using System.IO;
using UnityEngine;

public class SaveStats : MonoBehaviour
{
    [SerializeField] bool toggleDebugLog = true;

    [SerializeField] GlobalStatsManager statsManager;

    /// <summary>
    /// Field names become the JSON keys, so renaming one stops old files from loading that value;
    /// JsonUtility leaves missing keys at 0.
    /// </summary>
    [System.Serializable]
    public class GlobalStats
    {
        public int i_EnemiesKilled;
        public int i_ObjectsDestroyed;
        public int i_PlayerDeaths;
        public int i_SecretsFound;
        public int i_SortiesComplete;
    }

    [System.Serializable]
    public class SortieStats
    {
        public int i_EnemiesKilled;
        public int i_ObjectsDestroyed;
        public int i_PlayerDeaths;
        public int i_SecretsFound;
    }

    private void Start()
    {
        // Falls back to a scene search when nothing is assigned; a save called before Start
        // without an assigned manager has no manager to read.
        if (statsManager == null) statsManager = FindObjectOfType<GlobalStatsManager>();
    }
    public void SaveData()
    {
        GlobalStats globalStats = new()
        {
            i_EnemiesKilled = statsManager.EnemiesKilled,
            i_ObjectsDestroyed = statsManager.ObjectsDestroyed,
            i_PlayerDeaths = statsManager.PlayerDeaths,
            i_SecretsFound = statsManager.SecretsFound,
            i_SortiesComplete = statsManager.SortiesComplete
        };

        string jsonString = JsonUtility.ToJson(globalStats);
        // Overwrites the previous file; File.WriteAllText throws if the Data directory does not
        // exist.
        File.WriteAllText("Data/globalStats.json", jsonString);

        if (toggleDebugLog) Debug.Log("Saved!");
    }
    public void LoadData()
    {
        // File.ReadAllText throws if the file is missing, leaving the manager unchanged.
        string jsonString = File.ReadAllText("Data/globalStats.json");
        GlobalStats g = JsonUtility.FromJson<GlobalStats>(jsonString);

        statsManager.EnemiesKilled = g.i_EnemiesKilled;
        statsManager.ObjectsDestroyed = g.i_ObjectsDestroyed;
        statsManager.PlayerDeaths = g.i_PlayerDeaths;
        statsManager.SecretsFound = g.i_SecretsFound;
        statsManager.SortiesComplete = g.i_SortiesComplete;

        if (toggleDebugLog) Debug.Log("Loaded!");
    }
    public void SaveSortieData()
    {
        SortieStats sortieStats = new()
        {
            i_EnemiesKilled = statsManager.EnemiesKilledCurrentSortie,
            i_ObjectsDestroyed = statsManager.ObjectsDestroyedCurrentSortie,
            i_PlayerDeaths = statsManager.PlayerDeathsCurrentSortie,
            i_SecretsFound = statsManager.SecretsFoundCurrentSortie
        };

        string jsonString = JsonUtility.ToJson(sortieStats);
        File.WriteAllText("Data/sortieStats.json", jsonString);

        if (toggleDebugLog) Debug.Log("Saved!");
    }
}
