/*
 * Stand-in for the Unity engine (not rebuilt here): plain rigid-body physics. Each fixed step moves
 * the bodies that aren't kinematic (gravity, forces, torques, velocities), keeps joined bodies at
 * their distance, stops bodies at the colliders they hit, and sends OnCollisionEnter (contacts and
 * relative velocity, to both sides) and OnTriggerEnter when a contact begins. A moving body's
 * collider counts as a sphere; others keep their box or sphere shape.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step integrates the non-kinematic bodies, then makes four passes over joints and
    /// solid colliders, then checks triggers, and then sends the enter messages. The contact sets
    /// of the last step are kept in Physics._Contacts so that a pair is reported only once while it
    /// keeps touching. Extrapolated bodies are moved back by BeginFrame and moved on again by
    /// EndFrame around the steps. The force modes have only Force here, unlike Unity, which also
    /// has Acceleration, Impulse and VelocityChange, and the interpolation modes lack Interpolate.
    /// </summary>
    public enum ForceMode { Force }

    public enum RigidbodyInterpolation { None, Extrapolate }

    [System.Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        /// <summary>The point of the shape nearest to p, the outward normal there, and p's distance from it (below 0 inside).</summary>
        internal abstract float Closest(Vector3 p, out Vector3 point, out Vector3 normal);

        /// <summary>The radius a moving body's collider counts with.</summary>
        internal abstract float Radius { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        Vector3 HalfExtents
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override float Radius
        {
            get
            {
                Vector3 h = HalfExtents;
                return Mathf.Max(h.x, Mathf.Max(h.y, h.z));
            }
        }

        internal override float Closest(Vector3 p, out Vector3 point, out Vector3 normal)
        {
            Quaternion rotation = transform.rotation;
            Vector3 c = transform.TransformPoint(center);
            Vector3 local = Quaternion.Inverse(rotation) * (p - c);
            Vector3 h = HalfExtents;
            float distance;
            Vector3 n;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            if (clamped == local)
            {
                // Inside: out through the nearest face.
                float dx = h.x - Mathf.Abs(local.x);
                float dy = h.y - Mathf.Abs(local.y);
                float dz = h.z - Mathf.Abs(local.z);
                if (dx <= dy && dx <= dz)
                {
                    n = new Vector3(local.x < 0 ? -1 : 1, 0, 0);
                    clamped.x = n.x * h.x;
                    distance = -dx;
                }
                else if (dy <= dz)
                {
                    n = new Vector3(0, local.y < 0 ? -1 : 1, 0);
                    clamped.y = n.y * h.y;
                    distance = -dy;
                }
                else
                {
                    n = new Vector3(0, 0, local.z < 0 ? -1 : 1);
                    clamped.z = n.z * h.z;
                    distance = -dz;
                }
            }
            else
            {
                Vector3 d = local - clamped;
                distance = d.magnitude;
                n = d / distance;
            }
            point = c + rotation * clamped;
            normal = rotation * n;
            return distance;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override float Radius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override float Closest(Vector3 p, out Vector3 point, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 d = p - c;
            float length = d.magnitude;
            normal = length > 1e-6f ? d / length : Vector3.up;
            point = c + normal * Radius;
            return length - Radius;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        /// <summary>Extrapolate: between steps the transform is moved on by the velocity, so it moves every frame.</summary>
        public RigidbodyInterpolation interpolation;
        internal Vector3 _StepPosition;
        internal Vector3 _ShownPosition;
        internal bool _Shown;
        internal Vector3 _Force;
        internal float _FrozenZ;
        internal Vector3 _Torque;

        const float MaxAngularVelocity = 7f;

        /// <summary>From the collider's shape: a solid sphere or box of this mass.</summary>
        public Vector3 inertiaTensor
        {
            get
            {
                Collider c = collider;
                if (c is BoxCollider)
                {
                    Vector3 s = Vector3.Scale(((BoxCollider)c).size, transform.lossyScale);
                    return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
                }
                float r = c != null ? c.Radius : 0.5f;
                return Vector3.one * (0.4f * mass * r * r);
            }
        }

        public Quaternion inertiaTensorRotation { get { return Quaternion.identity; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode) { _Force += force; }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        public void AddTorque(Vector3 torque, ForceMode mode) { _Torque += torque; }

        /// <summary>A push away from the point that falls off to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float falloff = explosionRadius > 0 ? Mathf.Clamp01(1f - d.magnitude / explosionRadius) : 1f;
            AddForce(d.normalized * explosionForce * falloff);
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            _Force = Vector3.zero;
            _Torque = Vector3.zero;
        }

        internal void Integrate(float dt)
        {
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            velocity += _Force / mass * dt;
            Vector3 inertia = inertiaTensor;
            angularVelocity += new Vector3(_Torque.x / inertia.x, _Torque.y / inertia.y, _Torque.z / inertia.z) * dt;
            _Force = Vector3.zero;
            _Torque = Vector3.zero;
            _FrozenZ = transform.position.z;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0)
            {
                angularVelocity.x = 0;
            }
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0)
            {
                angularVelocity.y = 0;
            }
            velocity *= Mathf.Max(0, 1f - drag * dt);
            angularVelocity *= Mathf.Max(0, 1f - angularDrag * dt);
            if (angularVelocity.magnitude > MaxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
            }
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0)
            {
                transform.rotation = Quaternion.Normalize(Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation);
            }
        }

        /// <summary>Holds a body whose z position is frozen at the z it had when the step began.</summary>
        internal void Constrain()
        {
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                Vector3 p = transform.position;
                p.z = _FrozenZ;
                transform.position = p;
                velocity.z = 0;
            }
        }
    }

    /// <summary>Keeps its body at the distance from the connected body that it had when first stepped.</summary>
    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
        internal float _Distance = -1f;

        /// <summary>
        /// Unlike Unity's CharacterJoint, which joins the bodies at an anchor and limits their
        /// swing and twist, this stub keeps only the distance between the two body centres. It
        /// splits the correction by inverse mass: with masses 1 and 3 the first body takes three
        /// quarters of it. A kinematic body takes none.
        /// </summary>
        internal void Solve()
        {
            Rigidbody a = rigidbody;
            Rigidbody b = connectedBody;
            if (a == null || b == null)
            {
                return;
            }
            Vector3 d = b.transform.position - a.transform.position;
            float length = d.magnitude;
            if (_Distance < 0)
            {
                _Distance = length;
            }
            float wa = a.isKinematic ? 0 : 1f / a.mass;
            float wb = b.isKinematic ? 0 : 1f / b.mass;
            if (wa + wb == 0 || length < 1e-6f)
            {
                return;
            }
            Vector3 n = d / length;
            Vector3 correction = n * (length - _Distance) / (wa + wb);
            a.transform.position += correction * wa;
            b.transform.position -= correction * wb;
            float relative = Vector3.Dot(b.velocity - a.velocity, n) / (wa + wb);
            a.velocity += n * relative * wa;
            b.velocity -= n * relative * wb;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>The touching pairs of the last step, so that a contact is reported when it begins.</summary>
        internal static Dictionary<Collider, HashSet<Collider>> _Contacts = new Dictionary<Collider, HashSet<Collider>>(ReferenceEqualityComparer.Instance);

        const float BounceThreshold = 2f;

        /// <summary>Every enabled collider whose shape reaches into the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                Vector3 point, normal;
                if (c.Closest(position, out point, out normal) <= radius)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        static List<Collider> LiveColliders()
        {
            return Host.Live<Collider>().FindAll(c => c.enabled);
        }

        static bool Moves(Collider c)
        {
            Rigidbody body = c.rigidbody;
            return body != null && !body.isKinematic;
        }

        static List<Rigidbody> Extrapolated()
        {
            return Host.Live<Rigidbody>().FindAll(b => b.interpolation == RigidbodyInterpolation.Extrapolate);
        }

        /// <summary>Puts extrapolated bodies back where the last step left them, unless a script has moved them since.</summary>
        internal static void BeginFrame()
        {
            foreach (Rigidbody body in Extrapolated())
            {
                if (body._Shown && body.transform.position == body._ShownPosition)
                {
                    body.transform.position = body._StepPosition;
                }
                body._Shown = false;
            }
        }

        /// <summary>Moves extrapolated bodies on by the part of a step that the frame's time left over.</summary>
        internal static void EndFrame(float leftOver)
        {
            foreach (Rigidbody body in Extrapolated())
            {
                if (!body.isKinematic)
                {
                    body._StepPosition = body.transform.position;
                    body._ShownPosition = body._StepPosition + body.velocity * leftOver;
                    body.transform.position = body._ShownPosition;
                    body._Shown = true;
                }
            }
        }

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = LiveColliders();
            List<Collider> moving = colliders.FindAll(c => Moves(c));
            // Solid colliders here exclude every moving body, so two non-kinematic bodies pass
            // through each other, unlike Unity, where they collide.
            List<Collider> solid = colliders.FindAll(c => !c.isTrigger && !Moves(c));
            List<Collider> triggers = colliders.FindAll(c => c.isTrigger);
            List<CharacterJoint> joints = Host.Live<CharacterJoint>();
            foreach (Collider c in moving)
            {
                c.rigidbody.Integrate(dt);
            }

            Dictionary<Collider, HashSet<Collider>> touching = new Dictionary<Collider, HashSet<Collider>>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Collision, Collision>> begun = new List<KeyValuePair<Collision, Collision>>();
            for (int iteration = 0; iteration < 4; iteration++)
            {
                foreach (CharacterJoint joint in joints)
                {
                    joint.Solve();
                }
                foreach (Collider body in moving)
                {
                    body.rigidbody.Constrain();
                    if (!body.isTrigger)
                    {
                        foreach (Collider other in solid)
                        {
                            Collision collision = Resolve(body, other, touching);
                            if (collision != null)
                            {
                                begun.Add(new KeyValuePair<Collision, Collision>(collision, Mirror(collision, body)));
                            }
                        }
                    }
                }
            }

            foreach (Collider body in moving)
            {
                body.rigidbody.Constrain();
            }

            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            foreach (Collider trigger in triggers)
            {
                foreach (Collider body in moving)
                {
                    Vector3 point, normal;
                    if (body != trigger && trigger.Closest(Center(body), out point, out normal) < body.Radius
                        && Touch(touching, body, trigger))
                    {
                        entered.Add(new KeyValuePair<Collider, Collider>(trigger, body));
                    }
                }
            }
            _Contacts = touching;

            foreach (KeyValuePair<Collision, Collision> pair in begun)
            {
                Host.SendToObject(pair.Value.collider.gameObject, "OnCollisionEnter", pair.Key);
                Host.SendToObject(pair.Key.collider.gameObject, "OnCollisionEnter", pair.Value);
            }
            // Only the enter messages are sent in this stub. Unity also sends OnCollisionStay,
            // OnCollisionExit, OnTriggerStay and OnTriggerExit. Triggers here fire only for
            // non-kinematic bodies, while Unity also fires them for kinematic ones.
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                if (pair.Key.enabled && pair.Value.enabled)
                {
                    Host.SendToObject(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
                    Host.SendToObject(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
                }
            }
        }

        /// <summary>The collider's centre in world space.</summary>
        static Vector3 Center(Collider c)
        {
            SphereCollider sphere = c as SphereCollider;
            return c.transform.TransformPoint(sphere != null ? sphere.center : ((BoxCollider)c).center);
        }

        /// <summary>Notes the pair as touching; true when it wasn't touching in the last step nor yet in this one.</summary>
        static bool Touch(Dictionary<Collider, HashSet<Collider>> touching, Collider body, Collider other)
        {
            HashSet<Collider> set;
            if (!touching.TryGetValue(body, out set))
            {
                set = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
                touching[body] = set;
            }
            HashSet<Collider> before;
            bool isNew = set.Add(other) && !(_Contacts.TryGetValue(body, out before) && before.Contains(other));
            return isNew;
        }

        /// <summary>Pushes a moving body out of a solid collider and stops its velocity into it; the collision when contact begins.</summary>
        static Collision Resolve(Collider body, Collider other, Dictionary<Collider, HashSet<Collider>> touching)
        {
            Rigidbody rb = body.rigidbody;
            Vector3 center = Center(body);
            float radius = body.Radius;
            Vector3 point, normal;
            float distance = other.Closest(center, out point, out normal);
            if (distance >= radius)
            {
                return null;
            }
            Vector3 otherVelocity = other.rigidbody != null && !other.rigidbody.isKinematic ? other.rigidbody.velocity : Vector3.zero;
            Vector3 relative = rb.velocity - otherVelocity;
            rb.transform.position += normal * (radius - distance);
            float into = Vector3.Dot(relative, normal);
            if (into < 0)
            {
                float bounce = -into > BounceThreshold ? Bounciness(body, other) : 0;
                Vector3 tangent = relative - normal * into;
                float slip = Mathf.Min(tangent.magnitude, Friction(body, other) * (1 + bounce) * -into);
                rb.velocity -= normal * ((1 + bounce) * into) + tangent.normalized * slip;
            }
            if (!Touch(touching, body, other))
            {
                return null;
            }
            Collision collision = new Collision();
            collision.collider = other;
            collision.relativeVelocity = relative;
            ContactPoint contact = new ContactPoint();
            contact.point = point;
            contact.normal = normal;
            collision.contacts = new ContactPoint[] { contact };
            return collision;
        }

        static Collision Mirror(Collision collision, Collider body)
        {
            Collision mirror = new Collision();
            mirror.collider = body;
            mirror.relativeVelocity = collision.relativeVelocity;
            ContactPoint contact = collision.contacts[0];
            contact.normal = -contact.normal;
            mirror.contacts = new ContactPoint[] { contact };
            return mirror;
        }

        static float Bounciness(Collider a, Collider b)
        {
            return ((a.material != null ? a.material.bounciness : 0) + (b.material != null ? b.material.bounciness : 0)) * 0.5f;
        }

        static float Friction(Collider a, Collider b)
        {
            return ((a.material != null ? a.material.dynamicFriction : 0.6f) + (b.material != null ? b.material.dynamicFriction : 0.6f)) * 0.5f;
        }
    }
}
