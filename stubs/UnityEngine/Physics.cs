// A plain stand-in for Unity's physics (axis-aligned boxes, rigidbodies, layers, contacts): not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Bodies here move only by their velocity, with no gravity, drag or mass, unlike Unity, where
    /// a non-kinematic Rigidbody falls under gravity by default.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// A box as large as the object's localScale, centred on its position.
    /// </summary>
    public class BoxCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        internal ContactPoint[] contacts;
        internal Collider collider;

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.GetComponent<Rigidbody>();
        public int contactCount => contacts.Length;

        public ContactPoint GetContact(int index) => contacts[index];
    }

    public static class LayerMask
    {
        internal static readonly Dictionary<string, int> names = new Dictionary<string, int>();

        public static int NameToLayer(string layerName) => names.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Physics
    {
        private const float Touch = 0.01f;
        private const float Step = 0.02f;
        private const float MaxMove = 0.1f;
        internal static readonly bool[,] ignored = new bool[32, 32];
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> inTrigger = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        /// <summary>
        /// True when the two boxes, at the positions given, overlap by more than nothing; the
        /// direction and distance are those that push the first out of the second.
        /// </summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA,
            Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            // Only x and y of position and localScale are compared here, and both rotations are
            // ignored, unlike Unity, which uses each collider's real shape and rotation.
            Vector3 overlap = Overlap(positionA, colliderA.transform.localScale, positionB, colliderB.transform.localScale);
            bool overlaps = overlap.x > 0 && overlap.y > 0;
            direction = overlaps ? Normal(positionA, positionB, overlap) : Vector3.zero;
            distance = overlaps ? Math.Min(overlap.x, overlap.y) : 0;
            return overlaps;
        }

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
            inTrigger.Clear();
        }

        private static Vector3 Overlap(Vector3 a, Vector3 sizeA, Vector3 b, Vector3 sizeB) => new Vector3(
            (sizeA.x + sizeB.x) / 2 - Math.Abs(a.x - b.x),
            (sizeA.y + sizeB.y) / 2 - Math.Abs(a.y - b.y));

        /// <summary>
        /// The way out for the first box: along the axis of least overlap, away from the second.
        /// </summary>
        private static Vector3 Normal(Vector3 a, Vector3 b, Vector3 overlap)
        {
            bool alongX = overlap.x < overlap.y;
            float side = alongX ? a.x - b.x : a.y - b.y;
            return (alongX ? Vector3.right : Vector3.up) * (side < 0 ? -1 : 1);
        }

        /// <summary>
        /// One fixed step: moves the bodies in sub-steps of at most 0.1 units, separates the boxes
        /// that meet, and sends the collision and trigger messages.
        /// </summary>
        internal static void Simulate()
        {
            List<(Collider, Rigidbody)> colliders = Host.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>().Where(c => c.enabled).Select(c => (c, g.GetComponent<Rigidbody>()))).ToList();
            List<Rigidbody> bodies = Host.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Rigidbody>()).Where(r => !r.isKinematic).ToList();
            float longest = bodies.Select(r => r.velocity.magnitude * Step).DefaultIfEmpty(0).Max();
            int steps = Math.Max(1, (int)Math.Ceiling(longest / MaxMove));
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody body in bodies.Where(r => r.gameObject.activeInHierarchy))
                {
                    body.position += body.velocity * (Step / steps);
                }
                for (int i = 0; i < colliders.Count; i++)
                {
                    for (int j = i + 1; j < colliders.Count; j++)
                    {
                        Meet(colliders[i], colliders[j], now, inside);
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Where(touching.Contains).ToList())
            {
                if (a.enabled && b.enabled)
                {
                    Send(a, b, "OnCollisionStay");
                }
            }
            // Pairs that stop touching or leave a trigger are dropped with no message: this stub
            // never sends OnCollisionExit, OnTriggerStay or OnTriggerExit, unlike Unity.
            touching = now;
            inTrigger = inside;
        }

        private static void Meet((Collider, Rigidbody) first, (Collider, Rigidbody) second, HashSet<(Collider, Collider)> now,
            HashSet<(Collider, Collider)> inside)
        {
            (Collider a, Rigidbody ra) = first;
            (Collider b, Rigidbody rb) = second;
            if ((ra == null && rb == null) || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy
                || !b.gameObject.activeInHierarchy || ignored[a.gameObject.layer, b.gameObject.layer])
            {
                return;
            }
            Vector3 overlap = Overlap(a.transform.position, a.transform.localScale, b.transform.position, b.transform.localScale);
            bool meet = overlap.x > -Touch && overlap.y > -Touch;
            if (a.isTrigger || b.isTrigger)
            {
                if (meet && inside.Add((a, b)) && !inTrigger.Contains((a, b)))
                {
                    Host.Send(a.gameObject, "OnTriggerEnter", b);
                    Host.Send(b.gameObject, "OnTriggerEnter", a);
                }
                return;
            }
            bool movesA = ra != null && !ra.isKinematic;
            bool movesB = rb != null && !rb.isKinematic;
            if (!meet || (!movesA && !movesB))
            {
                return;
            }
            Vector3 normal = Normal(a.transform.position, b.transform.position, overlap);
            float depth = Math.Max(0, Math.Min(overlap.x, overlap.y));
            float share = movesA && movesB ? 0.5f : 1f;
            if (movesA)
            {
                Separate(ra, normal, depth * share);
            }
            if (movesB)
            {
                Separate(rb, -normal, depth * share);
            }
            bool fresh = !touching.Contains((a, b)) && !now.Contains((a, b));
            now.Add((a, b));
            if (fresh)
            {
                Send(a, b, "OnCollisionEnter");
            }
        }

        /// <summary>
        /// Pushes the body out along the normal and takes away its speed toward the other box.
        /// </summary>
        private static void Separate(Rigidbody body, Vector3 normal, float depth)
        {
            body.position += normal * depth;
            float toward = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (toward < 0)
            {
                body.velocity -= normal * toward;
            }
        }

        private static void Send(Collider a, Collider b, string message)
        {
            Host.Send(a.gameObject, message, Contact(a, b));
            Host.Send(b.gameObject, message, Contact(b, a));
        }

        /// <summary>
        /// What the receiver is told: the other object, and the two ends of the touching edge with
        /// a normal pointing from the other box to the receiver.
        /// </summary>
        private static Collision Contact(Collider receiver, Collider other)
        {
            Vector3 p = receiver.transform.position;
            Vector3 q = other.transform.position;
            Vector3 sp = receiver.transform.localScale / 2;
            Vector3 sq = other.transform.localScale / 2;
            Vector3 normal = Normal(p, q, Overlap(p, sp * 2, q, sq * 2));
            // Every Collision here carries exactly two contact points, the ends of the shared
            // edge, whereas Unity reports as many points as the contact has.
            ContactPoint[] contacts = new ContactPoint[2];
            if (normal.x != 0)
            {
                float face = q.x + normal.x * sq.x;
                contacts[0] = new ContactPoint { point = new Vector3(face, Math.Max(p.y - sp.y, q.y - sq.y)), normal = normal };
                contacts[1] = new ContactPoint { point = new Vector3(face, Math.Min(p.y + sp.y, q.y + sq.y)), normal = normal };
            }
            else
            {
                float face = q.y + normal.y * sq.y;
                contacts[0] = new ContactPoint { point = new Vector3(Math.Max(p.x - sp.x, q.x - sq.x), face), normal = normal };
                contacts[1] = new ContactPoint { point = new Vector3(Math.Min(p.x + sp.x, q.x + sq.x), face), normal = normal };
            }
            return new Collision { contacts = contacts, collider = other };
        }
    }
}
