/*
 * Plays the example game through Program.Run commands, one test per feature, and checks the
 * printed screen, object state, stats fields and the saved JSON files. Each test inherits Game,
 * whose constructor seeds Data/globalStats.json with SeededStats in a fresh temporary directory
 * and starts scene 0, so career counts begin at 5 kills, 4 objects, 3 deaths, 2 secrets and 1
 * sortie. Most tests call StartSortie, drive input with Move, Fire, Boost, Pause, Mouse and
 * Activate, advance time with Wait, and read results back through Shown, Named, Find and Saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played from the example's scenes with the commands that the program takes.
/// </summary>
public class JobTests : Game
{
    /// <summary>
    /// Checks the HUD before any input, and that the kill and sortie counts equal SeededStats,
    /// which shows they were read from the seeded file.
    /// </summary>
    [Fact]
    public void StartingASortieFromTheMenuLoadsTheStatisticsAndShowsTheHud()
    {
        Assert.StartsWith("scene 000 MainMenu", Program.Screen());
        Run("Click LoadScene", "Wait 1");

        Assert.StartsWith("scene 001 Sortie", Program.Screen());
        Assert.EndsWith("text \"60/60\"", Shown("Right Weapon"));
        Assert.EndsWith("text \"8/8\"", Shown("Left Weapon"));
        Assert.EndsWith("text \"1000/1000\"", Shown("AP"));
        Assert.EndsWith("text \"Reach Objective\"", Shown("Objective"));
        Assert.EndsWith("text \"0.0 m/s\"", Shown("Speed"));
        Assert.Equal(5, Find<GlobalStatsManager>().EnemiesKilled);
        Assert.Equal(1, Find<GlobalStatsManager>().SortiesComplete);
    }

    [Fact]
    public void MovingGoesAtBaseSpeedAndABoostIsFasterThenRefillsTheBar()
    {
        StartSortie();
        Run("Move 0 1", "Wait 0.5");
        // Half a second at the 10 m/s that the speed line shows takes the player from z 0 to about
        // 5.
        Assert.Equal(5, PlayerPosition.z, 0.3f);
        Assert.EndsWith("text \"10.0 m/s\"", Shown("Speed"));

        Run("Boost 1", "Wait 0.1", "Boost 0");
        Assert.EndsWith("text \"50.0 m/s\"", Shown("Speed"));
        Run("Wait 0.4");
        Assert.EndsWith("text \"10.0 m/s\"", Shown("Speed"));
        // Expected z is 5 from walking, plus 0.1 s boosting at 50, a further 0.2 s still at 50,
        // then 0.2 s back at 10: 5 + 5 + 10 + 2 = 22, within 0.5.
        Assert.Equal(5 + 0.1f * 50 + 0.2f * 50 + 0.2f * 10, PlayerPosition.z, 0.5f);
        // The boost bar is at 0.17 right after one boost and is full again 2.6 s later.
        Assert.EndsWith("value 0.17", Shown("Boost Bar"));
        Run("Wait 2.6");
        Assert.EndsWith("value 1.00", Shown("Boost Bar"));
    }

    [Fact]
    public void FiringTheBurstGunSendsThreeBulletsFlatToTheAimPointThatHideAfterEightSeconds()
    {
        StartSortie();
        Point(new Vector3(-5, 0, 5));
        Run("Wait 0.1");
        // Pointing at ground point (-5, 0, 5) lifts the aim point to y 1, the player's height, and
        // turns the model to face along (-1, 0, 1).
        Assert.Equal(new Vector3(-5, 1, 5), Named("Aim Point").transform.position);
        Assert.True(Vector3.Distance(Named("Player Model").transform.forward, new Vector3(-1, 0, 1).normalized) < 0.01f);

        Run("FireRight 1", "Wait 0.2", "FireRight 0");
        Assert.EndsWith("text \"57/60\"", Shown("Right Weapon"));
        Transform bullets = Named("Bullets").transform;
        // Only active children of Bullets are counted, so inactive ones under it are ignored; each
        // must fly flat at y 1 and on the aim point's side, negative x.
        int flying = 0;
        for (int i = 0; i < bullets.childCount; i++)
        {
            if (!bullets.GetChild(i).gameObject.activeSelf) continue;
            flying++;
            Assert.Equal(1, bullets.GetChild(i).position.y);
            Assert.True(bullets.GetChild(i).position.x < 0);
        }
        Assert.Equal(3, flying);
        Run("Wait 8");
        // Eight seconds later no bullet clone is on screen.
        Assert.Null(Shown("Bullet(Clone)"));
    }

    [Fact]
    public void AMissileClimbsToHeightTenThenDivesAndItsBlastDamagesByFalloff()
    {
        StartSortie();
        Point(new Vector3(8, 0, 15));
        Run("Wait 0.1", "FireLeft 1", "Wait 0.05", "FireLeft 0");
        Assert.EndsWith("text \"7/8\"", Shown("Left Weapon"));
        float highest = 0;
        // Samples the first Bullets child for 90 frames of about 1/60 s, keeping its highest y
        // while it is active.
        for (int i = 0; i < 90; i++)
        {
            Run("Wait 0.0166667");
            if (Named("Bullets").transform.GetChild(0).gameObject.activeSelf) highest = System.Math.Max(highest, Named("Bullets").transform.GetChild(0).position.y);
        }
        Assert.Equal(10, highest, 0.01f);
        // The generator must lose 150 * 0.75 = 112.5 of its 300, leaving about 187.5.
        Assert.Equal(300 - 150 * 0.75f, Find<ObjectHealth>().Health, 1f);
    }

    [Fact]
    public void AnEnemyNoticesChasesAndShootsThePlayerThenDiesDropsAndVanishes()
    {
        StartSortie();
        Transform enemy = Named("MT-1").transform;
        Run("Wait 1");
        // MT-1 stays at its spawn point while the player is far off.
        Assert.Equal(new Vector3(-10, 1, 25), enemy.position);

        WalkTo(0, 8);
        Run("Wait 3");
        Assert.True(Vector3.Distance(enemy.position, new Vector3(-10, 1, 25)) > 5);
        Assert.True(Find<PlayerMovementInitial>().armourPoints < 1000);

        // FireAt stops as soon as the repair kit drop appears, so the kill count must be the
        // seeded 5 + 1 = 6, both in memory and on disk.
        FireAt(enemy, () => Shown("AP Repair Kit(Clone)") != null);
        Assert.Equal(6, Find<GlobalStatsManager>().EnemiesKilled);
        Assert.Contains("\"i_EnemiesKilled\":6", Saved("globalStats.json"));
        Assert.NotNull(Shown("AP Repair Kit(Clone)"));
        Assert.NotNull(Shown("MT-1"));
        // The body stays shown after death and is gone 10 s later.
        Run("Wait 10");
        Assert.Null(Shown("MT-1"));
    }

    [Fact]
    public void HitsTakeArmourTheBarsAndDamageNumberShowItAndDeathShowsTheDeathScreen()
    {
        StartSortie();
        WalkTo(0, -21);
        // Waits up to 300 frames, about 5 s, and stops on the first frame that AP changes.
        for (int i = 0; i < 300 && Shown("AP").EndsWith("\"1000/1000\""); i++) Run("Wait 0.0166667");

        // One 300 hit leaves 700/1000, so the value bar reads 0.70 while the damage bar is still
        // at 1.00.
        Assert.EndsWith("text \"700/1000\"", Shown("AP"));
        Assert.EndsWith("text \"-300\"", Shown("Damage Text"));
        Assert.EndsWith("value 0.70", Shown("AP Value"));
        Assert.EndsWith("value 1.00", Shown("AP Damage"));
        Run("Wait 1.5");
        Assert.DoesNotContain("text", Shown("Damage Text"));
        // After 1.5 s the damage bar is on its way down, strictly between 0.71 and 0.99, and 0.6 s
        // later it has reached 0.70.
        Assert.InRange(float.Parse(Shown("AP Damage").Split(' ')[^1]), 0.71f, 0.99f);
        Run("Wait 0.6");
        Assert.EndsWith("value 0.70", Shown("AP Damage"));

        // With 10 armour the next hit is fatal; the loop below ends on the first frame that
        // GetAlive is false.
        Find<PlayerMovementInitial>().armourPoints = 10;
        WalkTo(-4, 10);
        for (int i = 0; i < 300 && Find<PlayerMovementInitial>().GetAlive(); i++) Run("Wait 0.0166667");
        // Deaths go from the seeded 3 to 4 on disk; the death screen is absent at first and shown
        // within 3.1 s, with the cursor freed.
        Assert.Contains("\"i_PlayerDeaths\":4", Saved("globalStats.json"));
        Assert.EndsWith("value 0.00", Shown("AP Value"));
        Assert.Null(Shown("Death Screen"));
        Run("Wait 3.1");
        Assert.NotNull(Shown("Death Screen"));
        Assert.Contains("cursor None visible True", Program.Screen());
    }

    [Fact]
    public void ADestroyedObjectIsCountedSavedDropsAnItemAndGoesAfterThreeSeconds()
    {
        StartSortie();
        ObjectHealth generator = Find<ObjectHealth>();
        FireAt(generator.transform, () => generator.Health <= 0);

        // Objects destroyed go from 4 to 5 on disk; the generator's first child is hidden at once
        // and the whole Generator is gone after 3 s.
        Assert.Contains("\"i_ObjectsDestroyed\":5", Saved("globalStats.json"));
        Assert.NotNull(Shown("Primary Ammo Pack(Clone)"));
        Assert.False(generator.transform.GetChild(0).gameObject.activeSelf);
        Run("Wait 3");
        Assert.Null(Shown("Generator"));
    }

    [Fact]
    public void AnAmmunitionPackDroppedOnDeathSpinsBobsAndRefillsTheGunItTouches()
    {
        StartSortie();
        // Two bursts leave 54 of 60, so a refill can be seen.
        Run("FireRight 1", "Wait 0.6", "FireRight 0", "Wait 0.1", "FireRight 1", "Wait 0.2", "FireRight 0");
        Assert.EndsWith("text \"54/60\"", Shown("Right Weapon"));
        // Dealing the generator its full 300 directly makes it drop the pack without firing at it.
        Find<ObjectHealth>().DoDamage(300);
        Run("Wait 0.1");
        Transform pack = Named("Primary Ammo Pack(Clone)").transform;
        // Position and facing are sampled 0.2 s apart; both must change, showing the bob and the
        // spin.
        Vector3 before = pack.position, forward = pack.forward;
        Run("Wait 0.2");
        Assert.NotEqual(before.y, pack.position.y);
        Assert.NotEqual(forward, pack.forward);

        // Walking onto the pack must restore 60/60 and remove the pack.
        WalkTo(8, 13.2f);
        Assert.EndsWith("text \"60/60\"", Shown("Right Weapon"));
        Assert.Null(Shown("Primary Ammo Pack(Clone)"));
    }

    [Fact]
    public void TheObjectivesRunInOrderToSortieCompleteWhichSavesTheSortieAndReturnsToTheMenu()
    {
        StartSortie();
        // Reaching (0, 9.5) finishes the first objective.
        WalkTo(0, 9.5f);
        Assert.EndsWith("text \"Destroy objective\\n\\t0 / 1\"", Shown("Objective"));

        ObjectHealth generator = Find<ObjectHealth>();
        FireAt(generator.transform, () => generator.Health <= 0);
        Run("Wait 0.1");
        Assert.EndsWith("text \"Destroy Enemy Crafts\\n\\t0 / 2\"", Shown("Objective"));

        // Both enemies must be down before the interact objective is shown.
        foreach (string name in new[] { "MT-1", "MT-2" })
        {
            EnemyBehaviour enemy = Named(name).GetComponent<EnemyBehaviour>();
            FireAt(enemy.transform, () => enemy.armourPoints <= 0);
        }
        Run("Wait 0.1");
        Assert.EndsWith("text \"Interact with objective\"", Shown("Objective"));

        WalkTo(-8, 5);
        // Activating the terminal at (-8, 5) starts the timed objective; 3 + 5 s later the reach
        // objective shows 20.
        Run("Activate 1", "Wait 0.1", "Activate 0", "Wait 3");
        Assert.StartsWith("Objective (0.0, 0.0, 0.0) text \"Wait for time", Shown("Objective"));
        Run("Wait 5");
        Assert.EndsWith("text \"Reach Objective\\n\\t20\"", Shown("Objective"));

        WalkTo(0, -11.2f);
        Assert.EndsWith("text \"Sortie complete\"", Shown("Objective"));
        // sortieStats.json holds only this sortie's counts, two kills and one object, while the
        // career sorties go from 1 to 2.
        Assert.Equal("{\"i_EnemiesKilled\":2,\"i_ObjectsDestroyed\":1,\"i_PlayerDeaths\":0,\"i_SecretsFound\":0}", Saved("sortieStats.json"));
        Assert.Contains("\"i_SortiesComplete\":2", Saved("globalStats.json"));
        Run("Wait 6");
        Assert.StartsWith("scene 000 MainMenu", Program.Screen());
    }

    [Fact]
    public void AnInteractibleShowsItsPromptOverItselfAndActivatingItOnceStartsItsTimedEvent()
    {
        StartSortie();
        // Makes the interact objective current without playing the earlier steps.
        SkipToObjective(3);
        WalkTo(-8, 5);
        Vector3 screen = Camera.main.WorldToScreenPoint(Named("Terminal").transform.position);
        // The prompt must sit at the terminal's screen point, printed to one decimal as the screen
        // prints positions; it hides 5 units away and comes back on return.
        Assert.Equal($"Prompt ({screen.x:0.0}, {screen.y:0.0}, {screen.z:0.0}) text \"Press E\"", Shown("Prompt"));
        WalkTo(-8, 0);
        Assert.Null(Shown("Prompt"));
        WalkTo(-8, 5);
        Assert.NotNull(Shown("Prompt"));

        // The second press-release pair must not start the timed event again.
        Run("Activate 1", "Wait 0.1", "Activate 0", "Wait 0.1", "Activate 1", "Wait 0.1", "Activate 0", "Wait 3");
        Assert.Null(Shown("Prompt"));
        Assert.StartsWith("Objective (0.0, 0.0, 0.0) text \"Wait for time\\n\\t4.", Shown("Objective"));
        // The label faces the same way as the camera.
        Assert.True(Vector3.Distance(Named("Label").transform.forward, Camera.main.transform.forward) < 0.001f);
    }

    [Fact]
    public void ASecretIsCountedOnceSavedAndHiddenOnTheFirstTouch()
    {
        StartSortie();
        // Touching the secret at (14.2, 0) hides it and raises career secrets from 2 to 3 and this
        // sortie's count to 1.
        WalkTo(14.2f, 0);
        Assert.Null(Shown("Secret"));
        Assert.Equal(3, Find<GlobalStatsManager>().SecretsFound);
        Assert.Equal(1, Find<GlobalStatsManager>().SecretsFoundCurrentSortie);
        Assert.Contains("\"i_SecretsFound\":3", Saved("globalStats.json"));
    }

    [Fact]
    public void TheHudMarksEachTargetOfTheCurrentObjectiveAndTheCameraFollowsThePlayer()
    {
        StartSortie();
        Vector3 reach = Camera.main.WorldToScreenPoint(new Vector3(0, 1, 10));
        // With the reach objective current, one marker is over (0, 1, 10) on screen, unrotated.
        Assert.Equal($"Waypoint(Clone) ({reach.x:0.0}, {reach.y:0.0}, {reach.z:0.0}) sprite onscreen rotation 0.0", Shown("Waypoint(Clone)"));

        SkipToObjective(2);
        Assert.Equal(2, Named("Waypoints").transform.childCount);
        // An offscreen marker's rotation is the angle of the enemy's offset from the player in the
        // x-z plane, atan2(z, x) in degrees, listed MT-1 then MT-2.
        string[] toEachEnemy = new[] { "MT-1", "MT-2" }.Select(n => Named(n).transform.position - PlayerPosition)
            .Select(d => $"sprite offscreen rotation {Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg:0.0}").ToArray();
        Assert.Equal(toEachEnemy, Program.Screen().Split('\n').Where(l => l.Contains("Waypoint(Clone)")).Select(l => l[l.IndexOf("sprite")..]));

        Objective unmarked = Named("Activate Terminal").GetComponent<Objective>();
        unmarked.hasWaypoint = false;
        unmarked.multipleObjectives = true;
        // Standard error is captured and restored around the skip, so an objective with no
        // waypoint and multipleObjectives set must show no marker and log nothing.
        StringWriter errors = new StringWriter();
        TextWriter standardError = System.Console.Error;
        System.Console.SetError(errors);
        SkipToObjective(3);
        Run("Wait 0.1");
        System.Console.SetError(standardError);
        Assert.Null(Shown("Waypoint(Clone)"));
        Assert.Equal("", errors.ToString());

        SkipToObjective(5);
        // Objective 5's marker is pinned at x 960, the centre of the 1920-wide screen, y 64,
        // pointing at 270 degrees.
        Assert.StartsWith("Waypoint(Clone) (960.0, 64.0, ", Shown("Waypoint(Clone)"));
        Assert.EndsWith("sprite offscreen rotation 270.0", Shown("Waypoint(Clone)"));

        Run("Mouse 100 200", "Move 1 0", "Wait 0.5", "Move 0 0", "Wait 3");
        // Moving right for 0.5 s at 10 m/s puts the player at x 5, y 1, so the camera settles at
        // offset (0, 20, -11.5); the last Mouse value is kept.
        Assert.Equal("Main Camera (5.0, 21.0, -11.5)", Shown("Main Camera"));
        Assert.Equal(new Vector2(100, 200), Find<ReportMousePosition>().mousePosition);
    }

    [Fact]
    public void PauseStopsTimeAndFreesTheCursorAndTheButtonsResumeRestartAndQuit()
    {
        StartSortie();
        // Pause is a press then a release; the held Move does nothing while timeScale is 0.
        Run("Pause 1", "Pause 0", "Move 0 1", "Wait 1");
        Assert.NotNull(Shown("Pause Menu"));
        Assert.Contains("timeScale 0 | cursor None visible True", Program.Screen());
        Assert.Equal(new Vector3(0, 1, 0), PlayerPosition);

        // The same pair resumes and locks the cursor, and the still-held Move gives z near 5 in
        // 0.5 s.
        Run("Pause 1", "Pause 0", "Wait 0.5");
        Assert.Null(Shown("Pause Menu"));
        Assert.Contains("timeScale 1 | cursor Locked visible False", Program.Screen());
        Assert.Equal(5, PlayerPosition.z, 0.3f);

        Run("Pause 1", "Pause 0", "Click Resume", "Wait 0.1");
        Assert.Null(Shown("Pause Menu"));
        // Restart reloads the sortie with time running and the player back near z 0.
        Run("Pause 1", "Pause 0", "Click Restart", "Wait 0.1");
        Assert.Contains("timeScale 1", Program.Screen());
        Assert.Equal(0, PlayerPosition.z, 0.3f);

        Run("Click QuitToMenu", "Wait 0.1");
        Assert.StartsWith("scene 000 MainMenu", Program.Screen());
        Run("Click QuitGame");
        // QuitGame only has to set Application.quitRequested.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void CareerTotalsAreSavedOnAnEventAndLoadedAtTheNextSortiesStart()
    {
        StartSortie();
        WalkTo(14.2f, 0);
        // Finding the secret rewrites globalStats.json with only the secret count changed.
        Assert.Equal(SeededStats.Replace("\"i_SecretsFound\":2", "\"i_SecretsFound\":3"), Saved("globalStats.json"));

        // The file is overwritten with 9 deaths and the old 2 secrets; Restart must load these
        // values and reset this sortie's secret count to 0.
        File.WriteAllText("Data/globalStats.json", SeededStats.Replace("\"i_PlayerDeaths\":3", "\"i_PlayerDeaths\":9"));
        Run("Click Restart", "Wait 0.1");
        GlobalStatsManager stats = Find<GlobalStatsManager>();
        Assert.Equal(9, stats.PlayerDeaths);
        Assert.Equal(2, stats.SecretsFound);
        Assert.Equal(0, stats.SecretsFoundCurrentSortie);
    }
}
