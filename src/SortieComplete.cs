using UnityEngine;

/// <summary>
/// End marker. ObjectiveManager matches this exact name to start the exit sequence.
/// </summary>
public class SortieComplete : Objective
{
    // Start is called before the first frame update
    void Start()
    {
        // Must stay identical to the string ObjectiveManager compares against.
        ObjectiveName = "Sortie complete";
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;
    }
}
