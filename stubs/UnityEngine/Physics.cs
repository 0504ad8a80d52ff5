// Stand-in for Unity's physics (not PhysX): bodies move by their velocity with gravity each fixed
// step and land on solid boxes with ground friction; a trigger box that starts to overlap another
// box sends OnTriggerEnter to both objects. Boxes are axis-aligned and do not scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Force ? force * (Time.deltaTime / mass) : mode == ForceMode.Impulse ? force / mass : force;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;

        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;

        internal bool Overlaps(BoxCollider o) =>
            min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
    }

    public struct RaycastHit
    {
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float friction = 1;
        static HashSet<(BoxCollider, BoxCollider)> _touching = new HashSet<(BoxCollider, BoxCollider)>();

        // Casts straight down, the only way the scripts cast, against solid boxes of the masked layers.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (var box in Engine.Live<BoxCollider>())
            {
                if (box.isTrigger || (layerMask & 1 << box.gameObject.layer) == 0) continue;
                Vector3 min = box.min, max = box.max;
                float dx = Math.Max(Math.Max(min.x - origin.x, origin.x - max.x), 0), dz = Math.Max(Math.Max(min.z - origin.z, origin.z - max.z), 0);
                float distance = origin.y - radius - max.y;
                if (dx * dx + dz * dz < radius * radius && distance >= -1e-4f && distance <= maxDistance) return true;
            }
            return false;
        }

        internal static void Step()
        {
            var boxes = Engine.Live<BoxCollider>();
            foreach (var body in Engine.Live<Rigidbody>())
            {
                if (body.isKinematic) continue;
                body.velocity += gravity * Time.deltaTime;
                var box = body.GetComponent<BoxCollider>();
                float bottom = box.min.y;
                body.transform.position += body.velocity * Time.deltaTime;
                foreach (var ground in boxes)
                {
                    if (ground.isTrigger || ground.GetComponent<Rigidbody>() || !box.Overlaps(ground) || bottom < ground.max.y - 1e-3f) continue;
                    var p = body.transform.position;
                    body.transform.position = new Vector3(p.x, ground.max.y - box.center.y + box.size.y / 2, p.z);
                    var v = body.velocity;
                    float slow = friction * -gravity.y * Time.deltaTime;
                    body.velocity = new Vector3(Math.Abs(v.x) <= slow ? 0 : v.x - Math.Sign(v.x) * slow, 0, v.z);
                }
            }
            var touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    // Any overlapping pair with a trigger fires, even when neither object has a
                    // Rigidbody. Unity sends trigger messages only when at least one of the two
                    // has a Rigidbody.
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    touching.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    Enter(a.gameObject, b);
                    Enter(b.gameObject, a);
                }
            }
            _touching = touching;
        }

        static void Enter(GameObject g, Collider other)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, "OnTriggerEnter", other);
        }
    }
}
