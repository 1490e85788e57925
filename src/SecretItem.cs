/*
 * Counts a secret once when an object tagged Player enters its trigger, updating both the total
 * and the current-sortie count, saving, then raising the inspector event.
 */
using UnityEngine;
using UnityEngine.Events;

public class SecretItem : MonoBehaviour
{
    [SerializeField] UnityEvent OnSecretFound;
    private GlobalStatsManager statsManager;
    private bool secretFound;

    private void Start()
    {
        statsManager = FindObjectOfType<GlobalStatsManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && secretFound == false) { SecretFound(); }
    }
    private void SecretFound()
    {
        // Set first so repeated entries never count the same item twice.
        secretFound = true;
        statsManager.SecretsFound++;
        statsManager.SecretsFoundCurrentSortie++;
        statsManager.SaveData();

        if (OnSecretFound != null) OnSecretFound.Invoke();
    }
}
