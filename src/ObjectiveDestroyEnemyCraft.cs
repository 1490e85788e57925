using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Succeeds when every listed enemy is at or below 0 AP, or destroyed. Shows a killed / total
/// counter.
/// </summary>
public class ObjectiveDestroyEnemyCraft : Objective
{
    [SerializeField] List<EnemyBehaviour> enemies = new List<EnemyBehaviour>();   //the different objectives

    private string objname;
    string status;
    private int enemiesKilled;   //current number of objectives destroyed. Because we use a for loop to remove each destroy objective without interrupting the count, we need this variable
    private int enemiesTotal;   //total number of listed objectives when script is activated

    // Start is called before the first frame update
    void Start()
    {
        //if no objects in list, destroy the script
        if (enemies.Count == 0)
        {
            Destroy(this);
        }
        //if only one object, write single objective name, else write plural
        else if (enemies.Count == 1)
        {
            objname = "Destroy Enemy Craft";
        }
        else if (enemies.Count >= 2)
        {
            objname = "Destroy Enemy Crafts";
            multipleObjectives = true;
        }

        // Waypoints need hasWaypoint set before Start, and one slot per enemy.
        if (hasWaypoint)
        {
            foreach (EnemyBehaviour item in enemies)
            {
                multiObjectivePositions.Add(item.transform.position);
            }
        }

        enemiesTotal = enemies.Count;
    }

    // Update is called once per frame
    void Update()
    {
        // Counter text, for example "2 / 5", is appended under the name every frame.
        status = "\n\t" + enemiesKilled.ToString() + " / " + enemiesTotal.ToString();
        ObjectiveName = objname + status;

        //at the start of each frame, check for objects being null, meaning they were destroyed, then progress the objective
        if (enemies.Count > 0)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                if (hasWaypoint && enemies[i] != null)
                {
                    multiObjectivePositions[i] = enemies[i].transform.position;
                }

                // A destroyed enemy counts as killed, like one at or below 0 AP.
                if (enemies[i] == null || enemies[i].armourPoints <= 0)
                {
                    if (ToggleDebug)
                    {
                        Debug.Log(enemies[i].enemyName + " killed and removed");
                    }
                    // The forward-loop removal makes the next enemy shift into i; it is checked
                    // next frame.
                    enemies.RemoveAt(i);

                    if (hasWaypoint)
                    {
                        multiObjectivePositions.RemoveAt(i);
                    }

                    enemiesKilled++;
                }
            }
        }
        else
        {
            success = true;
        }
    }
}
