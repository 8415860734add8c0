// Stand-in for UnityEngine.Rigidbody (velocity, forces, drag and gravity integrated each fixed step onto the Transform),
// ForceMode, RigidbodyConstraints, and the plain Joint, FixedJoint, HingeJoint and Cloth components.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [NonSerialized] Vector3 m_Velocity, m_AngularVelocity, m_DeltaV;
        float m_Mass = 1f;
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_DeltaV += force / m_Mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: m_DeltaV += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: m_DeltaV += force / m_Mass; break;
                default: m_DeltaV += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        /// One fixed step: forces, gravity and drag change the velocities, which then move the Transform.
        internal void Integrate(float dt)
        {
            Vector3 dv = m_DeltaV;
            m_DeltaV = Vector3.zero;
            if (isKinematic || transform == null) return;
            m_Velocity += dv;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            m_Velocity *= Math.Max(0f, 1f - drag * dt);
            m_AngularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            if (m_AngularVelocity.magnitude > maxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) m_AngularVelocity.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) m_AngularVelocity.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) m_AngularVelocity.z = 0f;
            if (m_Velocity.sqrMagnitude > 0f) transform.position += m_Velocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 1e-9f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity) * transform.rotation;
        }
    }

    /// <summary>
    /// Empty: joints here connect and constrain nothing, unlike Unity's; FixedJoint and HingeJoint
    /// add nothing to this.
    /// </summary>
    public class Joint : Component { }

    public class FixedJoint : Joint { }

    public class HingeJoint : Joint { }

    /// <summary>
    /// Empty: no cloth is simulated, unlike Unity's Cloth.
    /// </summary>
    public class Cloth : Component { }
}
