/*
 * Draws where a throw will go: the arc from a start point and velocity, one point per fixed step
 * as the physics moves the body (gravity, then its drag, and the drag CubeBehavior gives a falling
 * box), into the LineRenderer, cut where a segment first meets a collider, and puts hitMarker
 * there. Triggers, this object and the thrown object are passed through.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class TrajectoryPredictor : MonoBehaviour
{
    public Transform hitMarker;
    public int maxPoints = 150;          // one per fixed step, 3 s of flight at 0.02
    public float skipDistance = 0.01f;   // how far past an ignored collider the ray goes on

    private LineRenderer lineRenderer;
    private readonly List<Vector3> points = new List<Vector3>();

    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void Start()
    {
        // Nothing is shown until an aim starts
        SetTrajectoryVisible(false);
    }

    public void PlotTrajectory(Vector3 start, Vector3 velocity, Rigidbody body)
    {
        float dt = Time.fixedDeltaTime;
        Vector3 gravity = Physics.gravity;
        Vector3 hitPoint = Vector3.zero;
        bool hasHit = false;
        float drag = body.drag;
        CubeBehavior cube = body.GetComponent<CubeBehavior>();

        points.Clear();
        points.Add(start);
        for (int i = 1; i < maxPoints && !hasHit; i++)
        {
            // One physics step: gravity, then the body's drag
            velocity += gravity * dt;
            velocity *= Mathf.Max(0f, 1f - drag * dt);
            Vector3 next = points[points.Count - 1] + velocity * dt;
            hasHit = CastSegment(points[points.Count - 1], next, body.transform, out hitPoint);
            points.Add(hasHit ? hitPoint : next);

            // A falling box switches drag as CubeBehavior.FallSlowly does
            if (cube != null && velocity.y < -cube.fallSpeed * 0.1f)
            {
                if (!cube.fallSlowly)
                {
                    drag = 0f;
                }
                else if (velocity.y > -cube.fallSpeed)
                {
                    drag = 3f;
                }
            }
        }

        lineRenderer.positionCount = points.Count;
        for (int i = 0; i < points.Count; i++)
        {
            lineRenderer.SetPosition(i, points[i]);
        }

        // Without a hit the marker waits at the end of the drawn arc
        if (hitMarker != null)
        {
            hitMarker.position = points[points.Count - 1];
        }
    }

    public void SetTrajectoryVisible(bool visible)
    {
        lineRenderer.enabled = visible;
        if (hitMarker != null)
        {
            hitMarker.gameObject.SetActive(visible);
        }
    }

    // First solid hit on the segment from..to; ignored colliders are stepped over.
    private bool CastSegment(Vector3 from, Vector3 to, Transform ignore, out Vector3 hitPoint)
    {
        hitPoint = to;
        float length = Vector3.Distance(from, to);
        if (length <= 0f)
        {
            return false;
        }

        Vector3 dir = (to - from).normalized;
        while (length > 0f && Physics.Raycast(from, dir, out RaycastHit hit, length))
        {
            if (!IsIgnored(hit.collider, ignore))
            {
                hitPoint = hit.point;
                return true;
            }
            float skip = hit.distance + skipDistance;
            from += dir * skip;
            length -= skip;
        }
        return false;
    }

    private bool IsIgnored(Collider other, Transform ignore)
    {
        if (other.isTrigger)
        {
            return true;
        }
        for (Transform t = other.transform; t != null; t = t.parent)
        {
            if (t == transform || t == ignore)
            {
                return true;
            }
        }
        return false;
    }
}
