using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    private void Awake()
    {
        // The field is forced to 10 on Awake, overriding any inspector value.
        maximumNumberOfEnemies = 10;
    }

    /// <summary>
    /// WiP Maximum number of enemies to have spawned in at a time.
    /// </summary>
    [SerializeField] private int maximumNumberOfEnemies = 10;
}
