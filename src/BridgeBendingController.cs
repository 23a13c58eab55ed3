/*
 * Bends a bridge's child segments away from the player and springs them back. Start records each
 * segment's world position. Each frame, segments within influenceRadius of the player are pushed
 * outward along the player-to-segment direction, and the rest ease back to their recorded
 * positions, both through SmoothDamp with a velocity kept per segment.
 */
using UnityEngine;

public class BridgeBendingController : MonoBehaviour
{
    public Transform playerTransform; // Assign your player character's transform in the Inspector
    public float influenceRadius = 1.0f; // Adjust this radius as needed
    public float bendStrength = 5.0f; // Adjust the bend strength
    public float smoothTime = 0.1f; // Smoothing factor for more realistic movement

    private Transform[] bridgeSegments;
    private Vector3[] originalPositions;
    private Vector3[] velocities;

    void Start()
    {
        // Get references to all the segments of the bridge
        bridgeSegments = GetComponentsInChildren<Transform>();
        // GetComponentsInChildren also returns this object's own transform, which is why Update
        // skips it; all three arrays share one index per transform.
        originalPositions = new Vector3[bridgeSegments.Length];
        velocities = new Vector3[bridgeSegments.Length];

        // Store the original positions of each segment
        for (int i = 0; i < bridgeSegments.Length; i++)
        {
            originalPositions[i] = bridgeSegments[i].position;
        }
    }

    void Update()
    {
        if (playerTransform != null)
        {
            // Get the player's current position
            Vector3 playerPosition = playerTransform.position;

            // Loop through each segment of the bridge
            for (int i = 0; i < bridgeSegments.Length; i++)
            {
                Transform segment = bridgeSegments[i];
                if (segment != transform) // Skip the parent bridge object
                {
                    Vector3 segmentPosition = originalPositions[i]; // bend from the rest position, not the moved one
                    float distance = Vector3.Distance(playerPosition, segmentPosition);

                    if (distance < influenceRadius)
                    {
                        // Calculate how far to bend the segment away from the player
                        float bendAmount = (influenceRadius - distance) / influenceRadius * bendStrength;
                        Vector3 bendDirection = (segmentPosition - playerPosition).normalized;

                        // Calculate the target position for the segment
                        Vector3 targetPosition = segmentPosition + bendDirection * bendAmount;

                        // Smoothly interpolate between the current and target positions
                        segment.position = Vector3.SmoothDamp(segment.position, targetPosition, ref velocities[i], smoothTime);
                    }
                    else
                    {
                        // If the segment is outside the influence radius, smoothly restore its original position
                        segment.position = Vector3.SmoothDamp(segment.position, originalPositions[i], ref velocities[i], smoothTime);
                    }
                }
            }
        }
    }
}
