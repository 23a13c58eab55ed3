/*
 * Aims and throws the lifted object at launchAngle. An aim starts from the player's facing and the
 * mouse turns it left and right; the force (set by PlayerMovement's scroll) gives the distance.
 * Predict draws the path through TrajectoryPredictor; ThrowObject lets the object fly with that
 * velocity and ends the lift.
 */
using UnityEngine;

[RequireComponent(typeof(TrajectoryPredictor))]
public class ProjectileThrow : MonoBehaviour
{
    public Rigidbody objectToThrow;
    public float force = 6f;
    public float maxForce = 17f;
    public float launchAngle = 30f;        // degrees above the horizon
    public float mouseSensitivity = 0.1f;  // degrees per unit of mouse delta

    private TrajectoryPredictor trajectoryPredictor;
    private float yawOffset;
    private int lastAimFrame = -10;

    void Awake()
    {
        trajectoryPredictor = GetComponent<TrajectoryPredictor>();
    }

    public void SetMouseDelta(Vector2 delta)
    {
        BeginAim();
        yawOffset = (yawOffset + delta.x * mouseSensitivity) % 360f;
    }

    public void Predict()
    {
        if (objectToThrow == null)
        {
            return;
        }
        trajectoryPredictor.PlotTrajectory(objectToThrow.transform.position, ThrowVelocity(), objectToThrow);
        trajectoryPredictor.SetTrajectoryVisible(true);
    }

    public void ThrowObject()
    {
        if (objectToThrow == null)
        {
            return;
        }

        Vector3 velocity = ThrowVelocity();
        objectToThrow.isKinematic = false;
        objectToThrow.velocity = velocity;

        trajectoryPredictor.SetTrajectoryVisible(false);

        // The lift ends with the throw
        PlayerMovement player = GetComponent<PlayerMovement>();
        if (player != null)
        {
            player.ThrowBox();
        }
    }

    // An aim that was not going on last frame starts again from the player's facing
    private void BeginAim()
    {
        if (Time.frameCount > lastAimFrame + 1)
        {
            yawOffset = 0f;
        }
        lastAimFrame = Time.frameCount;
    }

    private Vector3 ThrowVelocity()
    {
        BeginAim();
        force = Mathf.Clamp(force, 0f, maxForce);
        float yaw = transform.eulerAngles.y + yawOffset;
        return Quaternion.Euler(-launchAngle, yaw, 0f) * Vector3.forward * force;
    }
}
