/*
 * Pushes every listed rigidbody with a force whose direction sweeps smoothly on each physics step,
 * making decorations sway.
 */
using UnityEngine;

namespace AquariumEngine
{
public class DecoMover : MonoBehaviour
{
    public UnityEngine.Rigidbody[] allRigidBodies;
    public float forcePower = 5f;

    private float forceAngle;
    private HingeJoint[] _allHingeJoints;

    HingeJoint[] allHingeJoints
    {
        get { if (_allHingeJoints == null) _allHingeJoints = GetComponentsInChildren<HingeJoint>(); return _allHingeJoints; }
    }

    void Awake()
    {
        // A random start phase in radians keeps several movers out of step.
        this.forceAngle = UnityEngine.Random.Range(0f, 6f);
    }

    void FixedUpdate()
    {
        ApplyForces();
    }
    void ApplyForces()
    {
        // x follows sine, z follows cosine and y follows sine at double rate, all scaled by
        // forcePower, so one cycle takes about 2π seconds of accumulated time.
        var forceVec = new Vector3(UnityEngine.Mathf.Sin(this.forceAngle) * this.forcePower, UnityEngine.Mathf.Sin(this.forceAngle*2.0f) * this.forcePower, UnityEngine.Mathf.Cos(this.forceAngle) * this.forcePower );
        this.forceAngle += Time.deltaTime;
        // Wrapping keeps the angle inside one period so the float never grows without bound.
        if (this.forceAngle > 2 * Mathf.PI) this.forceAngle -= 2 * Mathf.PI;
        foreach (var rb in allRigidBodies) rb.AddForce(forceVec, ForceMode.Force);
    }
}
}
