using UnityEngine;

/// <summary>
/// Per-source drop table. Values are fractions of a maximum, and rates are chances from 0 to 1.
/// </summary>
[System.Serializable]
class Drops
{
    [Header("AP Repair Kits")]
    [SerializeField] public bool apRepairKit;
    [Tooltip("Percentage of max health that drop will heal")]
    [SerializeField][Range(0, 1)] public float apRepairKitValue = 0.2f;
    [Tooltip("Percentage chance of the AP Repair Kit dropping")]
    [SerializeField][Range(0, 1)] public float apRepairKitDropRate = 0.50f;

    [Header("Ammo Packs")]
    [SerializeField] public bool primaryAmmoPack;
    [SerializeField][Range(0, 1)] public float primaryAmmoPackValue = 0.5f;
    [SerializeField][Range(0, 1)] public float primaryAmmoPackDropRate = 0.20f;

    [SerializeField] public bool secondaryAmmoPack;
    [SerializeField][Range(0, 1)] public float secondaryAmmoPackValue = 0.5f;
    [SerializeField][Range(0, 1)] public float secondaryAmmoPackDropRate = 0.20f;
}

/// <summary>
/// Rolls one drop when its owner is destroyed. Pickups are tried in a fixed priority order.
/// </summary>
public class ItemDrops : MonoBehaviour
{
    [SerializeField] Drops itemDrops;

    Item.ItemType droppedItem;       //item that was dropped
    /// <summary>
    /// Boosts are added to base drop rates, so a total of 1 or more always succeeds when enabled.
    /// </summary>
    float apBoost;                   //boost to drop chance when low on AP
    float primaryAmmoBoost;          //boost to drop chance when low on primary ammo
    float secondaryAmmoBoost;        //boost to drop chance when low on secondary ammo
    private PlayerMovementInitial player;
    private PlayerWeapon primaryWeapon;
    private PlayerWeapon secondaryWeapon;
    private ItemDropPrefabManager itemDropPrefabManager;

    //get player reference
    private void Awake()
    {
        player = FindObjectOfType<PlayerMovementInitial>();
        // Only the first PlayerWeapon found is stored, and secondaryWeapon is never assigned here.
        primaryWeapon = FindObjectOfType<PlayerWeapon>();
        itemDropPrefabManager = FindObjectOfType<ItemDropPrefabManager>();
    }

    /// <summary>
    /// get the item to spawn, accounting for low player AP for repair kit, then spawning the item at this position and rotation
    /// </summary>
    public void ItemDrop()
    {
        GameObject itemDropped = null;

        droppedItem = Item.ItemType.None;

        float dropValue = 0;

        //if player over 1/4 armour points, do not boost, otherwise boost chance
        if (player.armourPoints <= player.maxAP / 4)
        {
            apBoost = 0.25f;
        }
        else
            apBoost = 0;

        //try to drop AP Repair Kit
        if (itemDrops.apRepairKit && Random.Range(0f, 1f) <= itemDrops.apRepairKitDropRate + apBoost)
        {
            droppedItem = Item.ItemType.ApRepairKit;
            dropValue = itemDrops.apRepairKitValue;
            itemDropped = itemDropPrefabManager.apRepairKit;
        }
        //try to drop Primary Ammo Pack
        else if (itemDrops.primaryAmmoPack && Random.Range(0f, 1f) <= itemDrops.primaryAmmoPackDropRate + primaryAmmoBoost)
        {
            droppedItem = Item.ItemType.PrimaryAmmoPack;
            dropValue = itemDrops.primaryAmmoPackValue;
            itemDropped = itemDropPrefabManager.primaryAmmoPack;
        }
        //try to drop Secondary Ammo Pack
        else if (itemDrops.secondaryAmmoPack && Random.Range(0f, 1f) <= itemDrops.secondaryAmmoPackDropRate + secondaryAmmoBoost)
        {
            droppedItem = Item.ItemType.SecondaryAmmoPack;
            dropValue = itemDrops.secondaryAmmoPackValue;
            itemDropped = itemDropPrefabManager.secondaryAmmoPack;
        }

        //do not spawn if there reward was none
        if (droppedItem == Item.ItemType.None)
            return;

        //correct y position for spawn
        Vector3 pos = new Vector3(gameObject.transform.position.x, 1, gameObject.transform.position.z);
        //spawn item
        GameObject pickup;
        // Spawns under the shared pickup parent, then overwrites the prefab's item settings with
        // this table's values.
        pickup = Instantiate(itemDropped, pos, gameObject.transform.rotation, itemDropPrefabManager.pickupParent.transform);
        pickup.GetComponent<Item>().Initialize(droppedItem, dropValue);
    }
}
