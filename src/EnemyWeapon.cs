using UnityEngine;

// Needed for EnemyWeaponSoundEvents.
using FMODUnity;

[System.Serializable]
/// <summary>
/// Class created to store object GameObject refs for this enemy weapon.
/// </summary>
class EnemyWeaponObjectRefs
{
    /// <summary>
    /// GameObject that provides the spawn location of any projectiles that may spawn.
    /// This must point to any GameObject on the gun barrel tip for proper projectile spawn location.
    ///
    /// To use Unity terms, this GameObject also uses the "forward" heading of the object for proper projectile spawn orientation.
    /// </summary>
    [SerializeField] public GameObject gunBarrel;

    /// <summary>
    /// GameObject marking the position that projectiles are aimed at.
    /// </summary>
    [SerializeField] public GameObject targetPosition;
}

[System.Serializable]
/// <summary>
/// Class created to store sound event references for this module to use.
/// </summary>
class EnemyWeaponSoundEvents
{
    [SerializeField] public EventReference shoot;
    [SerializeField] public EventReference triggerPullCooldown;
    [SerializeField] public EventReference outOfAmmo;
    [SerializeField] public EventReference addAmmo;
}

public class EnemyWeapon : MonoBehaviour
{

    #region Enum Additions

    public enum EnemyProjectileType
    {
        Bullet,
        Missile,
        Melee,
        Selfexplosion
    };

    #endregion

    #region SerializeField references

    // General Script Values
    [Header("Values")]
    [SerializeField] private string weaponName = "";
    [SerializeField] private EnemyProjectileType projectileType;
    [SerializeField] private PlayerWeapon.FiringType firingType;
    [SerializeField] private float projectileDamage = 10;
    [SerializeField] private float projectileSpeed = 25;
    [SerializeField] private float projectileSecondSpeed = 90;
    [SerializeField] private float cooldownTriggerPull = 0.7f;
    [SerializeField] private float cooldownShot = 0.07f;
    [SerializeField] private int bulletsPerBurst = 3;
    [SerializeField] private bool splashDamage = false;
    [SerializeField] private float splashRange = 0;
    [SerializeField] private AnimationCurve splashFalloff;
    [SerializeField] private float movementSpeedMultiplierWhenFiring = 1;

    // Object Refs
    [Header("Object References")]
    [SerializeField] private EnemyWeaponObjectRefs wpnObj;
    [SerializeField] private EnemyBehaviour enemy;

    // Sound Events
    [Header("Sound Events")]
    [SerializeField] private EnemyWeaponSoundEvents soundEvents;

    // Development Settings
    [SerializeField] private bool toggleDebug = true;

    #endregion

    // Flags
    private bool isOnTriggerPullCooldown = false;
    private bool isOnShotCooldown = false;

    /// <summary>
    /// Do any initialization stuff.
    /// </summary>
    private void Awake()
    {
        if (wpnObj.gunBarrel == null)
        {
            wpnObj.gunBarrel = gameObject;
        }

        if (enemy == null)
        {
            enemy = gameObject.GetComponentInParent<EnemyBehaviour>();
        }
    }

    /// <summary>
    /// constantly update target position
    /// </summary>
    private void Update()
    {
        // The enemy's tracked local position is copied to the aim marker each frame, and Shoot
        // reads the marker's world position as the target.
        wpnObj.targetPosition.transform.localPosition = enemy.targetPosition;
    }

    #region Shoot Methods

    /// <summary>
    /// Resolve which shot method to enter depending on the enemy's weapon's configured firing patterns.
    /// Currently does not support auto configurations.
    /// </summary>
    public void Shoot()
    {
        if (isOnTriggerPullCooldown == false && isOnShotCooldown == false && !projectileType.Equals(EnemyProjectileType.Selfexplosion) && !projectileType.Equals(EnemyProjectileType.Melee))
        {
            // The movement speed is scaled while firing, and TriggerPullCooldown restores it
            // through SpeedReset. A self-explosion never restores it.
            enemy.SetSpeed(enemy.Speed * movementSpeedMultiplierWhenFiring, enemy.TurnSpeed);

            if (toggleDebug == true)
            {
                Debug.Log(this.weaponName + " says \"BANG!\"");
            }

            GameObject bullet = PoolManager.Instance.FireBullet();
            Vector3 target = wpnObj.targetPosition.transform.position;
            bullet.SetActive(true);
            bullet.transform.position = wpnObj.gunBarrel.transform.position;
            // The bullet faces its flight, which itself uses NormalizedDirection, not the rotation.
            bullet.transform.localRotation = Quaternion.LookRotation(target - bullet.transform.position);

            BulletController bulletController = bullet.GetComponent<BulletController>();
            bulletController.EnemyBullet = true;
            bulletController.ProjectileDamage = projectileDamage;
            bulletController.Speed = projectileSpeed;
            bulletController.SecondSpeed = projectileSecondSpeed;
            bulletController.ProjectileTypeEnemy = projectileType;
            bulletController.SplashDamage = this.splashDamage;
            bulletController.SplashRange = this.splashRange;
            bulletController.SplashFalloff = this.splashFalloff;
            bulletController.Target = target;
            bulletController.ToggleDebug = toggleDebug;
            bulletController.NormalizedDirection = (target - bullet.transform.position).normalized;
            bulletController.JustFired = true;

            if (firingType == PlayerWeapon.FiringType.Burst && bulletsPerBurst > 1)
            {
                // The first round is fired immediately, and the coroutine fires the remaining
                // rounds at the shot interval. Example: a burst of 3 fires 1 now, then 2 at 0.07 s
                // apart.
                StartCoroutine(BurstShoot(bulletsPerBurst - 1));
            }
            else
            {
                StartCoroutine(TriggerPullCooldown());
            }
        }
        else if (projectileType.Equals(EnemyProjectileType.Selfexplosion) && isOnTriggerPullCooldown == false)
        {
            enemy.SetSpeed(enemy.Speed * movementSpeedMultiplierWhenFiring, enemy.TurnSpeed);
            StartCoroutine(SelfExplosion());
        }
    }

    private System.Collections.IEnumerator BurstShoot(int rounds)
    {
        // This check runs before the loop sets the shot cooldown. The trigger cooldown is applied
        // only after the whole burst.
        if (isOnTriggerPullCooldown == false && isOnShotCooldown == false && !projectileType.Equals(EnemyProjectileType.Selfexplosion))
        {
            for (int i = 0; i < rounds; i++)
            {
                isOnShotCooldown = true;
                yield return new WaitForSeconds(cooldownShot);
                isOnShotCooldown = false;

                GameObject bullet = PoolManager.Instance.FireBullet();
                Vector3 target = wpnObj.targetPosition.transform.position;
                bullet.SetActive(true);
                bullet.transform.position = wpnObj.gunBarrel.transform.position;
                bullet.transform.localRotation = Quaternion.LookRotation(target - bullet.transform.position);

                BulletController bulletController = bullet.GetComponent<BulletController>();
                bulletController.EnemyBullet = true;
                bulletController.ProjectileDamage = projectileDamage;
                bulletController.Speed = projectileSpeed;
                bulletController.SecondSpeed = projectileSecondSpeed;
                bulletController.ProjectileTypeEnemy = projectileType;
                bulletController.SplashDamage = this.splashDamage;
                bulletController.SplashRange = this.splashRange;
                bulletController.SplashFalloff = this.splashFalloff;
                bulletController.Target = target;
                bulletController.ToggleDebug = toggleDebug;
                bulletController.NormalizedDirection = (target - bullet.transform.position).normalized;
                bulletController.JustFired = true;
            }
        }

        StartCoroutine(TriggerPullCooldown());
    }

    private System.Collections.IEnumerator SelfExplosion()
    {
        // Setting the trigger cooldown blocks new shots while the fuse runs. The enemy then drains
        // its own armour to zero, which triggers the normal kill path on a later frame.
        isOnTriggerPullCooldown = true;
        yield return new WaitForSeconds(cooldownTriggerPull);
        enemy.DoDamage(enemy.armourPoints);
    }

    /// <summary>
    /// Trigger/semi firing cooldown, to be used for all firing methods, set in inspector.
    /// This method is used in all firing types, unless overridden by developer.
    /// </summary>
    private System.Collections.IEnumerator TriggerPullCooldown()
    {
        enemy.SpeedReset();
        isOnTriggerPullCooldown = true;
        yield return new WaitForSeconds(cooldownTriggerPull);
        isOnTriggerPullCooldown = false;
    }

    #endregion
}
