/*
 * xUnit facts that each start a sortie, drive the scene through the Game base class's Run commands
 * and WalkTo, and then check state by reading component fields or the string that Shown returns
 * for a named display element. The tests cover pickups, firing modes, boost immunity and cooldown,
 * blast damage, and objective order. Drop and EnemyShot place objects directly into the running
 * scene and then wait briefly so the objects are processed before the next step.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests : Game
{
    /// <summary>
    /// Drops a copy of one of the scene's pickup prefabs at (x, z), as ItemDrops does.
    /// </summary>
    private static void Drop(GameObject prefab, float x, float z)
    {
        // The copy spawns at height 1 with no rotation, under the prefab manager's pickup parent.
        Object.Instantiate(prefab, new Vector3(x, 1, z), Quaternion.Euler(0, 0, 0), Find<ItemDropPrefabManager>().pickupParent.transform);
        // The short wait lets the pickup settle before the caller walks onto it.
        Run("Wait 0.05");
    }

    /// <summary>
    /// A pack dropped at z = 3 is collected from z = 2.2. With full ammunition it stays on the
    /// ground. At 50 it tops up to 60, since fewer than 30 rounds are missing. At 10 it adds 30,
    /// giving 40.
    /// </summary>
    [Fact]
    public void AnAmmunitionPackTopsUpWhenLessThanItsShareIsMissingAddsItsShareOtherwiseAndStaysAtFull()
    {
        StartSortie();
        PlayerWeapon gun = Find<PlayerMovementInitial>().primaryWeapon;
        GameObject pack = Find<ItemDropPrefabManager>().primaryAmmoPack;

        Drop(pack, 0, 3);
        WalkTo(0, 2.2f);
        Assert.NotNull(Shown("Primary Ammo Pack(Clone)"));
        // Stepping back to the origin means the next walk reaches the pack again.
        WalkTo(0, 0);

        gun.CurrentAmmunition = 50;
        WalkTo(0, 2.2f);
        Assert.Equal(60, gun.CurrentAmmunition);
        Assert.Null(Shown("Primary Ammo Pack(Clone)"));

        gun.CurrentAmmunition = 10;
        Drop(pack, 0, 5);
        WalkTo(0, 4.2f);
        Assert.Equal(40, gun.CurrentAmmunition);
    }

    /// <summary>
    /// A kit lifts 900 to the 1000 maximum, a full bar of 1.00. It lifts 500 by 200 to 700. While
    /// armour is full, the kit stays on the ground.
    /// </summary>
    [Fact]
    public void ARepairKitRepairsItsShareOfMaximumArmourClampedAtTheMaximumAndStaysAtFull()
    {
        StartSortie();
        PlayerMovementInitial player = Find<PlayerMovementInitial>();
        GameObject kit = Find<ItemDropPrefabManager>().apRepairKit;

        Drop(kit, 0, 3);
        WalkTo(0, 2.2f);
        Assert.NotNull(Shown("AP Repair Kit(Clone)"));
        WalkTo(0, 0);

        player.armourPoints = 900;
        WalkTo(0, 2.2f);
        Assert.EndsWith("text \"1000/1000\"", Shown("AP"));
        Assert.EndsWith("value 1.00", Shown("AP Value"));

        player.armourPoints = 500;
        Drop(kit, 0, 5);
        WalkTo(0, 4.2f);
        Assert.EndsWith("text \"700/1000\"", Shown("AP"));
    }

    /// <summary>
    /// Holding the left trigger for 1.5 s spends one round, 8 to 7. The right weapon's press spends
    /// 3 rounds, 60 to 57.
    /// </summary>
    [Fact]
    public void ASemiautomaticOrBurstWeaponFiresOnceAPressAndAnAutomaticOneEveryTriggerCooldown()
    {
        StartSortie();
        Run("FireLeft 1", "Wait 1.5");
        Assert.EndsWith("text \"7/8\"", Shown("Left Weapon"));
        Run("FireLeft 0", "Wait 0.1", "FireLeft 1", "Wait 0.1", "FireLeft 0");
        Assert.EndsWith("text \"6/8\"", Shown("Left Weapon"));

        Run("FireRight 1", "Wait 1.5");
        Assert.EndsWith("text \"57/60\"", Shown("Right Weapon"));
        // The 0.6 s pause separates this burst from the next presses.
        Run("FireRight 0", "Wait 0.6");
        // Two presses 0.04 s apart cost only one burst of 3 rounds, 57 to 54.
        Run("FireRight 1", "Wait 0.02", "FireRight 0", "Wait 0.02", "FireRight 1", "Wait 0.02", "FireRight 0", "Wait 0.6");
        Assert.EndsWith("text \"54/60\"", Shown("Right Weapon"));

        // Switched to automatic, holding for 1.1 s spends 3 rounds, 54 to 51.
        Inspector.Set(Find<PlayerMovementInitial>().primaryWeapon, "firingType", PlayerWeapon.FiringType.Automatic);
        Run("FireRight 1", "Wait 1.1", "FireRight 0");
        Assert.EndsWith("text \"51/60\"", Shown("Right Weapon"));
    }

    /// <summary>
    /// A shot 0.1 s into the boost leaves all 1000 armour. Once speed reads 10 m/s, a shot takes
    /// 10. The speed stays at 10 m/s until about 3 s after the press, then reads 50 m/s again while
    /// Boost is still held.
    /// </summary>
    [Fact]
    public void ABoostMakesThePlayerImmuneWhileItLastsAndComesBackOnlyAfterItsCooldown()
    {
        StartSortie();
        PlayerMovementInitial player = Find<PlayerMovementInitial>();
        Run("Move 1 0", "Boost 1", "Wait 0.1");
        EnemyShot(player);
        Assert.Equal(1000, player.armourPoints);

        Run("Wait 1");
        Assert.EndsWith("text \"10.0 m/s\"", Shown("Speed"));
        EnemyShot(player);
        Assert.Equal(990, player.armourPoints);

        Run("Wait 1.85");
        Assert.EndsWith("text \"10.0 m/s\"", Shown("Speed"));
        Run("Wait 0.1");
        Assert.EndsWith("text \"50.0 m/s\"", Shown("Speed"));
    }

    /// <summary>
    /// An enemy bullet from the pool, fired onto the player.
    /// </summary>
    private static void EnemyShot(PlayerMovementInitial player)
    {
        // The pooled bullet is activated, placed on the player, marked as an enemy bullet for 10
        // damage, and then given about one frame at 60 fps to hit.
        GameObject bullet = PoolManager.Instance.FireBullet();
        bullet.SetActive(true);
        bullet.transform.position = player.transform.position;
        BulletController controller = bullet.GetComponent<BulletController>();
        controller.EnemyBullet = true;
        controller.ProjectileDamage = 10;
        Run("Wait 0.0166667");
    }

    /// <summary>
    /// Expected losses after 300 damage: the player 1000 to 950 and MT-1 400 to 380. MT-2 is left
    /// where it started and keeps 400. Bomb, moved onto layer 9, keeps 100.
    /// </summary>
    [Fact]
    public void ABlastDamagesEachReceiverInRangeOnItsLayersLessWithDistanceAndNoneBeyond()
    {
        StartSortie();
        PlayerMovementInitial player = Find<PlayerMovementInitial>();
        EnemyBehaviour near = Named("MT-1").GetComponent<EnemyBehaviour>(), far = Named("MT-2").GetComponent<EnemyBehaviour>();
        EnemyBehaviour otherLayer = Named("Bomb").GetComponent<EnemyBehaviour>();
        player.transform.position = new Vector3(8, 1, 11.5f);
        near.transform.position = new Vector3(12, 1, 14);
        otherLayer.transform.position = new Vector3(8, 1, 17);
        otherLayer.gameObject.layer = 9;

        Find<ObjectHealth>().DoDamage(300);
        Run("Wait 0.0166667");
        Assert.Equal(950, player.armourPoints);
        Assert.Equal(380, near.armourPoints);
        Assert.Equal(400, far.armourPoints);
        Assert.Equal(100, otherLayer.armourPoints);
    }

    /// <summary>
    /// The first objective reads Reach Objective. Walking to z = 9.5 moves on to Destroy Enemy
    /// Crafts at 0 / 2.
    /// </summary>
    [Fact]
    public void ObjectivesCompleteOnlyInTurnAndATimedOneFailsWhenItsTimeRunsOut()
    {
        StartSortie();
        Find<ObjectHealth>().DoDamage(300);
        Run("Wait 0.5");
        Assert.EndsWith("text \"Reach Objective\"", Shown("Objective"));
        WalkTo(0, 9.5f);
        Run("Wait 0.1");
        Assert.EndsWith("text \"Destroy Enemy Crafts\\n\\t0 / 2\"", Shown("Objective"));

        // After 20.5 s, objective 5's timer shows 0.00 and the objective is marked failed. Walking
        // to z = -11.2 afterwards does not change it.
        SkipToObjective(5);
        Run("Wait 20.5");
        Assert.EndsWith("text \"Reach Objective\\n\\t0.00\"", Shown("Objective"));
        Assert.True(Find<ObjectiveManager>().GetCurrentObjective().fail);
        WalkTo(0, -11.2f);
        Assert.EndsWith("text \"Reach Objective\\n\\t0.00\"", Shown("Objective"));
    }

    /// <summary>
    /// Destroying the Generator makes the Destroy Generator objective's own name end in 1 / 1.
    /// </summary>
    [Fact]
    public void AListObjectiveCountsADestroyedTargetAsDoneAndWaitsForTheRest()
    {
        StartSortie();
        Object.Destroy(Named("Generator"));
        Run("Wait 0.1");
        Assert.EndsWith("1 / 1", Named("Destroy Generator").GetComponent<Objective>().ObjectiveName);

        SkipToObjective(2);
        // Losing one of two crafts shows 1 / 2, and the objective stays current.
        Object.Destroy(Named("MT-1"));
        Run("Wait 0.1");
        Assert.EndsWith("text \"Destroy Enemy Crafts\\n\\t1 / 2\"", Shown("Objective"));

        // With objective 3 current, destroying the Terminal leaves Interact with objective
        // displayed.
        SkipToObjective(3);
        Object.Destroy(Named("Terminal"));
        Run("Wait 0.1");
        Assert.EndsWith("text \"Interact with objective\"", Shown("Objective"));
    }
}
