using UnityEngine;

/// <summary>
/// BulletController class.
/// Intended for use with projectile pool.
///
/// Required for this object: Collider - Is Trigger
/// </summary>
public class BulletController : MonoBehaviour
{
    #region Bullet Stats

    private float speed = 20f;
    private float secondSpeed = 50f;

    #endregion

    #region Getters/Setters

    public bool EnemyBullet { get; set; }
    /// <summary>
    /// Used in both bullet and missile calculations to establish the position that the second bezier curve will start from.
    /// </summary>
    private Vector3 controlPoint = Vector3.zero;
    /// <summary>
    /// Stores the starting position of the bullet / missile
    /// </summary>
    private Vector3 startPoint = Vector3.zero;
    /// <summary>
    /// A flag that indicates whether the missile has passed its initial altitude in its flight path
    /// </summary>
    private bool initialCurve = true;
    /// <summary>
    /// Do damage class/object
    /// </summary>
    ExplosionDoDamage edd = new ExplosionDoDamage();
    /// <summary>
    /// Holds the damage dealt by the projectile
    /// </summary>
    public float ProjectileDamage { get; set; }
    /// <summary>
    /// Array of colliders, used for splash damage detection
    /// </summary>
    private Collider[] colliders = new Collider[30];
    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }
    public float SecondSpeed
    {
        get { return secondSpeed; }
        set { secondSpeed = value; }
    }

    /// <summary>
    /// Store type of bullet that is being used
    /// </summary>
    public PlayerWeapon.Projectile ProjectileType { get; set; }
    public EnemyWeapon.EnemyProjectileType ProjectileTypeEnemy { get; set; }
    public bool SplashDamage { get; set; }
    public float SplashRange { get; set; }
    public AnimationCurve SplashFalloff { get; set; }
    /// <summary>
    /// Store target to fire at
    /// </summary>
    public Vector3 Target { get; set; }
    public Vector3 NormalizedDirection { get; set; }
    public bool Hit { get; set; }
    /// <summary>
    /// Flag the bullet controller to let it know the bullet has been fired.
    /// </summary>
    public bool JustFired { get; set; }
    /// <summary>
    /// Used to toggle debug to on/off on the bullet level
    /// </summary>
    public bool ToggleDebug { get; set; }

    #endregion

    private void Update()
    {
        if (JustFired)
        {
            // Needs to be slightly less than the time in pool manager for the bullet to disable properly
            Invoke("HideBulletTimeout", 8f);

            // The arc's apex sits halfway between muzzle and target, fixed at height 10. Example:
            // muzzle (0,1,0) and target (10,1,20) give a control point of (5,10,10).
            controlPoint = new Vector3((transform.position.x + Target.x) / 2, 10f, (transform.position.z + Target.z) / 2);
            // Captured once per shot, because a pooled bullet keeps the previous shot's positions
            // until JustFired resets them.
            startPoint = transform.position;
            initialCurve = true;

            // Disable JustFired once it's been used
            JustFired = false;
        }

        if (!EnemyBullet)
        {
            if (ProjectileType.Equals(PlayerWeapon.Projectile.Bullet))
            {
                transform.position += speed * Time.deltaTime * NormalizedDirection;
                // Bullets are pinned to height 1 so they travel on a flat plane, whatever the
                // vertical offset between the muzzle and the target.
                transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
                return;
            }
        }

        // XOR is used because the player and enemy type fields both default to Bullet. A player
        // missile leaves the enemy field at Bullet, and the reverse also holds, so exactly one
        // side matches. If a bullet ever carried Missile in both fields, it would take the
        // straight-line branch instead.
        if (ProjectileType.Equals(PlayerWeapon.Projectile.Missile) ^ ProjectileTypeEnemy.Equals(EnemyWeapon.EnemyProjectileType.Missile))
        {
            // Initial Curve
            if (transform.position != controlPoint && initialCurve)
            {
                // Leg one moves straight toward the apex at the first speed. The exact equality
                // test works because MoveTowards lands exactly on the control point on its final
                // step.
                transform.position = Vector3.MoveTowards(transform.position, controlPoint, speed * Time.deltaTime);
            }
            // First curve is over, do this instead
            else if (transform.position == controlPoint && initialCurve)
            {
                initialCurve = false;
            }
            // Second Curve
            else if (transform.position != startPoint && !initialCurve)
            {
                // Leg two dives toward the target at the second, usually faster, speed.
                transform.position = Vector3.MoveTowards(transform.position, Target, secondSpeed * Time.deltaTime);
            }

            // Missile reaches target
            if (Vector3.Distance(transform.position, Target) < 0.05f)
            {
                Detonation();
                HideBullet();
            }
        }
        else
        {
            if (EnemyBullet)
            {
                if (ProjectileTypeEnemy.Equals(EnemyWeapon.EnemyProjectileType.Bullet))
                {
                    transform.position += speed * Time.deltaTime * NormalizedDirection;
                    transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Used to toggle bullet into EnemyBullet mode :fear:
    /// </summary>
    public void SetEnemyBullet(bool b)
    {
        EnemyBullet = b;
    }

    /// <summary>
    /// splashFalloff.Evaluate(0) = instant damage
    /// splashFalloff.Evaluate(1) = 0 damage
    /// splashFalloff.Evaluate(0.5) = half damage
    ///
    /// splashRange: radius of sphere cast
    /// </summary>
    private void Detonation()
    {
        // A zero range would divide by zero in the falloff below, so it is clamped to a small
        // positive radius.
        if (SplashRange <= 0) SplashRange = 0.1f;
        // At most 30 colliders are processed per blast, because the shared buffer holds 30. Any
        // extra overlaps are ignored.
        int hitColliders = Physics.OverlapSphereNonAlloc(transform.position, SplashRange, colliders);
        if (hitColliders > 0)
        {
            for (int i = 0; i < hitColliders; i++)
            {
                float distance = Vector3.Distance(transform.position, colliders[i].transform.position);
                // The distance is normalised to 0..1 of the radius before evaluating the curve.
                // Example: damage 100, range 4, a collider centre 2 away, and a curve value of 0.5
                // at 0.5 give 50 damage. The result is truncated to an int.
                int damageCalc = (int)(ProjectileDamage * SplashFalloff.Evaluate(distance / SplashRange));
                edd.SendDamage(colliders[i], damageCalc);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Invisible walls are ignored so that bullets can pass through them, leaving the timeout
        // to reclaim any that fly out of bounds.
        if (other.CompareTag("Invisible Wall")) return;

        // Missiles only detonate on reaching their target.
        if (ProjectileType.Equals(PlayerWeapon.Projectile.Missile) ^ ProjectileTypeEnemy.Equals(EnemyWeapon.EnemyProjectileType.Missile)) return;

        if (!other.CompareTag("Pickup") && !other.CompareTag("Explosion") && !other.CompareTag("Bullet") && !other.CompareTag("Objective"))
        {
            if (!EnemyBullet)
            {
                // Player bullets pass through the player's own collider.
                if (!other.CompareTag("Player"))
                {
                    // on hit if missile
                    if (SplashDamage)
                    {
                        Detonation();
                    }
                    HideBulletCollision(other);
                }
            }
            else
            {
                // on hit if missile
                if (SplashDamage)
                {
                    Detonation();
                }
                HideBulletCollision(other);
            }
        }
    }

    /// <summary>
    /// This method is called on hit target and does some cleanup
    /// </summary>
    private void HideBullet()
    {
        // Guarded by activeSelf so that a bullet already returned to the pool is not hidden twice.
        if (gameObject.activeSelf)
        {
            CancelInvoke("HideBulletTimeout");

            if (ToggleDebug == true)
            {
                Debug.Log($"Bullet hit target");
            }

            HideBulletGeneral();
        }
    }

    /// <summary>
    /// Only to be called by <see cref="Invoke"></see> after firing bullet.
    /// Basically an auto-destruct / timer to hide the bullet if it's been outside of play-space for over x time.
    /// </summary>
    private void HideBulletTimeout()
    {
        if (ToggleDebug == true)
        {
            Debug.Log($"Bullet timed out");
        }
        HideBulletGeneral();
    }

    /// <summary>
    /// This method is called on collisions with other object that are not projectiles (e.g. environment, enemy, etc).
    /// Debug: Logs which object tag was hit, and current status of EnemyBullet
    /// </summary>
    private void HideBulletCollision(Collider other)
    {
        // If the game object is active
        if (gameObject.activeSelf)
        {
            // Bullet collided with something - cancel the timeout being called
            CancelInvoke("HideBulletTimeout");

            if (ToggleDebug == true)
            {
                Debug.Log($"Bullet hit object tagged as {other.tag}\nObject name: {other.name}\nEnemyBullet: {EnemyBullet} | ");
            }

            HideBulletGeneral();
        }
    }

    /// <summary>
    /// This method actually places the bullet back in pool and removes it from view
    /// </summary>
    private void HideBulletGeneral()
    {
        // The type fields are reset here because the weapons only set their own side's field.
        // Without this reset, a pooled bullet would keep the previous shooter's Missile type.
        gameObject.SetActive(false);
        gameObject.transform.position = Vector3.zero;
        ProjectileType = PlayerWeapon.Projectile.Bullet;
        ProjectileTypeEnemy = EnemyWeapon.EnemyProjectileType.Bullet;
        NormalizedDirection = Vector3.zero;
    }
}
