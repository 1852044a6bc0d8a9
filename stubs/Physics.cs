// Stand-in for the engine's 2D and 3D physics (plain bodies, box and circle shapes, no gravity; a 2D box body bounces off a box without a body, nothing else does), written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Forces add up and act at the next fixed step with the mass of that moment.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        [NonSerialized] Vector2 _force;

        public void AddForce(Vector2 force) => _force += force;

        internal void Step(float dt)
        {
            velocity += _force / mass * dt;
            _force = Vector2.zero;
            if (velocity != Vector2.zero)
            {
                transform.position += (Vector3)(velocity * dt);
            }
            if (angularVelocity != 0)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
            }
        }
    }

    // A collider's shape in world space: a box (centre, unit axes, half sizes) or a circle (centre, radius).
    internal struct Shape2D
    {
        public Vector2 c, ax, ay;
        public float hx, hy, r;
        public bool round;

        Vector2 Local(Vector2 p) => new Vector2(Vector2.Dot(p - c, ax), Vector2.Dot(p - c, ay));

        // Distance from p to the box (a circle is a box of no size), 0 inside.
        public float Dist(Vector2 p)
        {
            Vector2 l = Local(p);
            return new Vector2(MathF.Max(MathF.Abs(l.x) - hx, 0), MathF.Max(MathF.Abs(l.y) - hy, 0)).magnitude;
        }

        public float Half(Vector2 axis) => hx * MathF.Abs(Vector2.Dot(ax, axis)) + hy * MathF.Abs(Vector2.Dot(ay, axis));

        public static bool Overlap(Shape2D a, Shape2D b)
        {
            if (a.round || b.round)
            {
                return a.round ? b.Dist(a.c) < a.r + b.r : a.Dist(b.c) < a.r + b.r;
            }
            foreach (Vector2 l in new[] { a.ax, a.ay, b.ax, b.ay })
            {
                if (MathF.Abs(Vector2.Dot(b.c - a.c, l)) >= a.Half(l) + b.Half(l))
                {
                    return false;
                }
            }
            return true;
        }

        // The shortest move (direction times depth) that takes box b out of box a: along the axis of least overlap.
        public static Vector2 Push(Shape2D a, Shape2D b)
        {
            Vector2 push = Vector2.zero;
            float least = float.PositiveInfinity;
            foreach (Vector2 l in new[] { a.ax, a.ay, b.ax, b.ay })
            {
                float d = Vector2.Dot(b.c - a.c, l), depth = a.Half(l) + b.Half(l) - MathF.Abs(d);
                if (depth < least)
                {
                    least = depth;
                    push = (d < 0 ? -l : l) * depth;
                }
            }
            return push;
        }

        // Distance along the ray (unit direction) to the shape, 0 when the origin is inside, -1 on a miss.
        public float Ray(Vector2 origin, Vector2 dir)
        {
            Vector2 p = Local(origin), v = new Vector2(Vector2.Dot(dir, ax), Vector2.Dot(dir, ay));
            if (round)
            {
                float b = Vector2.Dot(p, v), k = p.sqrMagnitude - r * r, disc = b * b - k;
                return k <= 0 ? 0 : disc < 0 || b > 0 ? -1 : -b - MathF.Sqrt(disc);
            }
            float t0 = 0, t1 = float.PositiveInfinity;
            return Slab(p.x, v.x, hx, ref t0, ref t1) && Slab(p.y, v.y, hy, ref t0, ref t1) ? t0 : -1;
        }

        static bool Slab(float p, float v, float h, ref float t0, ref float t1)
        {
            if (MathF.Abs(v) < 1e-9f)
            {
                return MathF.Abs(p) <= h;
            }
            float a = (-h - p) / v, b = (h - p) / v;
            t0 = MathF.Max(t0, MathF.Min(a, b));
            t1 = MathF.Min(t1, MathF.Max(a, b));
            return t0 <= t1;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        // Every layer meets every other here, so only excludeLayers can stop a contact.
        public LayerMask includeLayers;
        public LayerMask excludeLayers;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // Position, z rotation and scale of the transform (the 2D part only).
        internal Shape2D Shape()
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            float a = t.rotation.eulerAngles.z * Mathf.Deg2Rad;
            var s = new Shape2D { ax = new Vector2(MathF.Cos(a), MathF.Sin(a)), ay = new Vector2(-MathF.Sin(a), MathF.Cos(a)) };
            s.c = (Vector2)t.position + s.ax * (offset.x * scale.x) + s.ay * (offset.y * scale.y);
            Size(ref s, scale);
            return s;
        }

        internal abstract void Size(ref Shape2D s, Vector3 scale);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void Size(ref Shape2D s, Vector3 scale)
        {
            s.hx = MathF.Abs(size.x * scale.x) / 2;
            s.hy = MathF.Abs(size.y * scale.y) / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void Size(ref Shape2D s, Vector3 scale)
        {
            s.r = radius * MathF.Max(MathF.Abs(scale.x), MathF.Abs(scale.y));
            s.round = true;
        }
    }

    /// <summary>
    /// Carries no data, unlike Unity's Collision2D, which gives the other collider, the contact
    /// points and the relative velocity.
    /// </summary>
    public class Collision2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>(Pairs.Same);

        sealed class Pairs : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public static readonly Pairs Same = new Pairs();
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        static List<Collider2D> Enabled() => Engine.Live<Collider2D>().Where(c => c.enabled).ToList();

        static bool InMask(int mask, Collider2D c) => ((mask >> c.gameObject.layer) & 1) != 0;

        /// <summary>
        /// Checks no layers, so it hits every enabled collider, while Unity's Raycast by default
        /// skips colliders on the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var hit = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero)
            {
                return hit;
            }
            foreach (Collider2D c in Enabled())
            {
                float t = c.Shape().Ray(origin, dir);
                if (t >= 0 && t < distance)
                {
                    distance = t;
                    hit = new RaycastHit2D { collider = c, point = origin + dir * t };
                }
            }
            return hit;
        }

        /// <summary>
        /// A mask of -1 takes every layer, while Unity's default for this call is the default
        /// raycast layers, which leave out Ignore Raycast.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            var probe = new Shape2D { c = point, ax = Vector2.right, ay = Vector2.up, r = radius, round = true };
            return Enabled().Where(c => InMask(layerMask, c) && Shape2D.Overlap(c.Shape(), probe)).ToArray();
        }

        // The enabled collider under the point; the last created wins.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            List<Collider2D> all = Enabled();
            for (int i = all.Count - 1; i >= 0; i--)
            {
                Shape2D s = all[i].Shape();
                if (s.Dist(point) <= s.r)
                {
                    return all[i];
                }
            }
            return null;
        }

        // Moves the bodies, bounces them off colliders without a body, then tells both sides of each pair that started touching (one side with a body).
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                body.Step(dt);
            }
            List<Collider2D> cols = Enabled();
            List<Shape2D> shapes = cols.ConvertAll(c => c.Shape());
            List<Rigidbody2D> bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var now = new HashSet<(Collider2D, Collider2D)>(Pairs.Same);
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // There is no isTrigger here, so every overlapping pair counts as a collision,
                    // while Unity sends trigger messages instead of OnCollisionEnter2D for trigger
                    // colliders.
                    if (ReferenceEquals(bodies[i], bodies[j]) || InMask(a.excludeLayers, b) || InMask(b.excludeLayers, a)
                        || !Shape2D.Overlap(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    if ((bodies[i] == null) != (bodies[j] == null) && !shapes[i].round && !shapes[j].round)
                    {
                        bool first = bodies[i] != null;
                        Bounce(first ? bodies[i] : bodies[j], first ? shapes[j] : shapes[i], first ? shapes[i] : shapes[j]);
                    }
                    now.Add((a, b));
                    if (!_touching.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            _touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Enter(a);
                Enter(b);
            }
        }

        // A body that hits a collider without one is moved out of the overlap and its velocity reflected along the contact normal.
        static void Bounce(Rigidbody2D body, Shape2D wall, Shape2D self)
        {
            Vector2 push = Shape2D.Push(wall, self), n = push.normalized;
            body.transform.position += (Vector3)push;
            if (Vector2.Dot(body.velocity, n) < 0)
            {
                // The velocity is mirrored in full, as if perfectly bouncy, while in Unity a
                // collider with no physics material has bounciness 0, so the body would not
                // rebound.
                body.velocity -= 2 * Vector2.Dot(body.velocity, n) * n;
            }
        }

        static void Enter(Collider2D self)
        {
            var collision = new Collision2D();
            Engine.Send(self.gameObject, "OnCollisionEnter2D", collision);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Engine.Send(body.gameObject, "OnCollisionEnter2D", collision);
            }
        }
    }

    // 3D body for the dice: moves and turns with damping, no gravity, and stops dead once slow.
    public class Rigidbody : Component
    {
        /// <summary>
        /// Damping and inertia are fixed here, while Unity's Rigidbody takes drag and angularDrag
        /// fields and works out the inertia tensor from its colliders and mass.
        /// </summary>
        const float Damping = 2.5f, Inertia = 0.004f, Rest = 0.05f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        [NonSerialized] Vector3 _force;
        [NonSerialized] Vector3 _torque;

        public void AddForce(Vector3 force) => _force += force;
        public void AddTorque(Vector3 torque) => _torque += torque;

        internal void Step(float dt)
        {
            Vector3 force = _force, torque = _torque;
            _force = _torque = Vector3.zero;
            if (isKinematic)
            {
                return;
            }
            float keep = MathF.Max(0, 1 - Damping * dt);
            // No mass is read, so a force acts as it would on Unity's default mass of 1.
            velocity = (velocity + force * dt) * keep;
            angularVelocity = (angularVelocity + torque / Inertia * dt) * keep;
            if (velocity.magnitude < Rest && angularVelocity.magnitude < Rest)
            {
                velocity = angularVelocity = Vector3.zero;
                return;
            }
            transform.position += velocity * dt;
            transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                body.Step(dt);
            }
        }
    }
}
