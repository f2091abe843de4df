// Stand-in for the Unity engine's 2D physics (not the real one), in its plainest form: box (axis
// aligned) and circle colliders, layer masks, raycasts that return the nearest hit, circle overlaps,
// bodies moved by their velocity each physics step with no solid collisions, and trigger messages
// (enter, stay, exit) to both objects when a body's collider overlaps a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        [NonSerialized] internal readonly int id = ++lastId;
        static int lastId;

        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal Vector2 Center
        {
            get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); }
        }

        /// <summary>Distance along the ray to the shape; 0 when the ray starts inside it.</summary>
        internal abstract bool Intersect(Vector2 origin, Vector2 direction, out float distance);
        internal abstract float DistanceTo(Vector2 point);
        internal abstract bool Overlaps(Collider2D other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Half sizes come from the scale alone, so the box stays axis aligned whatever the
        /// object's rotation, unlike Unity, where a BoxCollider2D turns with its transform.
        /// </summary>
        internal Vector2 Half
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }

        internal override bool Intersect(Vector2 origin, Vector2 direction, out float distance)
        {
            Vector2 c = Center, h = Half;
            float near = 0, far = float.MaxValue;
            float[] o = { origin.x - c.x, origin.y - c.y }, d = { direction.x, direction.y }, half = { h.x, h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > half[i])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }

        internal override float DistanceTo(Vector2 point)
        {
            Vector2 c = Center, h = Half;
            float dx = Math.Max(Math.Abs(point.x - c.x) - h.x, 0), dy = Math.Max(Math.Abs(point.y - c.y) - h.y, 0);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal override bool Overlaps(Collider2D other)
        {
            BoxCollider2D box = other as BoxCollider2D;
            if (box == null)
            {
                return other.Overlaps(this);
            }
            Vector2 a = Center, b = box.Center, ha = Half, hb = box.Half;
            return Math.Abs(a.x - b.x) < ha.x + hb.x && Math.Abs(a.y - b.y) < ha.y + hb.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override bool Intersect(Vector2 origin, Vector2 direction, out float distance)
        {
            Vector2 m = origin - Center;
            float r = WorldRadius, b = m.x * direction.x + m.y * direction.y, c = m.x * m.x + m.y * m.y - r * r;
            distance = 0;
            if (c <= 0)
            {
                return true;
            }
            float disc = b * b - c;
            if (b > 0 || disc < 0)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            return true;
        }

        internal override float DistanceTo(Vector2 point) { return Math.Max(Vector2.Distance(point, Center) - WorldRadius, 0); }

        internal override bool Overlaps(Collider2D other) { return other.DistanceTo(Center) < WorldRadius; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                {
                    found.AddRange(go.components.OfType<Collider2D>().Where(c => c.enabled && !c.destroyed));
                }
            }
            return found;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t;
                if (c.Intersect(origin, direction, out t) && t <= distance && t < best.distance)
                {
                    best = new RaycastHit2D { collider = c, point = origin + direction * t, distance = t };
                }
            }
            return best.collider != null ? best : new RaycastHit2D();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.DistanceTo(point) <= radius).ToArray();
        }

        /// <summary>One physics step: bodies move by their velocity, then trigger messages are sent.</summary>
        internal static void Step()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && !go.destroyed && go.activeInHierarchy)
                {
                    // Only velocity times fixedDeltaTime moves a body: unlike Unity, no gravity is
                    // applied and velocity is never changed, so an object that would fall in Unity
                    // keeps its speed here.
                    go.transform.position = go.transform.position + (Vector3)(body.velocity * Time.fixedDeltaTime);
                }
            }
            List<Collider2D> all = Colliders(~0);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && a.Overlaps(b))
                    {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            foreach ((Collider2D, Collider2D) pair in now)
            {
                Send(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach ((Collider2D, Collider2D) pair in contacts)
            {
                if (!now.Contains(pair))
                {
                    Send(pair, "OnTriggerExit2D");
                }
            }
            contacts = now;
        }

        static void Send((Collider2D, Collider2D) pair, string message)
        {
            Notify(pair.Item1, pair.Item2, message);
            Notify(pair.Item2, pair.Item1, message);
        }

        static void Notify(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.destroyed || other.destroyed)
            {
                return;
            }
            foreach (Component c in receiver.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Engine.SendMessage(c, message, other);
                }
            }
        }
    }
}
