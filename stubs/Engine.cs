// Stand-in for the engine's player loop (UnityEngine): the host's side of the engine. The host
// registers its scenes, starts one, plays frames and makes prefabs here; Inspector sets the fields
// that a scene file would. Time and the scene manager are here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Plays the scripts as the engine does: Awake, Start, triggers, Update, coroutines and Invoke
    /// timers, LateUpdate, then the end-of-frame destroys and scene load.
    /// </summary>
    public static class Engine
    {
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static int? pendingScene;
        private static long created;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static Scene activeScene;
        internal static bool building;
        internal static int frame;
        internal static double scaledTime;
        internal static double realTime;

        /// <summary>
        /// Registers a scene: its build index, its name and the code that builds it.
        /// </summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        /// <summary>
        /// Starts the game afresh in the given scene: the clock, time scale, cursor, pointer and
        /// quit flag are reset.
        /// </summary>
        public static void Start(int buildIndex)
        {
            frame = 0;
            scaledTime = realTime = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Application.quitRequested = false;
            pendingScene = null;
            Load(buildIndex);
        }

        /// <summary>
        /// Makes an object that belongs to no scene: it gets no messages, is never found and never
        /// collides. Instantiate puts its copies into the loaded scene.
        /// </summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, false);

        /// <summary>
        /// Plays one frame of the given length in seconds.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            scaledTime += Time.deltaTime;
            realTime += seconds;
            Time.time = (float)scaledTime;

            RunStarts();
            Physics.SendTriggers();
            SendToStarted("Update");
            RunCoroutines();
            SendToStarted("LateUpdate");

            foreach (Object obj in destroyQueue.ToArray()) Remove(obj);
            destroyQueue.Clear();
            if (pendingScene is int next)
            {
                pendingScene = null;
                Load(next);
            }
        }

        internal static void LoadAtEndOfFrame(int buildIndex) => pendingScene = buildIndex;

        internal static int IndexOf(string sceneName)
        {
            foreach (KeyValuePair<int, (string name, Action build)> scene in scenes)
            {
                if (scene.Value.name == sceneName) return scene.Key;
            }
            throw new ArgumentException("Scene '" + sceneName + "' is not registered");
        }

        /// <summary>
        /// Replaces the loaded scene: all its objects are destroyed, then the new one is built, and
        /// only then awoken, so that the builder's field values are in place.
        /// </summary>
        private static void Load(int buildIndex)
        {
            foreach (GameObject obj in objects)
            {
                obj.destroyed = true;
                foreach (Component component in obj.components) component.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Physics.touching.Clear();

            (string name, Action build) scene = scenes[buildIndex];
            activeScene = new Scene(scene.name, buildIndex);
            building = true;
            try
            {
                scene.build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject obj in objects.ToArray())
            {
                if (obj.transform.parent is null) AwakeTree(obj);
            }
        }

        internal static bool InScene(GameObject obj) => !obj.destroyed && obj.inScene && obj.activeInHierarchy;

        private static bool Live(Behaviour behaviour) => !behaviour.destroyed && behaviour.enabled && InScene(behaviour.gameObject);

        private static MonoBehaviour[] Behaviours() => components.OfType<MonoBehaviour>().ToArray();

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && Live(behaviour)) Send(behaviour, message);
            }
        }

        /// <summary>
        /// Sends a message with its argument to every live behaviour of an object.
        /// </summary>
        internal static void SendToObject(GameObject obj, string message, object arg)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && Live(behaviour)) Send(behaviour, message, arg);
            }
        }

        /// <summary>
        /// Gives a component to an object, filling its null serialized fields as the engine's loader
        /// does. A transform takes the place of the object's current one.
        /// </summary>
        internal static void Attach(GameObject obj, Component component)
        {
            component.gameObject = obj;
            component.order = ++created;
            if (component is Transform transform)
            {
                if (obj.transform is Transform old)
                {
                    old.MoveTo(transform);
                    old.destroyed = true;
                    obj.components[obj.components.IndexOf(old)] = transform;
                    components.Remove(old);
                }
                else
                {
                    obj.components.Add(transform);
                }
                obj.transform = transform;
            }
            else
            {
                FillNulls(component);
                obj.components.Add(component);
            }
            components.Add(component);
        }

        internal static void SetInScene(GameObject obj, bool inScene)
        {
            obj.inScene = inScene;
            foreach (Transform child in obj.transform.children) SetInScene(child.gameObject, inScene);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        /// <summary>
        /// Awakes the behaviours of an object and its children that are now active and never had
        /// Awake; while a scene is being built, that waits until it is whole.
        /// </summary>
        internal static void AwakeTree(GameObject obj)
        {
            if (building || !InScene(obj)) return;
            foreach (Component component in obj.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !component.destroyed) Awake(behaviour);
            }
            foreach (Transform child in obj.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        /// <summary>
        /// Calls Start on every live behaviour that was awoken and not yet started, including those
        /// made by another's Start.
        /// </summary>
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    if (behaviour.awoken && !behaviour.started && Live(behaviour))
                    {
                        behaviour.started = true;
                        any = true;
                        Send(behaviour, "Start");
                    }
                }
            }
        }

        /// <summary>
        /// Sends a message as the engine does: the method of that name on the script's own type,
        /// else on its base types, public or private; only the first found is called. An exception
        /// is written to standard error and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = Method(behaviour.GetType(), message, args.Length);
            if (method is null) return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        private static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found is null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            methods[(type, name, parameters)] = found;
            return found;
        }

        /// <summary>
        /// Runs a coroutine to its next yield and notes what it waits for.
        /// </summary>
        internal static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                coroutine.done = true;
                return;
            }
            object wait = coroutine.routine.Current;
            coroutine.frame = frame;
            coroutine.scaledDue = wait is WaitForSeconds scaled ? scaledTime + scaled.seconds : 0;
            coroutine.realDue = wait is WaitForSecondsRealtime real ? realTime + real.seconds : 0;
        }

        private static void RunCoroutines()
        {
            const double early = 1e-6;
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && !coroutine.owner.destroyed && coroutine.frame < frame
                    && scaledTime + early >= coroutine.scaledDue && realTime + early >= coroutine.realDue)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);

            foreach ((MonoBehaviour owner, string method, double due) invoke in invokes.ToArray())
            {
                if (scaledTime + early < invoke.due) continue;
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed) Send(invoke.owner, invoke.method);
            }
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (!coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) Remove(child.gameObject);
                gameObject.transform.SetParent(null, true);
                foreach (Component component in gameObject.components.ToArray()) Remove(component);
                gameObject.destroyed = true;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                components.Remove(component);
            }
        }

        /// <summary>
        /// Copies an object with its children and components into the loaded scene, keeping its
        /// local pose under the new parent. Serialized fields are copied, and references into the
        /// copied hierarchy point at the copy.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, copies);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, copies);
            }
            copy.transform.SetParent(parent, false);
            AwakeTree(copy);
            return copy;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name, true) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            foreach (Component component in original.components)
            {
                Component clone = component is Transform && !(component is RectTransform) ? copy.transform
                    : (Component)Activator.CreateInstance(component.GetType(), true);
                if (clone != copy.transform) Attach(copy, clone);
                copies[component] = clone;
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// The fields that the engine keeps: public or [SerializeField], not static, on the type and
        /// its bases.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly) yield return field;
                }
            }
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType())) field.SetValue(to, CopyValue(field.GetValue(from), copies));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return copies.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), copies), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, copies));
                    return newList;
            }
            if (!IsSerializableClass(value.GetType())) return value;
            object newValue = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, newValue, copies);
            return newValue;
        }

        private static bool IsSerializableClass(Type type) => type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;

        /// <summary>
        /// Fills each null serialized field of a serializable class, event, curve, list or array
        /// type with a new empty one, as the engine's loader does.
        /// </summary>
        private static void FillNulls(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) != null) continue;
                if (type.IsArray) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(target, Activator.CreateInstance(type));
                else if (IsSerializableClass(type))
                {
                    object value = Activator.CreateInstance(type, true);
                    FillNulls(value);
                    field.SetValue(target, value);
                }
            }
        }
    }

    /// <summary>
    /// Sets and reads serialized fields by name, as a scene file does; a dotted path reaches into a
    /// serializable class, and a string sets an enum by its name.
    /// </summary>
    public static class Inspector
    {
        /// <summary>
        /// Sets pairs of field path and value: Set(weapon, "damage", 10f, "wpnObj.target", aim).
        /// </summary>
        public static void Set(object target, params object[] pathsAndValues)
        {
            for (int i = 0; i < pathsAndValues.Length; i += 2)
            {
                string[] path = ((string)pathsAndValues[i]).Split('.');
                object owner = target;
                for (int j = 0; j < path.Length - 1; j++) owner = Field(owner, path[j]).GetValue(owner);
                FieldInfo field = Field(owner, path[^1]);
                object value = pathsAndValues[i + 1];
                field.SetValue(owner, value is string name && field.FieldType.IsEnum ? Enum.Parse(field.FieldType, name) : value);
            }
        }

        public static T Get<T>(object target, string path)
        {
            object value = target;
            foreach (string name in path.Split('.')) value = Field(value, name).GetValue(value);
            return (T)value;
        }

        private static FieldInfo Field(object owner, string name)
        {
            return Engine.SerializedFields(owner.GetType()).FirstOrDefault(f => f.Name == name)
                ?? throw new ArgumentException(owner.GetType().Name + " has no serialized field " + name);
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame's length times timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }

        /// <summary>
        /// Scaled time since the start.
        /// </summary>
        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }

        public GameObject[] GetRootGameObjects() => Engine.objects.Where(o => o.inScene && o.transform.parent is null).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;

        /// <summary>
        /// Replaces the loaded scene at the end of the frame.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Engine.LoadAtEndOfFrame(Engine.IndexOf(sceneName));

        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.LoadAtEndOfFrame(sceneBuildIndex);
    }
}
