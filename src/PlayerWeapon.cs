/*
 * Fires pooled bullets toward a target object. Shoot fires one round when ammunition remains and
 * neither cooldown flag is set, copies the weapon's projectile settings into the bullet's
 * BulletController, and then either hands the rest of a burst to BurstShoot or starts the
 * trigger-pull cooldown directly. BurstShoot holds the shot-cooldown flag between rounds and
 * starts the trigger-pull cooldown after its last round, so Shoot stays blocked from the first
 * round of a burst until that cooldown ends.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene references: gunBarrel is where rounds spawn and target is the point every round is aimed
/// at.
/// </summary>
[Serializable]
public class PlayerWeaponObjectRefs
{
    [SerializeField] public GameObject gunBarrel;
    [SerializeField] public GameObject target;
}
[Serializable]
public class PlayerWeaponSoundEvents
{
    [SerializeField] public EventReference shoot;
    [SerializeField] public EventReference triggerPullCooldown;
    [SerializeField] public EventReference outOfAmmo;
    [SerializeField] public EventReference addAmmo;
}

public class PlayerWeapon : MonoBehaviour
{
    public enum WeaponType { Primary, Secondary };
    public enum Projectile { Bullet, Missile };
    public enum FiringType { Semiautomatic, Burst, Automatic };

    [Header("Values")]
    [SerializeField] string weaponName = "Burst Gun";
    [SerializeField] public WeaponType type;
    [SerializeField] Projectile projectileType;
    [SerializeField] float projectileDamage = 100f;
    [SerializeField] float projectileSpeed = 50f;
    [Tooltip("Speed of projectile after hitting control point in arc (for missile weapons)")]
    [SerializeField] float projectileSecondSpeed = 100f;
    [SerializeField] FiringType firingType = FiringType.Burst;
    [SerializeField] int currentAmmunition = 60;
    [SerializeField] int maximumAmmunition = 60;
    /// <summary>
    /// Wait after a single round or after a whole burst before Shoot accepts another pull; for
    /// Automatic and Semiautomatic it sets the fire rate, so 0.5 gives two rounds a second.
    /// </summary>
    [SerializeField] float cooldownTriggerPull = 0.5f;
    /// <summary>
    /// Gap between rounds inside a burst.
    /// </summary>
    [SerializeField] float cooldownShot = 0.05f;
    /// <summary>
    /// Includes the first round; 1 or less makes a burst weapon fire single rounds.
    /// </summary>
    [SerializeField] int bulletsPerBurst = 3;
    [SerializeField] bool splashDamage;
    [SerializeField] float splashRange;
    [SerializeField] AnimationCurve splashFalloff;

    /// <summary>
    /// Enables the BANG log and debug lines, and is passed on to each bullet.
    /// </summary>
    [SerializeField] bool toggleDebug = true;

    [Header("Object References")]
    [SerializeField] PlayerWeaponObjectRefs wpnObj;

    [Header("Sound Events")]
    [SerializeField] PlayerWeaponSoundEvents soundEvents;

    /// <summary>
    /// Cooldown gates checked by Shoot; each is set and cleared only by its own coroutine.
    /// </summary>
    private bool isOnTriggerPullCooldown;
    private bool isOnShotCooldown;

    private void Reset() { }
    // Auto assign the gun barrel object if there isn't one already
    private void Awake()
    {
        // Without an assigned barrel, rounds spawn at the weapon's own position.
        if (wpnObj.gunBarrel == null) wpnObj.gunBarrel = gameObject;
    }

    public void Shoot()
    {
        #region Fire one round
        Vector3 target;
        if (currentAmmunition > 0 && !isOnTriggerPullCooldown && !isOnShotCooldown)
        {
            if (toggleDebug) Debug.Log($"{weaponName} says \"BANG!\"");

            // The pooled object is still inactive here; activating it below is what takes it out
            // of the pool.
            GameObject firedBullet = PoolManager.Instance.FireBullet();

            // Aim at the position of the target object
            target = wpnObj.target.transform.position;

            firedBullet.SetActive(true);
            firedBullet.transform.position = wpnObj.gunBarrel.transform.position;
            // The bullet faces its travel, NormalizedDirection, from the muzzle to the target.
            firedBullet.transform.localRotation = Quaternion.LookRotation(target - firedBullet.transform.position);

            BulletController bulletController = firedBullet.GetComponent<BulletController>();

            // Set bullet script
            bulletController.EnemyBullet = false;
            bulletController.ProjectileDamage = projectileDamage;
            bulletController.Speed = projectileSpeed;
            bulletController.SecondSpeed = projectileSecondSpeed;
            bulletController.ProjectileType = projectileType;
            bulletController.SplashDamage = splashDamage;
            bulletController.SplashRange = splashRange;
            bulletController.SplashFalloff = splashFalloff;
            bulletController.Target = target;
            bulletController.ToggleDebug = toggleDebug;
            // Computed after the position is set, so it runs from the muzzle and not from the
            // bullet's previous pooled position.
            bulletController.NormalizedDirection = (target - firedBullet.transform.position).normalized;
            bulletController.JustFired = true;

            // Update debug line
            if (Physics.Raycast(wpnObj.gunBarrel.transform.position, target - wpnObj.gunBarrel.transform.position, out RaycastHit hit, 100))
            {
                // Green to the first collider within 100 units, or red straight to the target when
                // nothing is hit; both lines last 4 seconds.
                if (toggleDebug) Debug.DrawLine(wpnObj.gunBarrel.transform.position, hit.point, Color.green, 4);
            }
            else
            {
                if (toggleDebug) Debug.DrawLine(wpnObj.gunBarrel.transform.position, target, Color.red, 4);
            }
            // Burst rounds below stop when the ammunition runs out.
            --currentAmmunition;
            // Repeat if burst
            if (firingType == FiringType.Burst && bulletsPerBurst > 1) StartCoroutine(BurstShoot(bulletsPerBurst - 1));
            else StartCoroutine(TriggerPullCooldown());
        }
        #endregion
    }

    /// <summary>
    /// Fires the remaining rounds of a burst, re-reading the target each round so the burst follows
    /// it. With 3 rounds per burst, cooldownShot 0.05 and cooldownTriggerPull 0.5, rounds leave at
    /// about 0, 0.05 and 0.10 s, the next pull is accepted at about 0.60 s, and 60 rounds become
    /// 57.
    /// </summary>
    IEnumerator BurstShoot(int rounds)
    {
        Vector3 target;
        #region Fire rest of rounds in burst
        for (int i = 0; i < rounds && currentAmmunition > 0; i++)
        {
            // Blocks Shoot between rounds, so a new pull can't start a second burst.
            isOnShotCooldown = true;
            yield return new WaitForSeconds(cooldownShot);
            // Cleared just before the round fires; the next iteration sets it again before
            // yielding.
            isOnShotCooldown = false;

            if (toggleDebug) Debug.Log($"{weaponName} says \"BANG!\"");

            GameObject firedBullet = PoolManager.Instance.FireBullet();

            // Aim at the position of the target object
            target = wpnObj.target.transform.position;

            firedBullet.SetActive(true);
            firedBullet.transform.position = wpnObj.gunBarrel.transform.position;
            firedBullet.transform.localRotation = Quaternion.LookRotation(target - firedBullet.transform.position);

            BulletController bulletController = firedBullet.GetComponent<BulletController>();

            // Set bullet script
            bulletController.EnemyBullet = false;
            bulletController.ProjectileDamage = projectileDamage;
            bulletController.Speed = projectileSpeed;
            bulletController.SecondSpeed = projectileSecondSpeed;
            bulletController.ProjectileType = projectileType;
            bulletController.SplashDamage = splashDamage;
            bulletController.SplashRange = splashRange;
            bulletController.SplashFalloff = splashFalloff;
            bulletController.Target = target;
            bulletController.ToggleDebug = toggleDebug;
            bulletController.NormalizedDirection = (target - firedBullet.transform.position).normalized;
            bulletController.JustFired = true;

            // Update debug line
            if (Physics.Raycast(wpnObj.gunBarrel.transform.position, target - wpnObj.gunBarrel.transform.position, out RaycastHit hit, 100))
            {
                if (toggleDebug) Debug.DrawLine(wpnObj.gunBarrel.transform.position, hit.point, Color.green, 4);
            }
            else
            {
                if (toggleDebug) Debug.DrawLine(wpnObj.gunBarrel.transform.position, target, Color.red, 4);
            }
            --currentAmmunition;
        }
        // Started in the same frame as the last round, so there is no frame between the burst and
        // the cooldown in which Shoot can fire.
        StartCoroutine(TriggerPullCooldown());
        #endregion


    }

    IEnumerator TriggerPullCooldown()
    {
        isOnTriggerPullCooldown = true;
        yield return new WaitForSeconds(cooldownTriggerPull);
        isOnTriggerPullCooldown = false;
    }

    public WeaponType Type { get { return type; } }
    public string WeaponName { get { return weaponName; } }
    public Projectile ProjectileType { get { return projectileType; } }
    public float ProjectileDamage { get { return projectileDamage; } }
    /// <summary>
    /// The setter lets other code change ammunition with no clamp to MaximumAmmunition.
    /// </summary>
    public int CurrentAmmunition { get { return currentAmmunition; } set { currentAmmunition = value; } }
    public int MaximumAmmunition { get { return maximumAmmunition; } }
    public FiringType FireType { get { return firingType; } }
}
