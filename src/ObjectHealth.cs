/*
 * Tracks health for a destructible object, which loses health from trigger hits by pooled bullets
 * and from DoDamage calls, and runs its death and respawn cycle in Update. When health reaches
 * zero or below, Update hides the model, renderer and colliders, stops nav mesh carving, updates
 * and saves stats, and drops items. In that same Update call it fires onDeath and then respawns,
 * destroys, deactivates or keeps the object. ranDeath and isRespawnTimerRunning hold the death
 * branch to once per death, and RespawnTimer clears them so the cycle can run again.
 */
using System.Collections;
using UnityEngine;

using FMODUnity;
using UnityEngine.Events;
using UnityEngine.AI;

/// <summary>
/// Object Health class.
/// Within this class contains all code for health tracking/destruction/etc.
///
/// Required for this object: Collider one Non-trigger collider
/// </summary>
public class ObjectHealth : MonoBehaviour
{
    #region Object Refs

    [Space(10)]
    [SerializeField] private GameObject objectModel;

    #endregion

    #region Events

    [SerializeField] private UnityEvent onDeath;

    #endregion

    #region Specified Values

    [Header("Values")]
    [SerializeField] private float health = 100;
    [Tooltip("Time immediately after taking damage that obj is invincible to more damage")]
    [SerializeField] private float invincibilityTime = 0.05f;
    [Tooltip("If checked, object will be destroyed shortly after death")]
    [SerializeField] private bool destroyOnDeath;
    [Tooltip("If checked, object will not be disabled after death")]
    [SerializeField] private bool persistOnDeath;
    [SerializeField] private bool respawns = true;
    [SerializeField] private float respawnTime = 10;
    [SerializeField] private NavMeshObstacle navMeshObstacle;

    #endregion

    #region Behaviour Flags

    private bool isAlive = true;
    private bool isRespawnTimerRunning = false;
    private bool tempInvincible = false;
    private bool ranDeath;

    #endregion

    #region Private Vars

    /// <summary>
    /// Captured in Start and written back by RespawnTimer, so a respawn always returns to the
    /// starting value.
    /// </summary>
    private float initialHealth;

    #endregion

    #region Getters/Setters

    public float Health
    {
        get { return health; }
    }
    public bool IsAlive
    {
        get { return isAlive; }
    }

    #endregion

    GlobalStatsManager statsManager;

    /// <summary>
    /// Generic Start
    /// </summary>
    private void Start()
    {
        initialHealth = health;
        statsManager = FindObjectOfType<GlobalStatsManager>();
        // Carving stays on while the object is alive and is switched off at death, so the nav mesh
        // is no longer cut around a dead object.
        navMeshObstacle.carving = true;
    }

    /// <summary>
    /// Generic Update
    /// </summary>
    void Update()
    {
        if (isAlive && health <= 0)
        {
            isAlive = false;
            ToggleActive(false);
            navMeshObstacle.carving = false;
            statsManager.ObjectsDestroyed++;
            statsManager.ObjectsDestroyedCurrentSortie++;
            statsManager.SaveData();

            if (GetComponent<ItemDrops>() != null) GetComponent<ItemDrops>().ItemDrop();
        }

        if (!isAlive && !isRespawnTimerRunning && !ranDeath)
        {
            onDeath?.Invoke();

            // Precedence is respawns, then destroyOnDeath, then the two persistOnDeath cases; with
            // persistOnDeath the object stays active but its renderer and colliders remain off
            // from ToggleActive.
            if (respawns)
            {
                StartCoroutine(RespawnTimer());
            }
            else if (destroyOnDeath)
            {
                Destroy(gameObject);
            }
            else if (!destroyOnDeath && !persistOnDeath)
            {
                StartCoroutine(SetInactiveInTime());
            }
            else if (persistOnDeath)
            {
                gameObject.SetActive(true);
            }

            ranDeath = true;
        }
    }

    /// <summary>
    /// Overriden for NPCs specifically.
    /// Is setup to detect colliders from bullets.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Only ProjectileType is read, not EnemyBullet or ProjectileTypeEnemy, so any pooled
        // projectile whose player type is Bullet deals damage here.
        if (other.gameObject.GetComponent<BulletController>() && !tempInvincible)
        {
            if (other.gameObject.GetComponent<BulletController>().ProjectileType.Equals(PlayerWeapon.Projectile.Bullet))
            {
                health -= other.gameObject.GetComponent<BulletController>().ProjectileDamage;
                // Further bullet hits are ignored for invincibilityTime seconds, while DoDamage is
                // not held back by this flag.
                StartCoroutine(InvincibilityTime());
            }
        }
    }

    /// <summary>
    /// Invincibility (time immediately after taking damage to avoid consecutive damages)
    /// </summary>
    private IEnumerator InvincibilityTime()
    {
        tempInvincible = true;
        yield return new WaitForSeconds(invincibilityTime);
        tempInvincible = false;
    }

    private IEnumerator RespawnTimer()
    {
        isRespawnTimerRunning = true;
        yield return new WaitForSeconds(respawnTime);
        isRespawnTimerRunning = false;
        isAlive = true;
        ToggleActive(true);
        navMeshObstacle.carving = true;
        // The reset happens after the wait, so any damage dealt through DoDamage during the
        // respawn delay is discarded.
        health = initialHealth;
        // Cleared last so the next death runs the death branch in Update again.
        ranDeath = false;
    }

    private IEnumerator SetInactiveInTime()
    {
        yield return new WaitForSeconds(3f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Covers the model, the MeshRenderer and the box, mesh and capsule colliders found on this
    /// object.
    /// </summary>
    private void ToggleActive(bool state)
    {
        if (objectModel != null)
        {
            objectModel.SetActive(state);
        }
        if (gameObject.TryGetComponent(out MeshRenderer mr)) mr.enabled = state;
        if (gameObject.TryGetComponent(out BoxCollider bc)) bc.enabled = state;
        if (gameObject.TryGetComponent(out MeshCollider mc)) mc.enabled = state;
        if (gameObject.TryGetComponent(out CapsuleCollider cc)) cc.enabled = state;
    }

    /// <summary>
    /// Generic script for when this object needs to take damage.
    /// Used a lot with explosions currently
    /// </summary>
    public void DoDamage(float damage)
    {
        health -= damage;
    }
}
