// Stand-in for the rest of the engine that the scripts call (UnityEngine, UnityEngine.Events): the
// log, the pointer and cursor, quitting, JSON, curves, renderers, particles, sprites and events.
// Nothing is drawn and no sound is played.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writes the message to standard output.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Draws nothing: there is no screen to draw on.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Input
    {
        /// <summary>
        /// The pointer in screen pixels from the bottom left; the host sets it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// Set once Quit is called, for the host to end the program.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit() => quitRequested = true;
    }

    /// <summary>
    /// Public fields to and from JSON.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// A curve through its keys, linear between them and flat past both ends; an empty one is 0.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Shows nothing: there is no renderer.
        /// </summary>
        public void Play()
        {
        }
    }

    /// <summary>
    /// A picture, known here by its name alone.
    /// </summary>
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}
