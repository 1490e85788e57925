using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Succeeds when every listed object reaches 0 health or is destroyed. Shows a destroyed / total
/// counter.
/// </summary>
public class ObjectiveDestroyObjective : Objective
{
    [SerializeField] List<ObjectHealth> objects = new List<ObjectHealth>();   //the different objectives
    private string objname;
    string status;
    private int objectsDestroyed;   //current number of objectives destroyed. Because we use a for loop to remove each destroy objective without interrupting the count, we need this variable
    private int objectsTotal;   //total number of listed objectives when script is activated

    // Start is called before the first frame update
    void Start()
    {
        //if no objects in list, destroy the script
        if (objects.Count == 0)
        {
            Destroy(this);
        }
        //if only one object, write single objective name, else write plural
        else if (objects.Count == 1)
        {
            objname = "Destroy objective";
        }
        else if (objects.Count >= 2)
        {
            objname = "Destroy objectives";
            multipleObjectives = true;
        }

        if (hasWaypoint)
        {
            foreach (ObjectHealth item in objects)
            {
                multiObjectivePositions.Add(item.transform.position);
            }
        }

        objectsTotal = objects.Count;
    }

    // Update is called once per frame
    void Update()
    {
        // Counter text such as "1 / 3" is rebuilt every frame from the running count.
        status = "\n\t"+ objectsDestroyed.ToString() + " / " + objectsTotal.ToString();
        ObjectiveName = objname + status;

        //at the start of each frame, check for objects being null, meaning they were destroyed, then progress the objective
        if (objects.Count > 0)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (hasWaypoint && objects[i] != null)
                {
                    multiObjectivePositions[i] = objects[i].transform.position;
                }

                // A destroyed object counts as destroyed, like one at 0 health.
                if (objects[i] == null || objects[i].Health <= 0)
                {
                    if (ToggleDebug && objects[i] != null)
                    {
                        Debug.Log(objects[i].name + " destroyed and removed");
                    }

                    // The waypoint list must be removed at the same index to stay aligned.
                    objects.RemoveAt(i);

                    if (hasWaypoint)
                    {
                        multiObjectivePositions.RemoveAt(i);
                    }
                    
                    objectsDestroyed++;
                }
            }
        }
        else
        {
            success = true;
        }
    }
}
