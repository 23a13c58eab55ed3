/*
 * Aims and throws the lifted object. An aim starts from the player's facing at launchAngle; the
 * mouse turns it (x left and right, y up and down). Predict draws the path for the current force
 * through TrajectoryPredictor; ThrowObject lets the object fly with that velocity and ends the lift.
 */
using UnityEngine;

[RequireComponent(typeof(TrajectoryPredictor))]
public class ProjectileThrow : MonoBehaviour
{
    public Rigidbody objectToThrow;
    public float force = 6f;
    public float maxForce = 17f;
    public float launchAngle = 30f;        // degrees above the horizon when an aim starts
    public float mouseSensitivity = 0.1f;  // degrees per unit of mouse delta
    public float minAngle = -20f;
    public float maxAngle = 80f;

    private TrajectoryPredictor trajectoryPredictor;
    private float yawOffset;
    private float pitch;
    private int lastAimFrame = -10;

    private TrajectoryPredictor Predictor
    {
        get
        {
            if (trajectoryPredictor == null)
            {
                trajectoryPredictor = GetComponent<TrajectoryPredictor>();
            }
            return trajectoryPredictor;
        }
    }

    public void SetMouseDelta(Vector2 delta)
    {
        BeginAim();
        yawOffset = (yawOffset + delta.x * mouseSensitivity) % 360f;
        pitch = Mathf.Clamp(pitch + delta.y * mouseSensitivity, minAngle, maxAngle);
    }

    public void Predict()
    {
        if (objectToThrow == null)
        {
            return;
        }
        BeginAim();
        Predictor.PlotTrajectory(objectToThrow.transform.position, ThrowVelocity(), objectToThrow.transform);
        Predictor.SetTrajectoryVisible(true);
    }

    public void ThrowObject()
    {
        if (objectToThrow == null)
        {
            return;
        }

        BeginAim();
        Vector3 velocity = ThrowVelocity();
        objectToThrow.isKinematic = false;
        objectToThrow.velocity = velocity;

        Predictor.SetTrajectoryVisible(false);
        lastAimFrame = -10;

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
            pitch = launchAngle;
        }
        lastAimFrame = Time.frameCount;
    }

    private Vector3 ThrowVelocity()
    {
        force = Mathf.Clamp(force, 0f, maxForce);
        float yaw = transform.eulerAngles.y + yawOffset;
        return Quaternion.Euler(-pitch, yaw, 0f) * Vector3.forward * force;
    }
}
