// Stand-in of the Unity engine (not the real one): axis-aligned box colliders, raycasts, rigid bodies with
// gravity and forces, the ground rule for static boxes, and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The box, in the object's local units, around its position.</summary>
        public Vector3 center, size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, b = Vector3.Scale(size, s);
                // Only the position and lossyScale shape this box, so rotation is ignored, unlike
                // Unity, whose bounds enclose the collider as rotated.
                return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(b.x), Math.Abs(b.y), Math.Abs(b.z)));
            }
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r)
                        return r;
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Physics.Hit(bounds, ray.origin, ray.direction, maxDistance, out float distance))
                return false;
            hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.origin + ray.direction * distance };
            return true;
        }
    }

    public class BoxCollider : Collider { }

    /// <summary>The same box shape as a BoxCollider.</summary>
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity, centerOfMass;
        public bool isKinematic;
        internal Vector3 force;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// This always returns the body's linear velocity, unlike Unity, which adds the spin at the
        /// given point from the angular velocity.
        /// </summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity;
        /// <summary>Taken as a force at the centre.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => this.force += force;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        const float Touch = 0.01f;

        /// <summary>The nearest enabled collider on an active object whose layer is in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            // The default mask of -1 includes every layer, unlike Unity, whose default leaves out
            // the Ignore Raycast layer.
            hitInfo = default;
            var ray = new Ray(origin, direction);
            foreach (Collider c in Engine.Live<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit hit, maxDistance)
                    && (hitInfo.collider is null || hit.distance < hitInfo.distance))
                    hitInfo = hit;
            return hitInfo.collider is not null;
        }

        /// <summary>The slab test; a ray that starts inside the box, or runs along a face, does not hit it.</summary>
        internal static bool Hit(Bounds box, Vector3 origin, Vector3 direction, float max, out float distance)
        {
            distance = 0;
            Vector3 min = box.min, top = box.max;
            double near = 0, far = max;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= origin[i] > min[i] && origin[i] < top[i];
                if (Math.Abs(direction[i]) < 1e-9)
                {
                    if (origin[i] <= min[i] || origin[i] >= top[i])
                        return false; // parallel to this axis and outside, or grazing a face
                    continue;
                }
                double a = (min[i] - origin[i]) / direction[i], b = (top[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
                if (near > far)
                    return false;
            }
            distance = (float)near;
            return !inside && far > 1e-5; // a ray that leaves from a face does not hit it
        }

        static bool Overlap(Bounds a, Bounds b, float margin)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] > b.max[i] + margin || b.min[i] > a.max[i] + margin)
                    return false;
            return true;
        }

        /// <summary>Moves the bodies, keeps them on static ground, and sends the contact messages.</summary>
        internal static void Step(float dt)
        {
            var colliders = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += (gravity + body.force / body.mass) * dt;
                    body.position += body.velocity * dt;
                    Collider own = body.GetComponent<Collider>();
                    foreach (Collider ground in colliders)
                        if (own is not null && ground.gameObject.isStatic && !ground.isTrigger && Overlap(own.bounds, ground.bounds, -1e-4f))
                        {
                            body.position += new Vector3(0, ground.bounds.max.y - own.bounds.min.y, 0);
                            body.velocity = new Vector3(body.velocity.x, Math.Max(0, body.velocity.y), body.velocity.z);
                        }
                }
                body.force = Vector3.zero;
            }

            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            // Only the enter and exit messages of the pairs found here are sent, unlike Unity,
            // which also sends Stay messages on every step while a contact lasts.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((bodies[i] is not null || bodies[j] is not null) && !ReferenceEquals(bodies[i], bodies[j]) && Overlap(boxes[i], boxes[j], Touch))
                        now.Add(colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));
            var started = now.Where(p => !contacts.Contains(p)).ToList();
            var ended = contacts.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var (a, b) in started)
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision(b));
                    Tell(b, "OnCollisionEnter", new Collision(a));
                }
            // A pair that includes a trigger gets no message when it separates, unlike Unity,
            // which sends OnTriggerExit.
            foreach (var (a, b) in ended)
                if (!a.isTrigger && !b.isTrigger)
                {
                    Tell(a, "OnCollisionExit", new Collision(b));
                    Tell(b, "OnCollisionExit", new Collision(a));
                }
        }

        /// <summary>Contact messages reach disabled behaviours too, as in Unity.</summary>
        static void Tell(Collider to, string message, object arg)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.awoken && !b.destroyed)
                    b.Send(message, arg);
        }
    }
}
