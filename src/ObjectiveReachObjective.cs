using UnityEngine;

/// <summary>
/// Succeeds when the player enters this trigger. It can also succeed while inactive.
/// </summary>
public class ObjectiveReachObjective : Objective
{
    [SerializeField] bool toggleVisibleOnTrigger = true;    //used to toggle whether the objective disappears when triggered or not

    // Start is called before the first frame update
    void Start()
    {
        ObjectiveName = "Reach Objective";
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            success = true;

            // Hides the marker and disables its colliders so it cannot be triggered again.
            if (toggleVisibleOnTrigger)
            {
                MeshRenderer renderer;
                if (gameObject.TryGetComponent<MeshRenderer>(out renderer))
                    renderer.enabled = false;

                BoxCollider boxCol;
                if (gameObject.TryGetComponent<BoxCollider>(out boxCol))
                    boxCol.enabled = false;

                MeshCollider meshCol;
                if (gameObject.TryGetComponent<MeshCollider>(out meshCol))
                    meshCol.enabled = false;
            }
        }
    }
}
