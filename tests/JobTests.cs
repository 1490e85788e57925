using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played from the example's scenes with the commands that the program takes.
/// </summary>
public class JobTests : Game
{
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
}
