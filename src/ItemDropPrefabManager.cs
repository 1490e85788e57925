/*
 * Holds the pickup prefabs and the parent object that spawned pickups are placed under.
 */
using UnityEngine;

public class ItemDropPrefabManager : MonoBehaviour
{
    [SerializeField] public GameObject apRepairKit;
    [SerializeField] public GameObject primaryAmmoPack;
    [SerializeField] public GameObject secondaryAmmoPack;
    [Space(10)]
    [SerializeField] public GameObject pickupParent;

}
