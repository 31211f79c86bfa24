// Stand-in for Unity's physics simulation step (the real engine cannot be had here): plain motion, overlaps and their messages, no solver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static partial class EngineLoop
    {
        static partial void StepPhysics()
        {
            PhysicsWorld.Step(Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// One fixed step of the stand-in physics:
    /// 1. bodies move: a pending MovePosition/MoveRotation takes effect; otherwise a non-kinematic body
    ///    falls with gravity, is slowed by drag and moves by its velocity (frozen axes stay);
    /// 2. every enabled collider of an active live object is tested against the others. Pairs whose
    ///    layers do not collide, pairs made to ignore each other and colliders of the same body are skipped.
    ///    A pair with a trigger and at least one rigidbody is a trigger contact; a pair of solid colliders with
    ///    at least one non-kinematic body is a collision: the non-kinematic body is pushed out along the
    ///    axis of least overlap and loses its velocity into the surface (two such bodies share it);
    /// 3. OnTriggerEnter/Stay/Exit(Collider) and OnCollisionEnter/Stay/Exit(Collision) go to the object of each
    ///    collider and to the object of its rigidbody when that is another one. A disabled or deactivated
    ///    collider ends its contacts (the other side gets the Exit); a destroyed one ends them silently.
    /// </summary>
    internal static class PhysicsWorld
    {
        /// <summary>Shapes closer than this touch (stay in contact) without overlapping.</summary>
        private const float ContactOffset = 0.01f;

        private sealed class Entry
        {
            public Collider collider;
            public Rigidbody body;
            public ColliderShape shape;
        }

        private sealed class Pair
        {
            public Collider a;
            public Collider b;
            public bool trigger;
            public ShapeContact contact;
            public Vector3 velocityA;
            public Vector3 velocityB;
        }

        private static Dictionary<long, Pair> s_pairs = new Dictionary<long, Pair>();

        /// <summary>Every enabled collider of an active live object.</summary>
        internal static IEnumerable<Collider> ActiveColliders()
        {
            foreach (GameObject go in SceneRegistry.LiveObjects())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if (c is Collider collider && !collider.m_destroyed && collider.enabled)
                    {
                        yield return collider;
                    }
                }
            }
        }

        public static void Step(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in SceneRegistry.LiveObjects().ToList())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if (c is Rigidbody body && !body.m_destroyed)
                    {
                        bodies.Add(body);
                    }
                }
            }
            MoveBodies(bodies, dt);

            Dictionary<long, Pair> current = FindContacts();
            List<KeyValuePair<Pair, string>> messages = new List<KeyValuePair<Pair, string>>();
            foreach (KeyValuePair<long, Pair> old in s_pairs)
            {
                Pair now;
                bool gone = !old.Value.a || !old.Value.b;
                if (!gone && (!current.TryGetValue(old.Key, out now) || now.trigger != old.Value.trigger))
                {
                    messages.Add(new KeyValuePair<Pair, string>(old.Value, old.Value.trigger ? "OnTriggerExit" : "OnCollisionExit"));
                }
            }
            foreach (KeyValuePair<long, Pair> now in current)
            {
                Pair old;
                bool stays = s_pairs.TryGetValue(now.Key, out old) && old.trigger == now.Value.trigger;
                string kind = now.Value.trigger ? "OnTrigger" : "OnCollision";
                messages.Add(new KeyValuePair<Pair, string>(now.Value, kind + (stays ? "Stay" : "Enter")));
            }
            s_pairs = current;

            foreach (KeyValuePair<Pair, string> message in messages)
            {
                Send(message.Key, message.Value);
            }
        }

        #region motion

        private static void MoveBodies(List<Rigidbody> bodies, float dt)
        {
            // New world poses are found first and written parents first, so that a body under
            // another body keeps its own world motion.
            Vector3[] positions = new Vector3[bodies.Count];
            Quaternion[] rotations = new Quaternion[bodies.Count];
            bool[] write = new bool[bodies.Count];
            for (int i = 0; i < bodies.Count; i++)
            {
                Rigidbody body = bodies[i];
                Transform t = body.transform;
                Vector3 position = t.position;
                Quaternion rotation = t.rotation;
                write[i] = body.m_hasMovePosition || body.m_hasMoveRotation || !body.isKinematic;
                if (!body.isKinematic)
                {
                    Vector3 v = body.velocity;
                    if (body.useGravity)
                    {
                        v += Physics.gravity * dt;
                    }
                    v *= Mathf.Clamp01(1f - body.drag * dt);
                    body.velocity = body.MaskPosition(v);
                    body.angularVelocity = body.MaskRotation(body.angularVelocity * Mathf.Clamp01(1f - body.angularDrag * dt));
                }
                if (body.m_hasMovePosition)
                {
                    position = body.isKinematic ? body.m_movePosition : position + body.MaskPosition(body.m_movePosition - position);
                }
                else if (!body.isKinematic)
                {
                    position += body.velocity * dt;
                }
                if (body.m_hasMoveRotation)
                {
                    rotation = body.m_moveRotation;
                }
                else if (!body.isKinematic)
                {
                    Vector3 w = body.angularVelocity;
                    float speed = w.magnitude;
                    if (speed > 1e-6f)
                    {
                        rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * rotation;
                    }
                }
                body.m_hasMovePosition = false;
                body.m_hasMoveRotation = false;
                positions[i] = position;
                rotations[i] = rotation.normalized;
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                if (write[i])
                {
                    bodies[i].transform.SetPositionAndRotation(positions[i], rotations[i]);
                }
            }
        }

        #endregion

        #region contacts

        private static Dictionary<long, Pair> FindContacts()
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider collider in ActiveColliders().ToList())
            {
                entries.Add(new Entry { collider = collider, body = collider.attachedRigidbody, shape = collider.WorldShape() });
            }

            Dictionary<long, Pair> found = new Dictionary<long, Pair>();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                if (a.body == null)
                {
                    continue; // two colliders without a body never touch; pairs start from a body
                }
                for (int j = 0; j < entries.Count; j++)
                {
                    Entry b = entries[j];
                    if (j == i || (b.body != null && j < i) || b.body == a.body)
                    {
                        continue;
                    }
                    if (!Physics.LayersCollide(a.collider.gameObject.layer, b.collider.gameObject.layer) || Physics.IsIgnored(a.collider, b.collider))
                    {
                        continue;
                    }
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    bool dynamicA = !a.body.isKinematic;
                    bool dynamicB = b.body != null && !b.body.isKinematic;
                    if (!trigger && !dynamicA && !dynamicB)
                    {
                        continue;
                    }
                    Bounds reach = a.shape.bounds;
                    reach.Expand(ContactOffset * 2f);
                    ShapeContact contact;
                    if (!reach.Intersects(b.shape.bounds) || !ColliderShape.Touch(a.shape, b.shape, ContactOffset, out contact))
                    {
                        continue;
                    }
                    Pair pair = new Pair
                    {
                        a = a.collider,
                        b = b.collider,
                        trigger = trigger,
                        contact = contact,
                        velocityA = a.body.velocity,
                        velocityB = b.body != null ? b.body.velocity : Vector3.zero
                    };
                    found[Physics.PairKey(a.collider, b.collider)] = pair;
                    if (!trigger && contact.depth > 0f)
                    {
                        Resolve(entries, a.body, dynamicA, b.body, dynamicB, contact);
                    }
                }
            }
            return found;
        }

        /// <summary>Pushes the non-kinematic bodies apart along the contact normal and stops their approach.</summary>
        private static void Resolve(List<Entry> entries, Rigidbody a, bool dynamicA, Rigidbody b, bool dynamicB, ShapeContact contact)
        {
            Vector3 n = contact.normal;
            float shareA = dynamicA && dynamicB ? 0.5f : dynamicA ? 1f : 0f;
            float shareB = 1f - shareA;
            Vector3 va = dynamicA ? a.velocity : Vector3.zero;
            Vector3 vb = dynamicB ? b.velocity : Vector3.zero;
            float approach = Vector3.Dot(va - vb, n);
            if (dynamicA)
            {
                Push(entries, a, a.MaskPosition(n * (contact.depth * shareA)));
                if (approach < 0f)
                {
                    a.velocity = a.velocity - a.MaskPosition(n * (approach * shareA));
                }
            }
            if (dynamicB)
            {
                Push(entries, b, -b.MaskPosition(n * (contact.depth * shareB)));
                if (approach < 0f)
                {
                    b.velocity = b.velocity + b.MaskPosition(n * (approach * shareB));
                }
            }
        }

        /// <summary>Moves a body's transform; non-kinematic bodies below it keep their world place, as they move on their own.</summary>
        private static void Push(List<Entry> entries, Rigidbody body, Vector3 delta)
        {
            List<KeyValuePair<Transform, Vector3>> keep = new List<KeyValuePair<Transform, Vector3>>();
            foreach (Rigidbody inner in body.GetComponentsInChildren<Rigidbody>())
            {
                if (inner != body && !inner.isKinematic)
                {
                    keep.Add(new KeyValuePair<Transform, Vector3>(inner.transform, inner.transform.position));
                }
            }
            body.transform.position += delta;
            foreach (KeyValuePair<Transform, Vector3> inner in keep)
            {
                inner.Key.position = inner.Value;
            }
            foreach (Entry entry in entries)
            {
                if (entry.body == body)
                {
                    entry.shape = entry.collider.WorldShape();
                }
            }
        }

        #endregion

        #region messages

        private static void Send(Pair pair, string message)
        {
            bool exit = message.EndsWith("Exit");
            Rigidbody bodyA = pair.a ? pair.a.attachedRigidbody : null;
            Rigidbody bodyB = pair.b ? pair.b.attachedRigidbody : null;
            if (pair.trigger)
            {
                SendTo(pair.a, bodyA, message, pair.b);
                SendTo(pair.b, bodyB, message, pair.a);
                return;
            }
            Vector3 velocityA = exit ? (bodyA != null ? bodyA.velocity : Vector3.zero) : pair.velocityA;
            Vector3 velocityB = exit ? (bodyB != null ? bodyB.velocity : Vector3.zero) : pair.velocityB;
            ContactPoint[] contactsA = exit ? new ContactPoint[0] : new[] { new ContactPoint(pair.contact.point, pair.contact.normal) };
            ContactPoint[] contactsB = exit ? new ContactPoint[0] : new[] { new ContactPoint(pair.contact.point, -pair.contact.normal) };
            SendTo(pair.a, bodyA, message, new Collision(pair.b, bodyB, velocityB - velocityA, contactsA));
            SendTo(pair.b, bodyB, message, new Collision(pair.a, bodyA, velocityA - velocityB, contactsB));
        }

        /// <summary>Sends to the collider's object and to its body's object when that is another one, if they are still there.</summary>
        private static void SendTo(Collider self, Rigidbody body, string message, object arg)
        {
            if (!self || !self.enabled || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject go = self.gameObject;
            Lifecycle.SendMessage(go, message, arg);
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
            {
                Lifecycle.SendMessage(body.gameObject, message, arg);
            }
        }

        #endregion
    }
}
