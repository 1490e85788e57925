// The game's two scenes, built in code as the engine's scene files would build them, and registered
// with the stand-in: build index 0 "000 MainMenu", 1 "001 Sortie". Art is blank: a sprite is a name.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Each builder runs only inside Engine.Load while the building flag is set, so no Awake is sent
/// until the whole scene exists. Every field set here, including links made after both ends exist,
/// is therefore in place when the scripts wake.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before Engine.Start, which reads the scenes dictionary by build index. Registering
    /// an index again replaces its earlier builder.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, "000 MainMenu", MainMenu);
        Engine.RegisterScene(1, "001 Sortie", Sortie);
    }

    private static void MainMenu()
    {
        GameObject camera = Make("Main Camera", 0, 0, 0);
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        // The "scene" value is a name. Engine.IndexOf matches names exactly against those
        // registered above and throws ArgumentException when none matches.
        Add<MenuButtonFunctions>(Make("Menu", 0, 0, 0), "scene", "001 Sortie");
    }

    /// <summary>
    /// The sortie, built in update order: the objective manager comes before the objectives, so
    /// that it reads an objective's success before that objective's own Update runs again.
    /// </summary>
    private static void Sortie()
    {
        GameObject ground = Make("Ground", 0, 0, 0);
        ground.layer = 8;
        // A 1-unit-thick box centred at y = -0.5 puts its top face at y = 0. Layer 8 is the layer
        // the player's groundMask selects.
        Add<BoxCollider>(ground, "center", new Vector3(0, -0.5f, 0), "size", new Vector3(200, 1, 200));

        // The starting position equals the player's (0, 1, 0) plus the targetOffset (0, 20, -11.5)
        // given below.
        GameObject camera = Make("Main Camera", 0, 21, -11.5f);
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        Add<Camera>(camera);
        CameraController cameraController = Add<CameraController>(camera, "targetOffset", new Vector3(0, 20, -11.5f), "movementSpeed", 5f);

        GameObject manager = Make("GameManager", 0, 0, 0);
        GlobalStatsManager stats = Add<GlobalStatsManager>(manager);
        // SaveStats and GlobalStatsManager point at each other. The back link can only be set once
        // both components exist.
        Inspector.Set(stats, "saveStats", Add<SaveStats>(manager, "statsManager", stats));
        ObjectiveManager objectiveManager = Add<ObjectiveManager>(manager, "statsManager", stats);
        MenuButtonFunctions mbf = Add<MenuButtonFunctions>(manager);
        // This link is set separately because MenuButtonFunctions is added after ObjectiveManager,
        // and component order here is update order.
        Inspector.Set(objectiveManager, "mbf", mbf);
        ItemDropPrefabManager drops = Add<ItemDropPrefabManager>(manager);
        PoolManager pool = Add<PoolManager>(manager, "numberOfBullets", 50);
        Add<ReportMousePosition>(manager);
        GameObject bullets = Make("Bullets", 0, 0, 0);
        drops.pickupParent = Make("Pickups", 0, 0, 0);

        // CreatePrefab keeps the bullet out of the scene, so its BulletController gets no messages
        // and no collisions. Only copies made through Engine.Copy join the scene, named with
        // "(Clone)" and parented under the given transform.
        GameObject bullet = Engine.CreatePrefab("Bullet");
        bullet.tag = "Bullet";
        Add<SphereCollider>(bullet, "isTrigger", true, "radius", 0.2f);
        Add<BulletController>(bullet);
        Inspector.Set(pool, "bulletPrefab", bullet, "bulletParent", bullets.transform);
        drops.apRepairKit = Pickup("AP Repair Kit", Item.ItemType.ApRepairKit, 0.2f);
        drops.primaryAmmoPack = Pickup("Primary Ammo Pack", Item.ItemType.PrimaryAmmoPack, 0.5f);
        drops.secondaryAmmoPack = Pickup("Secondary Ammo Pack", Item.ItemType.SecondaryAmmoPack, 0.5f);
        GameObject waypoint = Engine.CreatePrefab("Waypoint");
        // A RectTransform takes the place of the prefab's Transform in Engine.Attach. For each
        // copy, Engine.Clone creates a fresh RectTransform instead of reusing the copy's plain
        // Transform.
        waypoint.AddComponent<RectTransform>();
        waypoint.AddComponent<Image>();

        GameObject player = Make("Player", 0, 1, 0);
        player.tag = "Player";
        Add<BoxCollider>(player);
        Add<PlayerInput>(player);
        // (LayerMask)(1 << 8) is 256, which selects layer 8 alone, the Ground layer.
        PlayerMovementInitial movement = Add<PlayerMovementInitial>(player, "groundMask", (LayerMask)(1 << 8), "mbf", mbf, "statsManager", stats);
        GameObject model = Make("Player Model", 0, 0, 0, player);
        GameObject burstGun = Make("Burst Gun", 0.6f, 0, 0.8f, model);
        // The dotted path works because Attach's FillNulls already created the nested wpnObj
        // instance. Without that, Inspector.Set would read a null owner and fail.
        PlayerWeapon primary = Add<PlayerWeapon>(burstGun, "wpnObj.gunBarrel", Make("Barrel", 0, 0, 0.5f, burstGun));
        GameObject missilePod = Make("Missile Pod", -0.6f, 0, 0.8f, model);
        // Enum fields here take enum values. Enemy passes strings instead, which Inspector.Set
        // turns into enums with Enum.Parse.
        PlayerWeapon secondary = Add<PlayerWeapon>(missilePod, "weaponName", "Missile Pod", "type", PlayerWeapon.WeaponType.Secondary,
            "projectileType", PlayerWeapon.Projectile.Missile, "firingType", PlayerWeapon.FiringType.Semiautomatic,
            "currentAmmunition", 8, "maximumAmmunition", 8, "projectileDamage", 150f, "projectileSpeed", 20f, "projectileSecondSpeed", 40f,
            "cooldownTriggerPull", 1f, "splashDamage", true, "splashRange", 4f, "splashFalloff", Falloff(),
            "wpnObj.gunBarrel", Make("Barrel", 0, 0, 0.5f, missilePod));
        // The camera was made before the player, so its target is set only now.
        Inspector.Set(cameraController, "target", player.transform);

        GameObject aimPoint = Make("Aim Point", 0, 1, 5);
        Inspector.Set(primary, "wpnObj.target", aimPoint);
        // Both weapons share one aim point, so they aim at the same spot.
        Inspector.Set(secondary, "wpnObj.target", aimPoint);

        GameObject hud = Make("HUD", 0, 0, 0);
        UiElements uiElements = Add<UiElements>(hud);
        OverlayUI overlay = Add<OverlayUI>(hud);
        Inspector.Set(uiElements, "leftWeaponUI", Text(hud, "Left Weapon", ""), "rightWeaponUI", Text(hud, "Right Weapon", ""),
            "apUI", Text(hud, "AP", ""), "currentObjectiveUI", Text(hud, "Objective", ""), "timerUI", Text(hud, "Timer", ""),
            "speedUI", Text(hud, "Speed", ""));
        TextMeshProUGUI damageText = Text(hud, "Damage Text", "").GetComponent<TextMeshProUGUI>();
        // A disabled text component is left out by Program.Screen, which still lists the object
        // and its position.
        damageText.enabled = false;
        GameObject apBar = Make("AP Bar", 0, 0, 0, hud);
        Add<ApBar>(apBar, "apValueSlider", Bar(Make("AP Value", 0, 0, 0, apBar)), "apDamageSlider", Bar(Make("AP Damage", 0, 0, 0, apBar)));
        GameObject boostBar = Make("Boost Bar", 0, 0, 0, hud);
        BoostBar boost = Add<BoostBar>(boostBar);
        // The slider sits on the BoostBar's own object. Bar starts it at 1.
        boost.slider = Bar(boostBar);
        GameObject reticle = Make("Aim Reticle", 0, 0, 0, hud);
        reticle.AddComponent<RectTransform>();
        // These sprite names are what Program.Screen prints for an Image.
        Add<WaypointArrow>(Make("Waypoints", 0, 0, 0, hud), "waypointGameObject", waypoint, "onscreenSprite", new Sprite { name = "onscreen" },
            "offscreenSprite", new Sprite { name = "offscreen" }, "objectiveManager", objectiveManager);
        GameObject prompt = Text(hud, "Prompt", "Press E");
        // Inactive objects are skipped, with their children, by Program.Screen and by AwakeTree,
        // until SetActive turns them on.
        prompt.SetActive(false);
        GameObject pauseMenu = Make("Pause Menu", 0, 0, 0, hud);
        pauseMenu.SetActive(false);
        GameObject deathScreen = Make("Death Screen", 0, 0, 0, hud);
        deathScreen.SetActive(false);
        Inspector.Set(mbf, "pauseMenu", pauseMenu);
        // Set last because these fields reference HUD objects created after the player.
        Inspector.Set(movement, "playerModel", model, "aimingObj", aimPoint, "aimingReticleUI", reticle, "primaryWeapon", primary,
            "secondaryWeapon", secondary, "deathScreen", deathScreen, "apBar", apBar.GetComponent<ApBar>(), "boostBar", boost, "damageText", damageText);

        GameObject mt1 = Enemy("MT-1", -10, 25, false, "Bullet", "Semiautomatic", "projectileDamage", 10f, "projectileSpeed", 25f, "cooldownTriggerPull", 0.7f);
        Add<ItemDrops>(mt1, "itemDrops.apRepairKit", true, "itemDrops.apRepairKitDropRate", 1f);
        GameObject mt2 = Enemy("MT-2", 10, 30, true, "Missile", "Burst", "bulletsPerBurst", 2, "projectileDamage", 40f, "projectileSpeed", 15f,
            "projectileSecondSpeed", 30f, "cooldownTriggerPull", 3f, "splashDamage", true, "splashRange", 3f, "splashFalloff", Falloff());
        Add<ItemDrops>(mt2, "itemDrops.secondaryAmmoPack", true, "itemDrops.secondaryAmmoPackDropRate", 1f);
        GameObject bomb = Enemy("Bomb", 0, -30, false, "Selfexplosion", "Semiautomatic", "cooldownTriggerPull", 1f);
        // Set after Enemy, so these values replace its defaults. Ranges change from 25 and 20 to
        // 10 and 3, base speed from 3 to 6, and turn speed from 90 to 180.
        Inspector.Set(bomb.GetComponent<EnemyBehaviour>(), "armourPoints", 100f, "maxAP", 100f, "awarenessRange", 10f, "targetingRange", 3f,
            "baseSpeed", 6f, "turnSpeed", 180f);
        // (LayerMask)1 selects layer 0 only, which leaves out the Ground on layer 8.
        Add<DetonateOnDeath>(bomb, "detonationDamage", 300f, "detonationRange", 5f, "detonationDamageFalloff", Falloff(), "layerMask", (LayerMask)1);

        GameObject generator = Make("Generator", 8, 1, 14);
        Add<BoxCollider>(generator, "size", new Vector3(2, 2, 2));
        Add<MeshRenderer>(generator);
        ObjectHealth generatorHealth = Add<ObjectHealth>(generator, "health", 300f, "respawns", false,
            "navMeshObstacle", Add<NavMeshObstacle>(generator), "objectModel", Make("Model", 0, 0, 0, generator));
        Add<ItemDrops>(generator, "itemDrops.primaryAmmoPack", true, "itemDrops.primaryAmmoPackDropRate", 1f);
        Add<DetonateOnDeath>(generator, "detonationDamage", 100f, "detonationRange", 5f, "detonationDamageFalloff", Falloff(), "layerMask", (LayerMask)1);

        GameObject terminal = Make("Terminal", -8, 1, 5);
        terminal.tag = "Objective";
        Add<BoxCollider>(terminal, "isTrigger", true, "size", new Vector3(3, 2, 3));
        InteractibleObject interactible = Add<InteractibleObject>(terminal);
        EventAfterTime timer = Add<EventAfterTime>(terminal, "timer", 3f);
        // The events exist to be fetched because Attach filled their null fields when each
        // component was added.
        Inspector.Get<UnityEngine.Events.UnityEvent>(interactible, "onEnter").AddListener(() => prompt.SetActive(true));
        Inspector.Get<UnityEngine.Events.UnityEvent>(interactible, "onExit").AddListener(() => prompt.SetActive(false));
        // Listeners run in the order added: the 3-second timer starts, then the prompt hides. When
        // the timer ends, the next objective begins.
        Inspector.Get<UnityEngine.Events.UnityEvent>(interactible, "onInteract").AddListener(timer.StartTimer);
        Inspector.Get<UnityEngine.Events.UnityEvent>(interactible, "onInteract").AddListener(() => prompt.SetActive(false));
        Inspector.Get<UnityEngine.Events.UnityEvent>(timer, "runOnTimerEnd").AddListener(objectiveManager.ProgressToNextObjective);
        Add<Billboard>(Make("Label", 0, 0, 0, terminal), "cam", camera.transform);
        // The overlay's popup is the same prompt object that the terminal's events show and hide.
        Inspector.Set(overlay, "uiPopup", prompt, "parentLocation", terminal.transform);

        GameObject secret = Make("Secret", 15, 1, 0);
        Add<SphereCollider>(secret, "isTrigger", true, "radius", 0.5f);
        Inspector.Get<UnityEngine.Events.UnityEvent>(Add<SecretItem>(secret), "OnSecretFound").AddListener(() => secret.SetActive(false));

        GameObject objectives = Make("Objectives", 0, 0, 0);
        Objective reach = Add<ObjectiveReachObjective>(Zone(Make("Reach Point", 0, 1, 10, objectives)));
        // Placed at the generator's own position, (8, 1, 14).
        Objective destroy = Add<ObjectiveDestroyObjective>(Make("Destroy Generator", 8, 1, 14, objectives),
            "objects", new List<ObjectHealth> { generatorHealth });
        Objective enemies = Add<ObjectiveDestroyEnemyCraft>(Make("Destroy Enemies", 0, 1, 27, objectives),
            "enemies", new List<EnemyBehaviour> { mt1.GetComponent<EnemyBehaviour>(), mt2.GetComponent<EnemyBehaviour>() });
        // Placed at the terminal's own position, (-8, 1, 5).
        Objective activate = Add<ObjectiveActivateObjective>(Make("Activate Terminal", -8, 1, 5, objectives),
            "objects", new List<InteractibleObject> { interactible }, "succeedOnFinalInteract", false);
        Objective hold = Add<ObjectiveWaitForTime>(Make("Hold Position", 0, 0, 0, objectives), "timer", 5f);
        Objective extraction = Add<ObjectiveReachObjectiveInTime>(Zone(Make("Extraction", 0, 1, -12, objectives)), "timer", 20f);
        Objective complete = Add<SortieComplete>(Make("Sortie Complete", 0, 0, 0, objectives));
        // Five of the seven get waypoints; the timed hold and the final step do not.
        reach.hasWaypoint = destroy.hasWaypoint = enemies.hasWaypoint = activate.hasWaypoint = extraction.hasWaypoint = true;
        // The list is assigned only after every objective exists. Its order is the order in which
        // ObjectiveManager moves through them.
        objectiveManager.objectives = new List<Objective> { reach, destroy, enemies, activate, hold, extraction, complete };
    }

    private static GameObject Make(string name, float x, float y, float z, GameObject parent = null)
    {
        GameObject obj = new GameObject(name);
        // With worldPositionStays false, the next line's coordinates are relative to the parent.
        // For example, a Barrel at (0, 0, 0.5) sits half a unit ahead of its gun.
        if (parent != null) obj.transform.SetParent(parent.transform, false);
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    /// <summary>
    /// Adds a component and sets its serialized fields, given as pairs of name and value.
    /// </summary>
    private static T Add<T>(GameObject obj, params object[] fields) where T : Component, new()
    {
        // AddComponent runs Attach, which fills null fields first. Inspector.Set then overwrites
        // them, so the given values win. Fields must come as name-value pairs, and an unknown name
        // throws ArgumentException, which ends the scene build.
        T component = obj.AddComponent<T>();
        Inspector.Set(component, fields);
        return component;
    }

    private static GameObject Text(GameObject hud, string name, string text)
    {
        GameObject obj = Make(name, 0, 0, 0, hud);
        Add<TextMeshProUGUI>(obj, "text", text);
        return obj;
    }

    private static Slider Bar(GameObject obj)
    {
        Slider slider = Add<Slider>(obj);
        // Set after Add so every bar starts full at 1 rather than at the slider's default.
        slider.value = 1;
        return slider;
    }

    /// <summary>
    /// Full damage at the centre, none at the edge of the range.
    /// </summary>
    private static AnimationCurve Falloff() => new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

    private static GameObject Pickup(string name, Item.ItemType type, float value)
    {
        // Like the bullet, each pickup is a prefab outside the scene; ItemDropPrefabManager holds
        // it for copying.
        GameObject pickup = Engine.CreatePrefab(name);
        pickup.tag = "Pickup";
        Add<SphereCollider>(pickup, "isTrigger", true, "radius", 0.5f);
        Add<Item>(pickup, "type", type, "value", value);
        Add<ItemJuicify>(pickup);
        return pickup;
    }

    /// <summary>
    /// An objective zone the player walks into.
    /// </summary>
    private static GameObject Zone(GameObject zone)
    {
        zone.tag = "Objective";
        // The trigger box is 2 units on each side, centred on the zone.
        Add<BoxCollider>(zone, "isTrigger", true, "size", new Vector3(2, 2, 2));
        Add<MeshRenderer>(zone);
        return zone;
    }

    /// <summary>
    /// An enemy with its model and its gun; the gun's barrel and target are the gun's children.
    /// </summary>
    private static GameObject Enemy(string name, float x, float z, bool navMesh, string projectile, string firing, params object[] gunFields)
    {
        // Every enemy stands at height 1; only x and z vary.
        GameObject enemy = Make(name, x, 1, z);
        Add<BoxCollider>(enemy, "size", new Vector3(2, 2, 2));
        EnemyBehaviour behaviour = Add<EnemyBehaviour>(enemy, "enemyName", name, "movementBehaviour", "Chase", "awarenessRange", 25f,
            "targetingRange", 20f, "turnSpeed", 90f, "baseSpeed", 3f, "enemyModel", Make("Model", 0, 0, 0, enemy));
        if (navMesh)
        {
            Add<NavMeshAgent>(enemy);
            // Set only when an agent was added, so the flag and the NavMeshAgent go together.
            Inspector.Set(behaviour, "usingNavMesh", true);
        }
        GameObject gun = Make("Gun", 0, 0, 0, enemy);
        EnemyWeapon weapon = Add<EnemyWeapon>(gun, "projectileType", projectile, "firingType", firing, "enemy", behaviour,
            "wpnObj.gunBarrel", Make("Barrel", 0, 0, 1.5f, gun), "wpnObj.targetPosition", Make("Target", 0, 0, 0, gun));
        // The caller's gun fields are applied after the defaults above, so they can override
        // projectileType or firingType as well.
        Inspector.Set(weapon, gunFields);
        Inspector.Set(behaviour, "primaryWeaponNPC", weapon);
        return enemy;
    }
}
