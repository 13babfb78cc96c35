// Stand-in for the game engine's physics: plain spheres, velocity-only rigidbodies, trigger and
// collision events, and raycasts. Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }

        internal virtual Vector3 Center => transform.position;
        /// <summary>
        /// Any collider other than a sphere counts as a point at its transform, with radius zero,
        /// unlike Unity's real collider shapes.
        /// </summary>
        internal virtual float Radius => 0f;
    }

    /// <summary>A sphere; center is local, radius is in world units.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Vector3 Center => transform.position + transform.rotation * center;
        internal override float Radius => radius;
    }

    /// <summary>
    /// Has no mass, gravity or drag, and nothing pushes bodies apart: Simulate only adds velocity
    /// times step to the position of each non-kinematic body.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        static List<Collider> Live() => StandIn.SceneComponents<Collider>().Where(c => c.enabled && !c.destroyed).ToList();

        static bool Alive(Collider c) => !c.Dead && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Simulate(float step)
        {
            foreach (Rigidbody body in StandIn.SceneComponents<Rigidbody>().ToList())
                if (!body.isKinematic) body.transform.position += body.velocity * step;

            List<Collider> colliders = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (Vector3.Distance(a.Center, b.Center) < a.Radius + b.Radius) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (!Alive(a) || !Alive(b)) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", Hit(b, a));
                    Send(b, "OnCollisionEnter", Hit(a, b));
                }
            }
            // Only pairs with a trigger get an exit message; collisions that end send nothing, and
            // no stay messages are ever sent, unlike Unity.
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
                if ((a.isTrigger || b.isTrigger) && Alive(a) && Alive(b))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            touching = now;
        }

        static Collision Hit(Collider other, Collider self)
        {
            Vector3 normal = (self.Center - other.Center).normalized;
            return new Collision { collider = other, contacts = new[] { new ContactPoint { normal = normal } } };
        }

        static void Send(Collider collider, string message, object argument)
        {
            var targets = new List<GameObject> { collider.gameObject };
            Rigidbody body = collider.attachedRigidbody;
            if (body != null && body.gameObject != collider.gameObject) targets.Add(body.gameObject);
            foreach (MonoBehaviour b in targets.SelectMany(t => t.components).OfType<MonoBehaviour>().ToList())
                StandIn.Call(b, message, argument);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
            => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            Vector3 d = direction.normalized;
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 toCenter = c.Center - origin;
                float r = c.Radius, along = Vector3.Dot(toCenter, d), gap2 = Vector3.Dot(toCenter, toCenter) - along * along;
                if (toCenter.magnitude <= r || along < 0 || gap2 > r * r) continue;
                float distance = along - (float)Math.Sqrt(r * r - gap2);
                if (distance > best) continue;
                best = distance;
                hitInfo = new RaycastHit { collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }
}
