/*
 * Each frame, writes the player's ammunition, armour and speed and the current objective name into
 * HUD text elements.
 */
using UnityEngine;
using TMPro;

public class UiElements : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] GameObject leftWeaponUI;
    [SerializeField] GameObject rightWeaponUI;
    [Space(5)]
    [SerializeField] GameObject apUI;
    [Space(5)]
    [SerializeField] GameObject currentObjectiveUI;
    [SerializeField] GameObject timerUI;
    [SerializeField] GameObject speedUI;

    PlayerMovementInitial player;
    ObjectiveManager objectiveManager;

    private void Awake()
    {
        player = FindObjectOfType<PlayerMovementInitial>();
        objectiveManager = FindObjectOfType<ObjectiveManager>();
    }
    void Update()
    {
        // The left display shows the secondary weapon and the right the primary, matching which
        // fire input calls which weapon.
        int currentLeftAmmo = player.secondaryWeapon.CurrentAmmunition;
        int maxLeftAmmo = player.secondaryWeapon.MaximumAmmunition;
        leftWeaponUI.GetComponent<TextMeshProUGUI>().SetText(currentLeftAmmo.ToString() + "/" + maxLeftAmmo.ToString());

        int currentRightAmmo = player.primaryWeapon.CurrentAmmunition;
        int maxRightAmmo = player.primaryWeapon.MaximumAmmunition;
        rightWeaponUI.GetComponent<TextMeshProUGUI>().SetText(currentRightAmmo.ToString() + "/" + maxRightAmmo.ToString());

        float currentAP = player.armourPoints;
        float maxAP = player.maxAP;
        // Unformatted float, so 900 shows as 900/1000.
        apUI.GetComponent<TextMeshProUGUI>().SetText(currentAP.ToString() + "/" + maxAP.ToString());

        string currentObjective = objectiveManager.GetCurrentObjective().ObjectiveName;
        currentObjectiveUI.GetComponent<TextMeshProUGUI>().SetText(currentObjective);

        // One decimal place: a speed of 50 shows as 50.0 m/s.
        string speed =  player.Speed.ToString("0.0");
        speedUI.GetComponent<TextMeshProUGUI>().SetText(speed + " m/s");
    }
}
