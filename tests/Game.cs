// The tests' own helpers: each test plays the example's scenes as the program does, in a temporary
// working directory with its own Data/globalStats.json.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    protected const string SeededStats = "{\"i_EnemiesKilled\":5,\"i_ObjectsDestroyed\":4,\"i_PlayerDeaths\":3,\"i_SecretsFound\":2,\"i_SortiesComplete\":1}";

    private readonly string home = Directory.GetCurrentDirectory();
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    protected Game()
    {
        Directory.CreateDirectory(Path.Combine(folder, "Data"));
        File.WriteAllText(Path.Combine(folder, "Data", "globalStats.json"), SeededStats);
        Directory.SetCurrentDirectory(folder);
        Scenes.Register();
        Engine.Start(0);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Types the commands, one a line.
    /// </summary>
    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    protected static void StartSortie() => Run("Click LoadScene", "Wait 0.1");

    /// <summary>
    /// The screen's line for the named object, without its indent; null when it isn't shown.
    /// </summary>
    protected static string Shown(string name) => Program.Screen().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " ("));

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static GameObject Named(string name) => SearchIn(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Select(o => o.transform).ToArray(), name);

    private static GameObject SearchIn(Transform[] transforms, string name)
    {
        foreach (Transform t in transforms)
        {
            if (t.name == name) return t.gameObject;
            GameObject found = SearchIn(Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray(), name);
            if (found != null) return found;
        }
        return null;
    }

    protected static Vector3 PlayerPosition => Find<PlayerMovementInitial>().transform.position;

    /// <summary>
    /// Points the pointer at a point of the world, as the player does with the mouse.
    /// </summary>
    protected static void Point(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Run($"Mouse {screen.x} {screen.y}");
    }

    /// <summary>
    /// Walks the player straight to (x, z) at base speed, and stops.
    /// </summary>
    protected static void WalkTo(float x, float z)
    {
        Vector3 way = new Vector3(x, 1, z) - PlayerPosition;
        float distance = Vector3.Magnitude(way);
        Run($"Move {way.x / distance} {way.z / distance}", $"Wait {distance / 10}", "Move 0 0", "Wait 0.05");
    }

    /// <summary>
    /// Points at the target and fires bursts of the primary weapon until it is down.
    /// </summary>
    protected static void FireAt(Transform target, Func<bool> down)
    {
        for (int i = 0; i < 40 && !down(); i++)
        {
            Point(target.position - new Vector3(0, 1, 0));
            Run("Wait 0.05", "FireRight 1", "Wait 0.05", "FireRight 0", "Wait 0.5");
        }
    }

    /// <summary>
    /// Moves the objectives on as their own events do, until the given one is current.
    /// </summary>
    protected static void SkipToObjective(int index)
    {
        ObjectiveManager manager = Find<ObjectiveManager>();
        while (manager.objectives.IndexOf(manager.GetCurrentObjective()) < index)
        {
            manager.ProgressToNextObjective();
            Run("Wait 0.05");
        }
    }

    protected static string Saved(string file) => File.ReadAllText(Path.Combine("Data", file));
}
