using UnityEngine;

/// <summary>
/// Pickup that repairs armour or refills a weapon by a fraction of its maximum. It is consumed only
/// if something was applied.
/// </summary>
public class Item : MonoBehaviour
{
    [SerializeField] ItemType type;      //type of item it is
    /// <summary>
    /// Fraction of the maximum: 0.2 on a 100 AP ship repairs 20 AP.
    /// </summary>
    [SerializeField][Range(0, 1)] float value;  //value of item when applied, a percentage
    private PlayerMovementInitial player;
    private bool pickedUp;

    public enum ItemType
    {
        None,
        ApRepairKit,
        PrimaryAmmoPack,
        SecondaryAmmoPack
    }

    private void Start()
    {
        player = FindObjectOfType<PlayerMovementInitial>();
    }

    /// <summary>
    /// Called right after Instantiate by ItemDrops, overriding the prefab's serialized type and
    /// value.
    /// </summary>
    public void Initialize(ItemType type, float value)
    {
        this.type = type;
        this.value = value;
    }

    private void Update()
    {
        //if picked up, despawn
        if (pickedUp)
        {
            // Destroyed on the next Update rather than inside the trigger callback.
            Destroy(gameObject);
        }
    }

    //check for player collision and collision type
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            //if AP Repair Kit, repair player ship
            if (type == ItemType.ApRepairKit)
            {
                // At full armour the kit is left on the ground for later.
                if (player.armourPoints < player.maxAP)
                {
                    player.RepairDamage(player.maxAP * value);

                    pickedUp = true;
                }
            }
            //if primary ammo pack, give ammo to player, giving enough to fill gun if close enough
            else if (type == ItemType.PrimaryAmmoPack)
            {
                if (player.primaryWeapon.CurrentAmmunition < player.primaryWeapon.MaximumAmmunition)
                {
                    // Tops up to the maximum when the missing ammo is less than the pack amount.
                    // For example, max 100, current 80, value 0.5: 20 < 50, so ammo is set to 100.
                    if (player.primaryWeapon.MaximumAmmunition - player.primaryWeapon.CurrentAmmunition < player.primaryWeapon.MaximumAmmunition * value)
                    {
                        player.primaryWeapon.CurrentAmmunition = player.primaryWeapon.MaximumAmmunition;
                    }
                    else
                    {
                        // Otherwise adds the rounded pack amount: max 100, current 30, value 0.5
                        // gives 80.
                        player.primaryWeapon.CurrentAmmunition += Mathf.RoundToInt(player.primaryWeapon.MaximumAmmunition * value);
                    }

                    pickedUp = true;
                }
            }
            //if secondary ammo pack, give ammo to player, giving enough to fill gun if close enough
            else if (type == ItemType.SecondaryAmmoPack)
            {
                if (player.secondaryWeapon.CurrentAmmunition < player.secondaryWeapon.MaximumAmmunition)
                {
                    // Same top-up rule as the primary pack, applied to the secondary weapon.
                    if (player.secondaryWeapon.MaximumAmmunition - player.secondaryWeapon.CurrentAmmunition < player.secondaryWeapon.MaximumAmmunition * value)
                    {
                        player.secondaryWeapon.CurrentAmmunition = player.secondaryWeapon.MaximumAmmunition;
                    }
                    else
                    {
                        player.secondaryWeapon.CurrentAmmunition += Mathf.RoundToInt(player.secondaryWeapon.MaximumAmmunition * value);
                    }

                    pickedUp = true;
                }
            }
        }
    }
}
