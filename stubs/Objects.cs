// Stand-in for the engine's object model (UnityEngine): objects, game objects, components,
// behaviours, transforms, coroutines and the inspector attributes. The frame loop that drives them
// is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false.
    /// </summary>
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the object with its children and components into the loaded scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Engine.Copy(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Copy(original, parent);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Engine.Copy(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Destroys a game object with its children, or one component, at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>
        /// The first component of type T among the loaded scene's active objects.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component component in Engine.components)
            {
                if (component is T found && Engine.InScene(component.gameObject)) return found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool active = true;

        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Makes an object in the loaded scene, or in the scene being built.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            Engine.objects.Add(this);
            Engine.Attach(this, new Transform());
        }

        public Transform transform { get; internal set; }
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Shows or hides the object and its children. Hiding stops their coroutines; showing wakes
        /// the behaviours that never had Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.AwakeTree(this);
            else Engine.StopInactiveCoroutines();
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed) return found;
            }
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Engine.Attach(this, component);
            if (component is MonoBehaviour behaviour && !Engine.building && inScene && activeInHierarchy) Engine.Awake(behaviour);
            return component;
        }
    }

    public class Component : Object
    {
        internal long order;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of every script. The engine sends it its messages by name (see Engine).
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield at once, then on from frame to frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        /// <summary>
        /// Calls the named method of this script after the given scaled time.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.scaledTime + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    /// <summary>
    /// Position and rotation relative to the parent; the world values apply the parent's (no scale).
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.rotation * localPosition + parent.position; }
            set { localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent is null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>
        /// Turns by the Euler angles, in degrees, about the object's own axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            this.parent?.children.Remove(this);
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                Engine.SetInScene(gameObject, parent.gameObject.inScene);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// Hands this transform's place, pose and children to its replacement.
        /// </summary>
        internal void MoveTo(Transform replacement)
        {
            replacement.localPosition = localPosition;
            replacement.localRotation = localRotation;
            replacement.parent = parent;
            if (parent != null) parent.children[parent.children.IndexOf(this)] = replacement;
            foreach (Transform child in children)
            {
                child.parent = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            parent = null;
        }
    }

    /// <summary>
    /// The transform of a UI element; its position is in screen pixels.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }
    }

    /// <summary>
    /// A running routine, as StartCoroutine returns it.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double scaledDue;
        internal double realDue;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    /// <summary>
    /// Yielded by a coroutine to wait for scaled time.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Yielded by a coroutine to wait for unscaled time.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    /// <summary>
    /// Marks a private field for the engine to keep and copy.
    /// </summary>
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Base of the inspector's drawing attributes; they change nothing at run time.
    /// </summary>
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class HideInInspector : Attribute
    {
    }
}
