using UnityEngine;

/// <summary>
/// Trigger zone that fires events when the player enters, leaves or presses the action key while
/// inside. Each zone can be used only once.
/// </summary>
public class InteractibleObject : MonoBehaviour
{
    [Space(5)]  //display
    [SerializeField] private bool ableToInteract = true;

    [SerializeField] UnityEngine.Events.UnityEvent onInteract;  //for use instead of trigger exists

    [SerializeField] UnityEngine.Events.UnityEvent onEnter; //get the event run when the player enters the trigger
    [SerializeField] UnityEngine.Events.UnityEvent onExit;  //get the event run when the player exits the trigger

    PlayerMovementInitial player;   //player for key/controller check

    //use hasBeenInteractedWith; in a boolean statement on another script to see if the player has gone through this yet, works with both collider and manual activation via key press
    [HideInInspector]
    public bool hasBeenInteractedWith;   //used to check if the player has interacted with this in different scripts

    public bool AbleToInteract { get { return ableToInteract; } set { ableToInteract = value; } }

    /// <summary>
    /// Looked up once at start, so a player spawned later is not seen and OnTriggerStay would
    /// throw.
    /// </summary>
    private void Start()
    {
        //player reference
        player = FindObjectOfType<PlayerMovementInitial>();
    }

    //if player's collider stays in the trigger, and action button is pressed, invoke event
    private void OnTriggerStay(Collider other)
    {
        // One-shot: after the first interaction, staying in the trigger does nothing further.
        if (hasBeenInteractedWith)
            return;

        if (other.CompareTag("Player") && ableToInteract && player.activate)
        {
            // Both flags are set after the invoke, so listeners still see the zone as not yet
            // used.
            onInteract?.Invoke();

            hasBeenInteractedWith = true;
            ableToInteract = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enter and exit events stop once the zone has been used or disabled, so prompts do not
        // reappear.
        if (other.CompareTag("Player") && !hasBeenInteractedWith && ableToInteract)
        {
            //invoke event for entering the trigger
            onEnter?.Invoke();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && !hasBeenInteractedWith && ableToInteract)
        {
            //invoke event for exiting the trigger
            onExit?.Invoke();
        }
    }
}
