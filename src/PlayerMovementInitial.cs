/*
 * Runs the player: PlayerInput messages such as OnMove, OnBoost and OnFireRight only record input
 * into fields, and Update consumes them each frame in a fixed order of move, boost, aim and fire.
 * Enemy bullets entering the trigger lower armourPoints and push the new fraction to ApBar. Once
 * armour reaches zero, Update starts the death coroutine a single time, which updates stats and
 * shows the death screen after a delay. Boost, fire, activate and aiming are ignored while the
 * menu functions report a pause.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using FMODUnity;

public class PlayerMovementInitial : MonoBehaviour
{
    [Header("Objects")]
    [SerializeField] private GameObject playerModel;
    [SerializeField] private GameObject aimingObj;
    [SerializeField] private GameObject aimingReticleUI;

    private PlayerInput playerInput;

    [Header("Player Values")]
    /* AP stands for Armour Point. They are like hit points that the player has.
     * When the player is hit, they lose a certain amount, and repairs restore them up to the maximum.
    */
    [SerializeField] public float armourPoints = 1000;
    [SerializeField] public float maxAP = 1000;
    [SerializeField] public float baseSpeed = 10f;
    [SerializeField] public float boostSpeedMultiplier = 5f;
    [SerializeField] public float boostInvincibleTime = 0.3f;
    [SerializeField] public float boostCooldown = 3f;
    [SerializeField] private float timeTillDeathScreen = 3f;

    /// <summary>
    /// Cleared for boostCooldown seconds after a boost starts.
    /// </summary>
    private bool canBoost = true;
    private float speedMultiplier = 1f;
    /// <summary>
    /// Per-hand latches for non-automatic weapons: cleared after a shot attempt and set again when
    /// that trigger is released, giving one Shoot call per press.
    /// </summary>
    private bool canShootRight = true;
    private bool canShootLeft = true;

    public Vector2 moveVal;

    private bool isDead;
    private bool isInvincible;
    private bool boostBool;
    private float currentSpeed;

    [HideInInspector] public bool shootRightBool, shootLeftBool;
    [HideInInspector] public bool activate;


    [SerializeField] public PlayerWeapon primaryWeapon, secondaryWeapon;

    [SerializeField] private PlayerSoundEvents soundEvents;

    [SerializeField] private LayerMask groundMask;

    [SerializeField] private GameObject deathScreen;

    [SerializeField] private ApBar apBar;
    [SerializeField] private BoostBar boostBar;
    [SerializeField] private TextMeshProUGUI damageText;

    [Space(5)]
    private Camera mainCamera;

    [SerializeField] private MenuButtonFunctions mbf;
    [SerializeField] private GlobalStatsManager statsManager;

    void Start()
    {
        mainCamera = Camera.main;

        playerInput = GetComponent<PlayerInput>();
        playerInput.SwitchCurrentActionMap("Player");

        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = false;
    }

    void Update()
    {
        // isDead is set before the coroutine's first yield, so later frames take the second branch
        // and the death sequence runs only once.
        if (GetAlive() == false && isDead == false)
        {
            StartCoroutine(Dead());
            return;
        }
        else if (GetAlive() == false && isDead == true) { return; }

        // Translate moves in local space, so input is relative to this object's facing; input x is
        // sideways and input y is forward.
        transform.Translate(baseSpeed * speedMultiplier * Time.deltaTime * new Vector3(moveVal.x, 0, moveVal.y));
        // Reported speed: baseSpeed 10 during a 5x boost with a full stick gives 50.
        currentSpeed = Vector3.Magnitude(baseSpeed * speedMultiplier * (moveVal));
        Boost();
        Aim();
        ShootRight();
        ShootLeft();
    }

    public void DoDamage(float damage)
    {
        // After death, armour is pinned at 0 instead of being reduced further.
        if (isDead == true)
        {
            armourPoints = 0;
            return;
        }

        armourPoints -= damage;
        // Shown as, for example, -100 for one second by DamageNumber.
        damageText.text = ("-" + damage.ToString());
        StartCoroutine(DamageNumber());
        // Uses the animated bar overload; with maxAP 1000, a 100 hit from full moves the bar from
        // 1.0 to 0.9.
        UpdateAPBar(damage);
    }
    public void RepairDamage(float damage)
    {
        if (isDead == true)
        {
            armourPoints = 0;
            return;
        }

        // Clamped to maxAP: 950 plus 100 with maxAP 1000 gives 1000, not 1050.
        if (armourPoints + damage >= maxAP)
        {
            armourPoints = maxAP;
        }
        else
        {
            armourPoints += damage;
        }
        UpdateAPBar();
    }
    public bool GetAlive()
    {
        // Exactly zero counts as dead.
        return armourPoints > 0.0f;
    }
    private void UpdateAPBar()
    {
        apBar.SetAP(armourPoints / maxAP);
    }

    private void UpdateAPBar(float damage)
    {
        apBar.SetAP(armourPoints / maxAP, damage / maxAP);
    }
    IEnumerator Dead()
    {
        isDead = true;
        // Counters go to the stats manager, which is asked to save immediately.
        statsManager.PlayerDeaths++;
        statsManager.PlayerDeathsCurrentSortie++;
        statsManager.SaveData();
        UpdateAPBar();

        yield return new WaitForSeconds(timeTillDeathScreen);
        deathScreen.SetActive(true);

        // The cursor is freed so the death screen can be clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    private void Boost()
    {
        if (boostBool == true && canBoost == true)
        {
            // Cleared first so the following frames, with boost still held, don't start a second
            // boost; holding the button boosts again as soon as the cooldown ends.
            canBoost = false;
            RuntimeManager.PlayOneShotAttached(soundEvents.boost, gameObject);
            StartCoroutine(BoostMove());
            StartCoroutine(BoostIFrames());
            // With the defaults the player moves at 5x speed and is invincible for 0.3 s, and the
            // next boost is allowed 3 s after this one started.
            boostBar.SetBoost(boostCooldown);
            StartCoroutine(BoostCooldown());
        }
    }

    IEnumerator BoostMove()
    {
        speedMultiplier = boostSpeedMultiplier;
        yield return new WaitForSeconds(boostInvincibleTime);
        speedMultiplier = 1;
    }
    IEnumerator BoostIFrames()
    {
        isInvincible = true;
        // Realtime wait, so the invincibility length ignores Time.timeScale, unlike the speed
        // boost's scaled wait.
        yield return new WaitForSecondsRealtime(boostInvincibleTime);
        isInvincible = false;
    }
    IEnumerator BoostCooldown()
    {
        yield return new WaitForSeconds(boostCooldown);
        canBoost = true;
    }

    IEnumerator DamageNumber()
    {
        damageText.enabled = true;
        yield return new WaitForSeconds(1);
        damageText.enabled = false;
    }

    private void Aim()
    {
        if (mbf.IsPaused == false)
        {
            // Only ground layers are hit; on a miss the aim point keeps its last position, and on
            // a hit it sits one unit above the ground.
            if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, groundMask))
            {
                aimingObj.transform.position = hit.point + new Vector3(0, 1, 0);

                aimingReticleUI.transform.position = Input.mousePosition;
            }

            Vector3 direction = aimingObj.transform.position - playerModel.transform.position;

            // Flattened so the model only turns about the vertical axis.
            direction.y = 0;

            playerModel.transform.forward = direction;
        }
    }
    private void ShootRight()
    {
        if (shootRightBool == true && canShootRight == true)
        {
            primaryWeapon.Shoot();

            // Semiautomatic and burst weapons latch after one call, whether or not Shoot actually
            // fired, so a press that lands in a cooldown fires nothing until the trigger is
            // released and pressed again; automatic weapons are called on every held frame.
            if (primaryWeapon.FireType != PlayerWeapon.FiringType.Automatic) { canShootRight = false; }
        }
        else if (shootRightBool == false)
        {
            if (primaryWeapon.FireType != PlayerWeapon.FiringType.Automatic) { canShootRight = true; }
        }
    }
    private void ShootLeft()
    {
        if (shootLeftBool == true && canShootLeft == true)
        {
            secondaryWeapon.Shoot();

            if (secondaryWeapon.FireType != PlayerWeapon.FiringType.Automatic) { canShootLeft = false; }
        }
        else if (shootLeftBool == false)
        {
            if (secondaryWeapon.FireType != PlayerWeapon.FiringType.Automatic) { canShootLeft = true; }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only enemy bullets deal damage, and none while boost invincibility is active.
        if (other.gameObject.GetComponent<BulletController>() && isInvincible == false && other.gameObject.GetComponent<BulletController>().EnemyBullet == true)
        {
            DoDamage(other.gameObject.GetComponent<BulletController>().ProjectileDamage);
        }
    }

    IEnumerator InvincibleOnHit()
    {
        isInvincible = true;
        yield return new WaitForSeconds(0.01f);
        isInvincible = false;
    }

    private void OnMove(InputValue value)
    {
        // Not gated by pause, so movement input keeps updating while paused.
        moveVal = value.Get<Vector2>();
    }

    private void OnBoost(InputValue value)
    {
        // While paused, presses and releases are not recorded, so the flag keeps the value it had
        // when the pause began; the fire and activate handlers below follow the same rule.
        if (mbf.IsPaused == false)
        {
            if (value.isPressed == true)
            {
                boostBool = true;
            }
            else if (value.isPressed == false)
            {
                boostBool = false;
            }
        }
    }

    /// <summary>
    /// Last frame's movement speed, read by the HUD.
    /// </summary>
    public float Speed { get { return currentSpeed; } }

    private void OnFireRight(InputValue value)
    {
        if (mbf.IsPaused == false)
        {
            if (value.isPressed == true)
            {
                shootRightBool = true;
            }
            else if (value.isPressed == false)
            {
                shootRightBool = false;
            }
        }
    }
    private void OnFireLeft(InputValue value)
    {
        if (mbf.IsPaused == false)
        {
            if (value.isPressed == true)
            {
                shootLeftBool = true;
            }
            else if (value.isPressed == false)
            {
                shootLeftBool = false;
            }
        }
    }

    private void OnActivate(InputValue value)
    {
        if (mbf.IsPaused == false)
        {
            if (value.isPressed == true)
            {
                activate = true;
            }
            else
            {
                activate = false;
            }
        }
    }

    private void OnPause(InputValue value)
    {
        // Acts on press only, toggling between pause and resume; it skips the pause check so it
        // can also unpause.
        if (value.isPressed)
        {
            if (mbf.IsPaused == false)
            {
                mbf.OnPause();
            }
            else
            {
                mbf.Resume();
            }
        }
    }
}
