// Stand-in of Unity's physics queries (UnityEngine) over BoxColliders oriented and scaled with
// their transforms: ray casts, box overlaps, trigger enter/exit messages, OnMouseDown, layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance) { distance = 0; return false; }
        /// <summary>
        /// Colliders other than BoxCollider keep these bodies, so they are never hit by rays or
        /// found by overlaps here.
        /// </summary>
        internal virtual bool Overlaps(Vector3 center, Vector3 halfExtents, Quaternion rotation) { return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The box in world space: centre, axes and half extents along them.
        void World(out Vector3 worldCenter, out Vector3[] axes, out Vector3 half)
        {
            worldCenter = transform.TransformPoint(center);
            Quaternion r = transform.rotation;
            axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            Vector3 s = transform.lossyScale;
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        }

        // Slab test; a ray that starts inside the box does not hit it, as in Unity.
        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            World(out Vector3 c, out Vector3[] axes, out Vector3 half);
            float[] h = { half.x, half.y, half.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (h[i] <= 0) return false;
                float o = Vector3.Dot(origin - c, axes[i]), d = Vector3.Dot(direction, axes[i]);
                if (Math.Abs(d) < 1e-7f)
                {
                    if (Math.Abs(o) > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near <= 0) return false;
            distance = near;
            return true;
        }

        // Separating axis test between this box and another oriented box.
        internal override bool Overlaps(Vector3 otherCenter, Vector3 otherHalf, Quaternion otherRotation)
        {
            World(out Vector3 c, out Vector3[] a, out Vector3 ha);
            Vector3[] b = { otherRotation * Vector3.right, otherRotation * Vector3.up, otherRotation * Vector3.forward };
            float[] hA = { ha.x, ha.y, ha.z }, hB = { otherHalf.x, otherHalf.y, otherHalf.z };
            List<Vector3> tests = new List<Vector3>(a);
            tests.AddRange(b);
            foreach (Vector3 x in a)
            {
                foreach (Vector3 y in b) tests.Add(Vector3.Cross(x, y));
            }
            Vector3 between = otherCenter - c;
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-8f) continue;
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += hA[i] * Math.Abs(Vector3.Dot(a[i], axis));
                    rb += hB[i] * Math.Abs(Vector3.Dot(b[i], axis));
                }
                if (Math.Abs(Vector3.Dot(between, axis)) > ra + rb + 1e-5f) return false;
            }
            return true;
        }

        internal bool Overlaps(BoxCollider other)
        {
            other.World(out Vector3 c, out Vector3[] axes, out Vector3 half);
            return Overlaps(c, half, other.transform.rotation);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
        /// <summary>
        /// A hit with no collider throws NullReferenceException here, where Unity's property
        /// returns null (or the rigidbody's transform when there is one).
        /// </summary>
        public Transform transform { get { return collider.transform; } }
    }

    public struct LayerMask
    {
        static List<string> names;

        public int value;

        public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }
        public static implicit operator int(LayerMask mask) { return mask.value; }

        // Layer names from ProjectSettings/Layers.json, indexed by layer number.
        public static int NameToLayer(string layerName)
        {
            if (names == null)
            {
                // The names are read once and cached; a missing or malformed Layers.json makes the
                // first call throw, which Unity's lookup never does.
                names = JsonSerializer.Deserialize<List<string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.json")));
            }
            return names.IndexOf(layerName);
        }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders()
        {
            foreach (Component c in Engine.SceneComponents())
            {
                if (c is Collider collider && collider.enabled) yield return collider;
            }
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Colliders())
            {
                if (c.Raycast(origin, d, out float distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { distance = distance, point = origin + d * distance, collider = c });
                }
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(center, halfExtents, orientation)) found.Add(c);
            }
            return found.ToArray();
        }

        // Trigger enter and exit messages, sent to both objects, for each trigger that starts or
        // stops overlapping another collider.
        internal static void Simulate()
        {
            List<Collider> all = new List<Collider>(Colliders());
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            // Messages go out without Unity's need for a Rigidbody on either object, and no
            // OnTriggerStay is sent. Two overlapping triggers A and B form both pairs (A, B) and
            // (B, A), so each object gets every enter and exit twice, where Unity sends it once.
            foreach (Collider trigger in all)
            {
                if (!trigger.isTrigger || !(trigger is BoxCollider box)) continue;
                foreach (Collider other in all)
                {
                    if (other != trigger && other is BoxCollider otherBox && other.gameObject != trigger.gameObject && box.Overlaps(otherBox)) now.Add((trigger, other));
                }
            }
            foreach ((Collider trigger, Collider other) in now)
            {
                if (touching.Contains((trigger, other))) continue;
                Engine.SendToObject(trigger.gameObject, "OnTriggerEnter", other);
                Engine.SendToObject(other.gameObject, "OnTriggerEnter", trigger);
            }
            foreach ((Collider trigger, Collider other) in touching)
            {
                if (now.Contains((trigger, other)) || trigger.destroyed || other.destroyed) continue;
                Engine.SendToObject(trigger.gameObject, "OnTriggerExit", other);
                Engine.SendToObject(other.gameObject, "OnTriggerExit", trigger);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // OnMouseDown goes to the first collider under a click, seen from the enabled cameras.
        internal static void SendMouseDown()
        {
            if (!Input.GetMouseButtonDown(0)) return;
            // Cameras are tried in the order FindObjectsOfType returns them, and the first with
            // any hit wins; Unity goes through the cameras by depth.
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (!camera.enabled) continue;
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit[] hits = RaycastAll(ray);
                if (hits.Length == 0) continue;
                Array.Sort(hits, (x, y) => x.distance.CompareTo(y.distance));
                Engine.SendToObject(hits[0].collider.gameObject, "OnMouseDown", null);
                return;
            }
        }

        internal static void Reset() { touching.Clear(); }
    }
}
