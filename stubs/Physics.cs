// Stand-in for the Unity engine (not Unity's code): 2D bodies, box colliders, their trigger and
// collision messages, and ray casts, written from src/'s callers. No contact solving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1, drag, gravityScale = 1;
        public bool isKinematic;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
        }

        public void AddTorque(float torque)
        {
            // Divides by mass, unlike Unity, which divides torque by the body's rotational
            // inertia. The result is turned into degrees per second.
            if (!isKinematic) angularVelocity += torque / mass * Mathf.Rad2Deg * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>
        /// Colliders that don't override this, CompositeCollider2D among them, have no box here.
        /// They never contain a point, stop a ray or touch anything, unlike Unity, where every
        /// collider shape takes part.
        /// </summary>
        internal virtual bool Bounds(out Vector2 min, out Vector2 max)
        {
            min = max = Vector2.zero;
            return false;
        }

        public bool OverlapPoint(Vector2 p) =>
            Bounds(out Vector2 min, out Vector2 max) && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
    }

    /// <summary>Axis-aligned: the object's rotation is not applied to the box.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override bool Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 center = (Vector2)transform.position + Vector2.Scale(offset, s);
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            (min, max) = (center - half, center + half);
            return true;
        }
    }

    /// <summary>Has no shape of its own: the box colliders of its tiles stand for it.</summary>
    public class CompositeCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        internal ContactPoint2D[] contacts;
        public int contactCount => contacts.Length;
        public int GetContacts(List<ContactPoint2D> list)
        {
            list.Clear();
            list.AddRange(contacts);
            return contacts.Length;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "LevelGeometry", "PlayerBullets", "Player" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Sum(l => 1 << l);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
            else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        static List<Collider2D> Colliders() => Host.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0 || !c.Bounds(out Vector2 min, out Vector2 max)) continue;
                float t0 = 0, t1 = distance;
                if (Slab(origin.x, d.x, min.x, max.x, ref t0, ref t1) && Slab(origin.y, d.y, min.y, max.y, ref t0, ref t1) && t0 < nearest)
                {
                    nearest = t0;
                    best = new RaycastHit2D { collider = c, distance = t0, point = origin + d * t0 };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        /// <summary>One fixed step: moves the bodies, then sends the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in Host.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()))
            {
                if (!rb.isKinematic) rb.velocity = (rb.velocity + gravity * rb.gravityScale * dt) * (1 / (1 + rb.drag * dt));
                if (rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
                if (rb.angularVelocity != 0) rb.transform.rotation = Quaternion.Euler(0, 0, rb.transform.rotation.eulerAngles.z + rb.angularVelocity * dt);
            }

            List<Collider2D> cols = Colliders();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            var sends = new List<(Collider2D to, string message, object arg)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (!a.Bounds(out Vector2 amin, out Vector2 amax) || !b.Bounds(out Vector2 bmin, out Vector2 bmax)) continue;
                    if (!(amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y)) continue;
                    // Solid pairs only get OnCollisionEnter2D when they start to overlap. There is
                    // no OnCollisionStay2D or OnCollisionExit2D, unlike Unity, which sends both.
                    bool trigger = a.isTrigger || b.isTrigger, stay = touching.ContainsKey((a, b));
                    now[(a, b)] = trigger;
                    if (trigger)
                    {
                        string message = stay ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        sends.Add((a, message, b));
                        sends.Add((b, message, a));
                    }
                    else if (!stay)
                    {
                        // The single contact is the centre of the two boxes' overlap, whereas
                        // Unity computes contact points from the shapes themselves.
                        var point = new Vector2((Math.Max(amin.x, bmin.x) + Math.Min(amax.x, bmax.x)) / 2, (Math.Max(amin.y, bmin.y) + Math.Min(amax.y, bmax.y)) / 2);
                        sends.Add((a, "OnCollisionEnter2D", Hit(b, point)));
                        sends.Add((b, "OnCollisionEnter2D", Hit(a, point)));
                    }
                }
            foreach (var pair in touching.Where(p => p.Value && !now.ContainsKey(p.Key)))
            {
                sends.Add((pair.Key.Item1, "OnTriggerExit2D", pair.Key.Item2));
                sends.Add((pair.Key.Item2, "OnTriggerExit2D", pair.Key.Item1));
            }
            touching = now;

            foreach (var (to, message, arg) in sends)
            {
                if (to.destroyed) continue;
                Rigidbody2D body = to.attachedRigidbody;
                var receivers = new List<GameObject> { to.gameObject };
                if (body && body.gameObject != to.gameObject) receivers.Add(body.gameObject);
                foreach (GameObject g in receivers.Where(g => g.IsLive && g.activeInHierarchy))
                    foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList())
                        Host.Send(m, message, arg);
            }
        }

        static Collision2D Hit(Collider2D other, Vector2 point)
        {
            Rigidbody2D body = other.attachedRigidbody;
            return new Collision2D
            {
                gameObject = body ? body.gameObject : other.gameObject,
                contacts = new[] { new ContactPoint2D { point = point } },
            };
        }
    }
}
