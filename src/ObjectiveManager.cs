/*
 * Steps through a list of objectives in order: the one at the current index is active, and when it
 * reports success it is deactivated and the next one is activated. With an empty list, a
 * placeholder objective is added so later code always has one to read. When the current
 * objective's name reads "Sortie complete", stats are updated and saved and a delayed return to
 * the main menu begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveManager : MonoBehaviour
{
    [SerializeField] public List<Objective> objectives = new List<Objective>();   //used to store the different objectives
    private Objective currentObjective;   //holder for current objective
    [SerializeField] int currentObjectiveIndex;   //how far through the objectives the player is

    [Space(8)]
    [SerializeField] MenuButtonFunctions mbf;   //menu button functions link
    [SerializeField] GlobalStatsManager statsManager;   //global stats manager link
    private bool startExitSequence;   //used to start the exit sequence

    // Start is called before the first frame update
    void Start()
    {
        if (objectives.Count == 0)
        {
            currentObjective = gameObject.AddComponent<Objective>();
            currentObjective.ObjectiveName = "--No current objective--";
            objectives.Add(currentObjective);
        }
        else
        {
            currentObjective = objectives[currentObjectiveIndex];
        }
            
        currentObjective.active = true;

        if (mbf == null)
        {
            mbf = FindObjectOfType<MenuButtonFunctions>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (objectives[currentObjectiveIndex].active)
        {
            currentObjective = objectives[currentObjectiveIndex];
        }

        if (currentObjective.success)
        {
            currentObjective.active = false;

            // On the last objective the index stays put, so a finished final objective simply
            // remains current but inactive.
            if (objectives.Count > currentObjectiveIndex + 1)
            {
                currentObjectiveIndex++;

                currentObjective = objectives[currentObjectiveIndex];

                currentObjective.active = true;
            }
        }

        // The coroutine sets startExitSequence before its first yield, and that part runs
        // immediately, so stats are saved once.
        if (currentObjective.ObjectiveName == "Sortie complete" && startExitSequence == false)
        {
            statsManager.SortiesComplete++;
            statsManager.SaveData();
            statsManager.SaveSortieData();
            StartCoroutine(ExitSequence());
        }
    }

    public Objective GetCurrentObjective()
    {
        return currentObjective;
    }

    public void ProgressToNextObjective()
    {
        currentObjective.success = true;
    }

    public void ProgressToNextObjective(bool value)
    {
        // Passing false clears success, so Update does not advance past this objective.
        currentObjective.success = value;
    }

    IEnumerator ExitSequence()
    {
        startExitSequence = true;
        yield return new WaitForSeconds(6);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        mbf.QuitToMenu();
    }
}
