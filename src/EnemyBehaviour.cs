using UnityEngine;
using UnityEngine.AI;

using FMODUnity;
using UnityEngine.SceneManagement;

[System.Serializable]
/// <summary>
/// Class created to store sound event references for audio script to use
/// </summary>
class EnemySoundEvents
{
}

/// <summary>
/// EnemyBehavior class.
/// Within this class contains code for toggling AI processes on/off
///
/// Required for this object: ObjectHealth class to handle health processing. Use ObjectHealth to refresh and apply any damage done to an obj, or if an obj should be destroyed
/// </summary>
public class EnemyBehaviour : MonoBehaviour
{
    /// <summary>
    /// Used to select the movement behaviour of this npc
    ///
    /// Chase - will continue to chase after player until within a certain distance
    /// Maintain - not currently implemented. Intended to maintain specified distance from player
    /// Evade - not currently implemented. future idea is to have a bomber that moves away from player while dropping a lethal payload
    /// </summary>
    private enum MovementBehaviours
    {
        None,
        Chase,
        Maintain,
        Evade
    }

    #region Object Refs

    [Header("Objects")]
    [SerializeField] private GameObject enemyModel;

    #endregion

    #region Unity Inspector Variables

    [Header("Enemy Values")]
    [SerializeField] public string enemyName = "MT";
    [SerializeField] public float armourPoints = 400;
    [SerializeField] public float maxAP = 400;
    [SerializeField] public float baseSpeed = 11f;
    [SerializeField] public float turnSpeed = 4f;

    [Tooltip("Time immediately after taking damage that obj is invincible to more damage")]
    [SerializeField] public float invincibilityTime = 0.001f;
    [Tooltip("Optimal distance to chase player to. 0 will chase to player's exact location. -1 will not move.")]
    [SerializeField] private float distanceFromPlayer = 6;
    [Tooltip("Distance from the player that it will chase/turn to look at the player.")]
    [SerializeField] private float awarenessRange = 5;
    [Tooltip("Distance from the player that it will attack.")]
    [SerializeField] private float targetingRange = 5;
    [Header("Movement Behaviour")]
    [SerializeField] private MovementBehaviours movementBehaviour;
    [SerializeField] private bool usingNavMesh;
    [SerializeField] private bool randomStartRotation;

    [Header("Weapons")]
    [SerializeField] private bool hasPrimaryWeapon = true;
    [SerializeField] private EnemyWeapon primaryWeaponNPC;
    [Space(10)]
    [SerializeField] private bool hasSecondaryWeapon = false;
    [SerializeField] private EnemyWeapon secondaryWeaponNPC;

    #endregion

    private bool awareOfPlayer;
    private bool targetingPlayer;
    private bool canShootPrimary = true;
    private bool canShootSecondary = false;
    private bool isAlive = true;

    private NavMeshAgent agent;

    private float initialHealth;
    private bool tempInvincible;

    /// <summary>
    /// Using for reset of speed on pickups.
    /// </summary>
    private float initialBaseSpeed;
    /// <summary>
    /// Using for reset of speed on pickups.
    /// </summary>
    private float initialTurnSpeed;

    #region Getters/Setters

    public float Speed
    {
        get { return baseSpeed; }
        set { baseSpeed = value; }
    }
    public float TurnSpeed
    {
        get { return turnSpeed; }
        set { turnSpeed = value; }
    }

    #endregion

    [HideInInspector] public Vector3 targetPosition;
    private float targetDistance;

    PlayerMovementInitial player;
    GlobalStatsManager statsManager;

    /// <summary>
    /// get player reference.
    /// get enemy initial health.
    /// if using nav mesh, get its component, and set its speed and turn speed to the speed and turn speed of this enemy.
    /// </summary>
    private void Start()
    {
        initialHealth = armourPoints;
        initialBaseSpeed = baseSpeed;
        initialTurnSpeed = turnSpeed;

        // A Vector3 is never null, so in practice this only replaces a target that is not at least
        // 0.5 ahead on the local Z axis, falling back to 8 units ahead.
        if (targetPosition == null || targetPosition.z <= 0.5)
        {
            targetPosition = new Vector3(0, 0, 8);
        }

        if (randomStartRotation)
        {
            // Only the yaw is randomised, so the enemy stays upright.
            Quaternion rotation = Quaternion.Euler(0, Random.rotation.eulerAngles.y, 0);
            transform.rotation = rotation;
        }

        if (usingNavMesh)
        {
            agent = GetComponent<NavMeshAgent>();
            agent.speed = baseSpeed;
            // With a NavMeshAgent, the agent drives the actual movement, so the speeds are copied
            // onto it here.
            agent.angularSpeed = turnSpeed;
        }

        player = FindObjectOfType<PlayerMovementInitial>();
        statsManager = FindObjectOfType<GlobalStatsManager>();
    }

    /// <summary>
    /// Checks health and enemy awareness.
    /// Checks firing permissions.
    /// Checks movement behavior and processes any movement that might take place.
    /// </summary>
    void Update()
    {
        if (isAlive)
        {
            // if HP <= 0
            HealthCheck();

            if (Vector3.Distance(transform.position, player.transform.position) < awarenessRange)
            {
                awareOfPlayer = true;

                // Look at player.
                Quaternion rotation = Quaternion.LookRotation(player.transform.position - transform.position);
                // turnSpeed is in degrees per second here, but on the agent it is angular speed.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, turnSpeed * Time.deltaTime);
                targetDistance = Vector3.Distance(transform.position, player.transform.position);

                // Track player at its distance along the local Z axis.
                targetPosition = new Vector3(0, 0, targetDistance);
            }
            else
            {
                awareOfPlayer = false;
            }

            if (Vector3.Distance(transform.position, player.transform.position) < targetingRange)
            {
                targetingPlayer = true;
            }
            else
            {
                targetingPlayer = false;
            }

            if (awareOfPlayer && targetingPlayer)
            {
                if (hasPrimaryWeapon) ShootPrimary();
                if (hasSecondaryWeapon) ShootSecondary();
            }

            // A distanceFromPlayer of -1 or a Speed of 0 keeps the enemy stationary. Only Chase is
            // acted on below.
            if (Speed != 0 && distanceFromPlayer != -1 && movementBehaviour != MovementBehaviours.None && awareOfPlayer)
            {
                if (movementBehaviour == MovementBehaviours.Chase)
                {
                    if (!usingNavMesh)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
                    }
                    else
                    {
                        agent.SetDestination(player.transform.position);
                    }
                }
            }
        }
        else
        {
            SetSpeed(0, 0);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Only player bullets hurt enemies. The short invincibility window stops one bullet from
        // registering several trigger entries.
        if (other.gameObject.GetComponent<BulletController>() && !tempInvincible && !other.gameObject.GetComponent<BulletController>().EnemyBullet)
        {
            armourPoints -= other.gameObject.GetComponent<BulletController>().ProjectileDamage;
            StartCoroutine(InvincibilityTime());
        }
    }

    #region Movement

    /// <summary>
    /// Toggle flag for enemy speed. To be used with powerups to restrict/unrestrict speed, or to completely 'stun' an enemy by setting its speed to 0.
    /// </summary>
    public bool SpeedReset()
    {
        SetSpeed(initialBaseSpeed, initialTurnSpeed);
        return true;
    }

    /// <summary>
    /// Sets enemy and agent speed to i.
    /// Used for pickups, but also firing mechanics as there is a weapon attack speed modifier.
    /// </summary>
    public void SetSpeed(float i, float j)
    {
        baseSpeed = i;
        turnSpeed = j;

        if (usingNavMesh)
        {
            agent.speed = i;
            agent.angularSpeed = j;
        }
    }

    #endregion

    #region Weapons

    private void ShootPrimary()
    {
        if (!hasPrimaryWeapon) return;
        primaryWeaponNPC.Shoot();
    }

    private void ShootSecondary()
    {
        if (!hasSecondaryWeapon) return;
        secondaryWeaponNPC.Shoot();
    }

    #endregion

    #region Player Aggro Flags

    private bool CanShootPrimary
    {
        get { return canShootPrimary; }
        set { canShootPrimary = value; }
    }

    private bool CanShootSecondary
    {
        get { return canShootSecondary; }
        set { canShootSecondary = value; }
    }

    #endregion

    #region Health

    private void HealthCheck()
    {
        if (isAlive && armourPoints <= 0)
        {
            EnemyKilled();
        }
    }

    private void EnemyKilled()
    {
        isAlive = false;
        // isAlive is cleared first, so the kill is counted and saved only once.
        statsManager.EnemiesKilled++;
        statsManager.EnemiesKilledCurrentSortie++;
        statsManager.SaveData();

        SetSpeed(0, 0);

        // Drop item
        if (GetComponent<ItemDrops>() != null) GetComponent<ItemDrops>().ItemDrop();

        // Disable object
        enemyModel.SetActive(false);
        if (gameObject.TryGetComponent(out MeshRenderer mr)) mr.enabled = false;
        if (gameObject.TryGetComponent(out BoxCollider bc)) bc.enabled = false;
        if (gameObject.TryGetComponent(out MeshCollider mc)) mc.enabled = false;
        if (gameObject.TryGetComponent(out CapsuleCollider cc)) cc.enabled = false;
        if (gameObject.TryGetComponent(out SphereCollider sc)) sc.enabled = false;

        // The object is left in place for 10 seconds before it is destroyed, so that coroutines
        // and effects on it can finish.
        StartCoroutine(DestructionDelay());
    }

    #endregion

    #region Trigger Pull Cooldown (use for damage invincibility)

    private System.Collections.IEnumerator InvincibilityTime()
    {
        tempInvincible = true;
        yield return new WaitForSeconds(invincibilityTime);
        tempInvincible = false;
    }

    private System.Collections.IEnumerator DestructionDelay()
    {
        yield return new WaitForSeconds(10);
        Destroy(this.gameObject);
    }

    #endregion

    /// <summary>
    /// Take specified damage to AP.
    /// To be used with explosions.
    /// </summary>
    public void DoDamage(float damage)
    {
        armourPoints -= damage;
    }
}
