using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Succeeds once every listed interactible has been used. Can also be left to other code when
/// succeedOnFinalInteract is off.
/// </summary>
public class ObjectiveActivateObjective : Objective
{
    [SerializeField] List<InteractibleObject> objects = new List<InteractibleObject>();   //the different interaction objectives

    [SerializeField] bool canInteractBeforeObjective;   //used to set if the player can interact before the objective goes active
    [Tooltip("Uncheck this if using \"EventAfterTime\" and progressing the objective there.")]
    [SerializeField] bool succeedOnFinalInteract = true;    //used to set if the objective succeeds on the last interaction

    private string objname;
    private int objectsInteractedWith;   //current number of objectives to interact with. Because we use a for loop to remove each interaction without interrupting the count, we need this variable
    private int objectsTotal;   //total number of listed objectives when script is activated
    private bool firstactive;

    // Start is called before the first frame update
    void Start()
    {
        //if no objects in list, destroy the script
        if (objects.Count == 0)
        {
            // Destroy takes effect after this frame, so the code below still runs with an empty
            // list.
            Destroy(this);
        }
        //if only one object, write single objective name, else write plural
        else if (objects.Count == 1)
        {
            objname = "Interact with objective";
        }
        else if (objects.Count >= 2)
        {
            objname = "Interact with objectives";
            multipleObjectives = true;
        }

        ObjectiveName = objname;

        if (hasWaypoint)
        {
            foreach (InteractibleObject item in objects)
            {
                multiObjectivePositions.Add(item.transform.position);
            }
        }

        objectsTotal = objects.Count;

        // Zones stay locked until the objective goes active, unless early interaction is allowed.
        SetInteractible(canInteractBeforeObjective);
    }

    // Update is called once per frame
    void Update()
    {
        // Unlocks the zones once, on the first active frame.
        if (active && !firstactive)
        {
            SetInteractible(true);
            firstactive = true;
        }

        //at the start of each frame, check for objects being null, usually due to destruction, which can cause the game to crash as the for loop to look thorugh all objects tries to access a null object
        if (objects.Count > 0)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (hasWaypoint && objects[i] != null)
                {
                    multiObjectivePositions[i] = objects[i].transform.position;
                }

                //if object has been interacted with, or destroyed and so can no longer be, remove it from the list of objects to interact with
                if (objects[i] == null || objects[i].hasBeenInteractedWith)
                {
                    // Removing inside the forward loop shifts the next element into index i, so
                    // that element is only checked next frame.
                    objects.RemoveAt(i);

                    if (hasWaypoint)
                    {
                        // Removed at the same index to keep waypoints aligned with objects.
                        multiObjectivePositions.RemoveAt(i);
                    }
                    
                    objectsInteractedWith++;
                }
            }
        }
        else
        {
            // An empty list means all zones were used. Success then depends on the flag.
            success = succeedOnFinalInteract;
        }
    }

    void SetInteractible(bool b)
    {
        //disallow interacting with for all objectives
        if (objects.Count > 0)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] == null)
                    continue;

                objects[i].AbleToInteract = b;
            }
        }
    }
}
