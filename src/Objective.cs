using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base objective polled by ObjectiveManager through the active, success and fail flags. Subclasses
/// set the display name.
/// </summary>
public class Objective : MonoBehaviour
{
    [HideInInspector] private string objectiveName = "";   //name of objective

    [HideInInspector] public bool active;   //if objective is active and can be activated
    [HideInInspector] public bool success;  //if objective has been completed
    [HideInInspector] public bool fail;     //if objective has been failed
    public bool hasWaypoint;                //if objective should have waypoints for the player to see
    /// <summary>
    /// Kept index-aligned with each subclass's target list while hasWaypoint is set.
    /// </summary>
    [HideInInspector] public List<Vector3> multiObjectivePositions = new List<Vector3>();   //used to hold multiple objective positions, for waypoint use
    [HideInInspector] public bool multipleObjectives;   //if the objective has multiple parts to it

    private bool toggleDebug;

    PlayerMovementInitial player;

    public string ObjectiveName { get { return objectiveName; } set { objectiveName = value; } }
    public bool ToggleDebug { get { return toggleDebug; } set { toggleDebug = value; } }

    private void Start()
    {
        player = FindObjectOfType<PlayerMovementInitial>();
    }

    private void Update()
    {
        // Any active objective fails once the player is dead. Nothing here clears fail again.
        if (!player.GetAlive() && active && !fail)
        {
            fail = true;
        }
    }
}
