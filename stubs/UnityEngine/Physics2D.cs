// Stand-in of the Unity engine's 2D physics, written from the calls that the game makes: bodies
// integrated each fixed step with gravity and forces, box and circle colliders as boxes, and
// OnTriggerEnter2D / OnCollisionEnter2D sent to both sides when two colliders begin to overlap.
// There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public sealed class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;
        public Vector2 velocity;
        public float angularVelocity;
        [NonSerialized] Vector2 m_force;
        [NonSerialized] bool m_bSleeping;

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            m_bSleeping = false;
            m_force += force;
        }
        public void Sleep() { m_bSleeping = true; velocity = Vector2.zero; angularVelocity = 0; }
        public void WakeUp() { m_bSleeping = false; }

        internal void Integrate(float dt)
        {
            if (isKinematic || m_bSleeping) { m_force = Vector2.zero; }
            else
            {
                velocity += (Physics2D.gravity * gravityScale + m_force / mass) * dt;
                m_force = Vector2.zero;
            }
            if (m_bSleeping) return;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody2D rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
        internal virtual Vector2 LocalSize { get { return Vector2.one; } }
        public Bounds bounds
        {
            get
            {
                // The box ignores the transform's rotation and any collider offset. Unity's bounds
                // enclose the rotated shape.
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize { get { return size; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// The circle is tested as a square with the circle's diameter as its side, so corners
        /// overlap where Unity's circle test would not.
        /// </summary>
        internal override Vector2 LocalSize { get { return new Vector2(radius * 2, radius * 2); } }
    }

    /// <summary>
    /// Only the other collider is given. Unity's Collision2D also carries contact points, relative
    /// velocity and the rigidbody.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<int> s_ignoredLayers = new HashSet<int>();
        static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> s_touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        static int LayerKey(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }
        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) s_ignoredLayers.Add(LayerKey(layer1, layer2)); else s_ignoredLayers.Remove(LayerKey(layer1, layer2));
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_ignoredLayers.Contains(LayerKey(layer1, layer2)); }

        /// <summary>One fixed step: bodies move, then new overlaps send their messages.</summary>
        internal static void Simulate(float dt)
        {
            List<GameObject> live = Engine.LiveObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D rb in live.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToArray())
                if (!rb.m_bDestroyed) rb.Integrate(dt);
            Collider2D[] colliders = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            Rigidbody2D[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            s_touching.RemoveWhere(p => !p.Key.enabled || !p.Value.enabled || !p.Key.gameObject.activeInHierarchy || !p.Value.gameObject.activeInHierarchy
                                        || !Overlap(p.Key.bounds, p.Value.bounds));
            List<KeyValuePair<Collider2D, Collider2D>> began = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
                    if (GetIgnoreLayerCollision(colliders[i].gameObject.layer, colliders[j].gameObject.layer)) continue;
                    if (!Overlap(bounds[i], bounds[j])) continue;
                    var pair = new KeyValuePair<Collider2D, Collider2D>(colliders[i], colliders[j]);
                    if (s_touching.Add(pair)) began.Add(pair);
                }
            foreach (var p in began)
            {
                if (p.Key.m_bDestroyed || p.Value.m_bDestroyed) continue;
                // Only the Enter messages are sent, once per new overlap. Unity also sends the
                // Stay and Exit messages and pushes non-trigger bodies apart, which this stub
                // never does.
                if (p.Key.isTrigger || p.Value.isTrigger)
                {
                    p.Key.gameObject.SendMessage("OnTriggerEnter2D", p.Value);
                    if (!p.Value.m_bDestroyed) p.Value.gameObject.SendMessage("OnTriggerEnter2D", p.Key);
                }
                else
                {
                    p.Key.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = p.Value });
                    if (!p.Value.m_bDestroyed) p.Value.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = p.Key });
                }
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;
        }
    }
}
