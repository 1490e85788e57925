// The start: does the engine's part on the stand-in in stubs/. It registers the game's scenes,
// starts in "000 MainMenu", takes the player's input as typed commands, one a line, and prints the
// screen as text.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const float frameLength = 1f / 60;

    public static void Main()
    {
        Scenes.Register();
        Engine.Start(0);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Carries out one command; an unknown or malformed one is reported on standard error and
    /// skipped.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        bool press = words.Length == 2 && (words[1] == "1" || words[1] == "0");

        switch (words[0])
        {
            case "Move" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                Send("Move", new Vector2(x, y));
                break;
            case "Boost" or "FireRight" or "FireLeft" or "Activate" or "Pause" when press:
                Send(words[0], words[1] == "1" ? 1f : 0f);
                break;
            case "Mouse" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                Input.mousePosition = new Vector3(x, y, 0);
                break;
            case "Click" when words.Length == 2:
                Click(words[1]);
                break;
            case "Wait" when words.Length == 2 && Number(words[1], out float seconds):
                for (int i = 0; i < Mathf.RoundToInt(seconds / frameLength) && !Application.quitRequested; i++)
                {
                    Engine.RunFrame(frameLength);
                }
                break;
            case "Show" when words.Length == 1:
                Console.Write(Screen());
                break;
            default:
                Console.Error.WriteLine("Unknown or malformed command: " + line);
                break;
        }
    }

    private static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// Sends an Input System action through the player's PlayerInput; with no player, nothing
    /// happens.
    /// </summary>
    private static void Send(string action, object value)
    {
        PlayerInput input = UnityEngine.Object.FindObjectOfType<PlayerInput>();
        if (input) input.Send(action, value);
    }

    /// <summary>
    /// A UI button: calls the named public method of the loaded scene's MenuButtonFunctions.
    /// </summary>
    private static void Click(string name)
    {
        MenuButtonFunctions menu = UnityEngine.Object.FindObjectOfType<MenuButtonFunctions>();
        MethodInfo method = typeof(MenuButtonFunctions).GetMethod(name, Type.EmptyTypes);
        if (!menu || method == null)
        {
            Console.Error.WriteLine("No button " + name + " in this scene");
            return;
        }
        try
        {
            method.Invoke(menu, null);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
    }

    /// <summary>
    /// The screen as text: a header line, then each active object of the scene in hierarchy
    /// order, with its position and what it shows.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.Append($"scene {SceneManager.GetActiveScene().name} | time {Time.time:0.00} | timeScale {Time.timeScale:0.##} | cursor {Cursor.lockState} visible {Cursor.visible}\n");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Describe(screen, root.transform, 0);
        }
        return screen.ToString();
    }

    private static void Describe(StringBuilder screen, Transform transform, int depth)
    {
        if (!transform.gameObject.activeSelf) return;
        Vector3 p = transform.position;
        screen.Append(' ', depth * 2).Append($"{transform.name} ({Tidy(p.x)}, {Tidy(p.y)}, {Tidy(p.z)})");
        if (transform.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text && text.enabled)
        {
            screen.Append(" text \"").Append(text.text.Replace("\n", "\\n").Replace("\t", "\\t")).Append('"');
        }
        if (transform.GetComponent<Slider>() is Slider slider) screen.Append($" value {slider.value:0.00}");
        if (transform.GetComponent<Image>() is Image image)
        {
            screen.Append($" sprite {(image.sprite ? image.sprite.name : "none")} rotation {Tidy(transform.localRotation.eulerAngles.z)}");
        }
        screen.Append('\n');
        for (int i = 0; i < transform.childCount; i++)
        {
            Describe(screen, transform.GetChild(i), depth + 1);
        }
    }

    /// <summary>
    /// One decimal, with no minus sign on a value that rounds to zero.
    /// </summary>
    private static string Tidy(float value) => (MathF.Round(value, 1) + 0f).ToString("0.0");
}
