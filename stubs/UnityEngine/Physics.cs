// Stand-in for the Unity engine's physics: plain rigid bodies with gravity and forces, sphere and
// box colliders that push each other apart, OnCollisionEnter, and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only the position flags exist here; Unity's enum also has FreezeRotationX, Y and Z and
    /// FreezeAll.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        [NonSerialized] internal Vector3 Force;

        public void AddForce(Vector3 force)
        {
            Force += force;
        }

        /// <summary>
        /// Pushes away from the position, with the full force at the centre falling off to none at
        /// the radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            // With a radius of 0 no force reaches a body away from the centre here, whereas Unity
            // applies the full force at any distance when the radius is 0.
            var offset = transform.position - explosionPosition;
            var distance = offset.magnitude;
            if (distance > explosionRadius) return;
            Force += offset.normalized * explosionForce * (1 - distance / explosionRadius);
        }

        internal bool Moves
        {
            get { return (constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition; }
        }
    }

    public abstract class Collider : Component
    {
        internal float InverseMass
        {
            get
            {
                var body = rigidbody;
                return body != null && body.Moves ? 1 / Math.Max(body.mass, 0.001f) : 0;
            }
        }

        /// <summary>
        /// For both shapes a ray that starts inside the collider hits it at distance 0 here, while
        /// Unity's raycasts do not report colliders that contain the ray's origin.
        /// </summary>
        internal abstract bool Raycast(Ray ray, out float distance);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                // Only the x and y scale enter the radius here; Unity scales a sphere collider by
                // the largest of all three axes.
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            var m = ray.origin - transform.position;
            var b = Vector3.Dot(m, ray.direction);
            var c = Vector3.Dot(m, m) - WorldRadius * WorldRadius;
            var discriminant = b * b - c;
            distance = Math.Max(0, -b - (float)Math.Sqrt(Math.Max(discriminant, 0)));
            return discriminant >= 0 && (c <= 0 || b <= 0);
        }
    }

    /// <summary>
    /// A box turned with its object.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3 HalfSize { get { return Vector3.Scale(size, transform.lossyScale) / 2; } }

        internal Vector3 ToLocal(Vector3 point) { return transform.rotation.inverse * (point - transform.position); }

        internal override bool Raycast(Ray ray, out float distance)
        {
            var origin = ToLocal(ray.origin);
            var direction = transform.rotation.inverse * ray.direction;
            var half = HalfSize;
            float near = 0, far = float.MaxValue;
            var o = new[] { origin.x, origin.y, origin.z };
            var d = new[] { direction.x, direction.y, direction.z };
            var h = new[] { half.x, half.y, half.z };
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-6f)
                {
                    if (Math.Abs(o[i]) > h[i]) near = float.MaxValue;
                    continue;
                }
                var t1 = (-h[i] - o[i]) / d[i];
                var t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    /// <summary>
    /// Only the other collider is carried; Unity's Collision also gives contact points, relative
    /// velocity, impulse and the other object.
    /// </summary>
    public class Collision
    {
        /// <summary>
        /// The other collider.
        /// </summary>
        public Collider collider { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        private const int Iterations = 4;
        private const float Friction = 0.6f;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            // All layers are searched here; Unity's overload without a mask uses
            // DefaultRaycastLayers, which leaves out the Ignore Raycast layer.
            return Raycast(ray, out hit, distance, -1);
        }

        /// <summary>
        /// The nearest collider of an active object on the layers of the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (var collider in Host.ActiveComponents().OfType<Collider>())
            {
                float d;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.Raycast(ray, out d)) continue;
                if (d <= distance && d < hit.distance) hit = new RaycastHit { transform = collider.transform, distance = d };
            }
            return hit.transform != null;
        }

        /// <summary>
        /// Moves the bodies, pushes overlapping colliders apart (static colliders and frozen bodies
        /// do not move), takes away the velocity into each contact, and sends OnCollisionEnter to
        /// both objects of each pair that starts to touch.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = Host.ActiveComponents().OfType<Collider>().ToList();
            var n = colliders.Count;
            var bodies = colliders.Select(i => i.rigidbody).ToArray();
            var inverseMasses = colliders.Select(i => i.InverseMass).ToArray();
            // Bodies are only moved, never turned: there is no angular velocity or torque, unlike
            // Unity's rigid bodies, which also spin from contacts.
            foreach (var body in bodies.Where(i => (object)i != null && i.Moves).Distinct())
            {
                body.velocity = (body.velocity + (gravity + body.Force / Math.Max(body.mass, 0.001f)) * dt) * Math.Max(0, 1 - body.drag * dt);
                body.transform.position += body.velocity * dt;
                body.Force = Vector3.zero;
            }
            var shapes = colliders.Select(i => new Shape(i)).ToArray();
            var touching = new HashSet<Tuple<Collider, Collider>>();
            // Contacts between moving bodies first, then those with static ones, so that a pile ends
            // up outside the walls.
            for (var pass = 0; pass < 2 * Iterations; pass++)
            {
                for (var i = 0; i < n; i++)
                for (var j = i + 1; j < n; j++)
                {
                    var ia = inverseMasses[i];
                    var ib = inverseMasses[j];
                    if ((ia == 0 || ib == 0) != (pass % 2 == 1)) continue;
                    var a = shapes[i];
                    var b = shapes[j];
                    var reach = a.Reach + b.Reach + 0.01f;
                    if (Math.Abs(a.Position.x - b.Position.x) > reach || Math.Abs(a.Position.y - b.Position.y) > reach) continue;
                    if (((object)bodies[i] == null && (object)bodies[j] == null) || ReferenceEquals(colliders[i].gameObject, colliders[j].gameObject)) continue;
                    Vector3 normal;
                    var depth = Contact(a, b, out normal);
                    if (depth < -0.01f) continue;
                    touching.Add(Tuple.Create(colliders[i], colliders[j]));
                    if (depth <= 0 || ia + ib <= 0) continue;
                    a.Position -= normal * depth * ia / (ia + ib);
                    b.Position += normal * depth * ib / (ia + ib);
                    var va = ia > 0 ? bodies[i].velocity : Vector3.zero;
                    var vb = ib > 0 ? bodies[j].velocity : Vector3.zero;
                    var approach = Vector3.Dot(vb - va, normal);
                    if (approach >= 0) continue;
                    // The push stops the approach; friction takes up to Friction times as much off
                    // the sliding.
                    var impulse = -approach / (ia + ib);
                    var slide = vb - va - normal * approach;
                    var push = normal * impulse + slide.normalized * -Math.Min(slide.magnitude / (ia + ib), Friction * impulse);
                    if (ia > 0) bodies[i].velocity = va - push * ia;
                    if (ib > 0) bodies[j].velocity = vb + push * ib;
                }
            }
            for (var i = 0; i < n; i++)
                if (inverseMasses[i] > 0) colliders[i].transform.position = shapes[i].Position;
            foreach (var pair in touching.Where(i => !_touching.Contains(i)).ToList())
            {
                pair.Item1.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = pair.Item2 });
                pair.Item2.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = pair.Item1 });
            }
            _touching = touching;
        }

        /// <summary>
        /// A collider's shape in the world, read once a step.
        /// </summary>
        private class Shape
        {
            public Vector3 Position;
            public readonly float Radius;
            public readonly Quaternion Rotation;
            public readonly Vector3 HalfSize;
            public readonly float Reach;

            public Shape(Collider collider)
            {
                Position = collider.transform.position;
                Rotation = collider.transform.rotation;
                var sphere = collider as SphereCollider;
                if (sphere != null)
                {
                    Radius = sphere.WorldRadius;
                    Reach = Radius;
                    return;
                }
                Radius = -1;
                HalfSize = ((BoxCollider)collider).HalfSize;
                Reach = HalfSize.magnitude;
            }
        }

        /// <summary>
        /// The depth of the overlap (negative: the gap) and the normal from a to b.
        /// </summary>
        private static float Contact(Shape a, Shape b, out Vector3 normal)
        {
            normal = Vector3.up;
            if (a.Radius >= 0 && b.Radius >= 0)
            {
                var offset = b.Position - a.Position;
                var distance = offset.magnitude;
                if (distance > 1e-5f) normal = offset / distance;
                return a.Radius + b.Radius - distance;
            }
            // Two boxes never collide here, unlike in Unity.
            if (a.Radius < 0 && b.Radius < 0) return -1;
            var depth = a.Radius < 0 ? SphereBox(b, a, out normal) : SphereBox(a, b, out normal);
            if (a.Radius >= 0) normal = -normal;
            return depth;
        }

        /// <summary>
        /// The normal points from the box to the sphere.
        /// </summary>
        private static float SphereBox(Shape sphere, Shape box, out Vector3 normal)
        {
            var centre = box.Rotation.inverse * (sphere.Position - box.Position);
            var half = box.HalfSize;
            var closest = new Vector3(Mathf.Clamp(centre.x, -half.x, half.x), Mathf.Clamp(centre.y, -half.y, half.y), Mathf.Clamp(centre.z, -half.z, half.z));
            var offset = centre - closest;
            var distance = offset.magnitude;
            if (distance > 1e-5f)
            {
                normal = box.Rotation * (offset / distance);
                return sphere.Radius - distance;
            }
            // The centre lies inside the box: out through the nearest face.
            var gapX = half.x - Math.Abs(centre.x);
            var gapY = half.y - Math.Abs(centre.y);
            var local = gapX < gapY ? new Vector3(Mathf.Sign(centre.x), 0, 0) : new Vector3(0, Mathf.Sign(centre.y), 0);
            normal = box.Rotation * local;
            return sphere.Radius + Math.Min(gapX, gapY);
        }
    }
}
