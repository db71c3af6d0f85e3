// Stand-in for Unity's 2D physics, as far as the game needs it: bodies move by their velocity,
// every collider is a box, taken as the axis-aligned box around it in world space, triggers enter and exit between
// overlapping colliders when one side has a body, layers can ignore each other, and rays hit boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float gravityScale { get; set; } = 1;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            // Forces act at once in this stub: the velocity changes in this call, not in the next
            // physics step as in Unity, and a Force adds force / mass times one fixed step.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        /// <summary>The box in local units, before the transform's scale.</summary>
        internal virtual Vector2 LocalSize => Vector2.one;
        /// <summary>The world box around the collider's box as its transform turns and scales it.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 half = LocalSize / 2, min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
                foreach (var corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
                {
                    Vector2 p = transform.TransformPoint(offset + corner * half);
                    min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                    max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    /// <summary>Its box is the sprite's, as Unity builds the outline from the sprite.</summary>
    public class PolygonCollider2D : Collider2D
    {
        internal override Vector2 LocalSize
        {
            get
            {
                var sprite = GetComponent<SpriteRenderer>()?.sprite;
                return sprite == null ? Vector2.one : (Vector2)sprite.bounds.size;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> sIgnored = new HashSet<(int, int)>();
        static readonly HashSet<(Collider2D, Collider2D)> sTouching = new HashSet<(Collider2D, Collider2D)>();
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { sIgnored.Add((a, b)); sIgnored.Add((b, a)); }
            else { sIgnored.Remove((a, b)); sIgnored.Remove((b, a)); }
        }
        public static bool GetIgnoreLayerCollision(int a, int b) => sIgnored.Contains((a, b));

        static List<Collider2D> Colliders() => EngineHost.AllComponents().OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        /// <summary>One physics step: move the bodies, then send trigger enter and exit.</summary>
        internal static void Simulate(float dt)
        {
            var components = EngineHost.AllComponents().ToList();
            foreach (var body in components.OfType<Rigidbody2D>().Where(b => b.simulated && b.gameObject.activeInHierarchy))
            {
                if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity += gravity * body.gravityScale * dt;
                if (body.bodyType != RigidbodyType2D.Static && body.velocity != Vector2.zero)
                    body.transform.position += (Vector3)(body.velocity * dt);
            }

            var cols = components.OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Pairs where neither collider is a trigger are skipped, so solid colliders
                    // pass through each other and get no OnCollisionEnter2D, unlike Unity, which
                    // pushes them apart.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (sIgnored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            // Only enter and exit are sent; this stub sends no OnTriggerStay2D while a pair keeps
            // overlapping, unlike Unity.
            foreach (var pair in now.Where(p => !sTouching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter2D");
            foreach (var pair in sTouching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnTriggerExit2D");
            sTouching.Clear();
            sTouching.UnionWith(now);
        }

        static void Notify((Collider2D a, Collider2D b) p, string message)
        {
            Send(p.a, p.b, message);
            Send(p.b, p.a, message);
        }

        /// <summary>The message goes to the collider's object and, where another, to its body's.</summary>
        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.mDestroyed || other.mDestroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var mb in g.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) EngineHost.Send(mb, message, other);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            direction = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                var b = c.bounds;
                float tmin = 0, tmax = distance;
                bool hit = true;
                for (int k = 0; k < 2 && hit; k++)
                {
                    float o = origin[k], d = direction[k], lo = b.min[k], hi = b.max[k];
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) hit = false; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                    tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) hit = false;
                }
                if (hit && tmin < bestT)
                {
                    bestT = tmin;
                    best = new RaycastHit2D { collider = c, distance = tmin, point = origin + direction * tmin };
                }
            }
            return best;
        }
    }
}
