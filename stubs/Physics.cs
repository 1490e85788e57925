// Stand-in for the engine's physics and camera (UnityEngine): colliders as axis-aligned shapes
// around their object's position, trigger messages, ray casts, sphere overlaps, and a perspective
// camera on a 1920 x 1080 screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>
    /// A box of the given size, centred at center from its object's position, not turned with it.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Has no shape here: it never touches anything.
    /// </summary>
    public class CapsuleCollider : Collider
    {
    }

    /// <summary>
    /// Has no shape here: it never touches anything.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
    }

    /// <summary>
    /// A set of layers, one bit a layer.
    /// </summary>
    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The nearest collider that the ray enters within maxDistance, on a layer of layerMask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            float nearest = maxDistance;
            bool hit = false;
            foreach (Collider collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                float distance = Distance(collider, ray);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hit = true;
                }
            }
            hitInfo = new RaycastHit { point = hit ? ray.origin + ray.direction * nearest : Vector3.zero };
            return hit;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, ~0);

        /// <summary>
        /// Fills results with the colliders on a layer of layerMask that the sphere touches, triggers
        /// too, and returns how many it wrote.
        /// </summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ~0)
        {
            int count = 0;
            foreach (Collider collider in Colliders())
            {
                if (count == results.Length) break;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (SphereTouches(collider, position, radius)) results[count++] = collider;
            }
            return count;
        }

        /// <summary>
        /// Finds the pairs of enabled colliders on two active objects that overlap, one of them a
        /// trigger, then sends OnTriggerEnter, OnTriggerStay or OnTriggerExit to every behaviour on
        /// both objects, with the other's collider.
        /// </summary>
        internal static void SendTriggers()
        {
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a, b)) now.Add((a, b));
                }
            }
            List<(string, Collider, Collider)> messages = new List<(string, Collider, Collider)>();
            foreach ((Collider, Collider) pair in now) messages.Add((touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.Item1, pair.Item2));
            foreach ((Collider, Collider) pair in touching)
            {
                if (!now.Contains(pair)) messages.Add(("OnTriggerExit", pair.Item1, pair.Item2));
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((string message, Collider a, Collider b) in messages)
            {
                Engine.SendToObject(a.gameObject, message, b);
                Engine.SendToObject(b.gameObject, message, a);
            }
        }

        private static List<Collider> Colliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Component component in Engine.components)
            {
                if (component is Collider collider && collider.enabled && !collider.destroyed && (collider is BoxCollider || collider is SphereCollider) && Engine.InScene(collider.gameObject))
                {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }

        private static void Box(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            Vector3 centre = box.transform.position + box.center;
            min = centre - box.size / 2;
            max = centre + box.size / 2;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sphere) return SphereTouches(b, sphere.transform.position, sphere.radius);
            if (b is SphereCollider other) return SphereTouches(a, other.transform.position, other.radius);
            Box((BoxCollider)a, out Vector3 minA, out Vector3 maxA);
            Box((BoxCollider)b, out Vector3 minB, out Vector3 maxB);
            return minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z;
        }

        private static bool SphereTouches(Collider collider, Vector3 centre, float radius)
        {
            if (collider is SphereCollider sphere) return Vector3.Distance(sphere.transform.position, centre) <= sphere.radius + radius;
            Box((BoxCollider)collider, out Vector3 min, out Vector3 max);
            Vector3 closest = new Vector3(Mathf.Clamp(centre.x, min.x, max.x), Mathf.Clamp(centre.y, min.y, max.y), Mathf.Clamp(centre.z, min.z, max.z));
            return Vector3.Distance(closest, centre) <= radius;
        }

        /// <summary>
        /// How far along the ray it enters the collider, or -1 when it misses or starts inside.
        /// </summary>
        private static float Distance(Collider collider, Ray ray)
        {
            if (collider is SphereCollider sphere)
            {
                Vector3 toCentre = sphere.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float squared = sphere.radius * sphere.radius - (toCentre.sqrMagnitude - along * along);
                return squared < 0 ? -1 : along - MathF.Sqrt(squared);
            }
            Box((BoxCollider)collider, out Vector3 min, out Vector3 max);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z }, high = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis]) return -1;
                    continue;
                }
                float t1 = (low[axis] - origin[axis]) / direction[axis], t2 = (high[axis] - origin[axis]) / direction[axis];
                enter = MathF.Max(enter, MathF.Min(t1, t2));
                exit = MathF.Min(exit, MathF.Max(t1, t2));
            }
            return enter <= exit && enter >= 0 ? enter : -1;
        }
    }

    /// <summary>
    /// A perspective camera with a vertical field of view of 60 degrees.
    /// </summary>
    public class Camera : Behaviour
    {
        private const float fieldOfView = 60;

        /// <summary>
        /// The camera on the active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Component component in Engine.components)
                {
                    if (component is Camera camera && camera.CompareTag("MainCamera") && Engine.InScene(camera.gameObject)) return camera;
                }
                return null;
            }
        }

        private static float Focal => Screen.height / 2f / MathF.Tan(fieldOfView / 2 * Mathf.Deg2Rad);

        /// <summary>
        /// Pixels from the bottom left of the screen, with z the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(view.x / view.z * Focal + Screen.width / 2f, view.y / view.z * Focal + Screen.height / 2f, view.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 view = new Vector3((pos.x - Screen.width / 2f) / Focal, (pos.y - Screen.height / 2f) / Focal, 1);
            return new Ray(transform.position, transform.rotation * view);
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
