/*
 * Turns an arrow pivot every frame to face the current objective on the horizontal plane. The
 * objective is the seed until SeedEquipped(true) is called. After that it is the first checkpoint
 * not yet reported through CheckpointCompleted, and finally the universe door once every
 * checkpoint is reported. Other code reaches it through the static instance set in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NavigatorArrowLocator : MonoBehaviour
{
    public static NavigatorArrowLocator instance;
    
    public Transform pivot;
    public Transform seed;
    public List<Transform> checkpoints = new List<Transform>();
    public Transform universeDoor;

    private bool isSeedEquipped = false;
    /// <summary>
    /// Holds 1-based checkpoint numbers; as a set it ignores repeated reports.
    /// </summary>
    private HashSet<int> completedCheckpoints = new HashSet<int>();

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        RotateArrowToTarget();
    }

    private void RotateArrowToTarget()
    {
        Transform targetLocation = DetermineTargetLocation();

        // With no target, the arrow keeps its last rotation.
        if (targetLocation == null)
        {
            return;
        }

        Vector3 directionToTarget = targetLocation.position - pivot.position;
        // Zeroing Y keeps the arrow level when the target is higher or lower. A target straight
        // above or below gives a zero vector, which is skipped because LookRotation needs a
        // direction.
        directionToTarget.y = 0; // Keep the rotation in the horizontal plane

        if (directionToTarget != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(directionToTarget);
            
            // Calculate the angle on the Y axis and normalize it to ensure a consistent range
            var yRotation = targetRotation.eulerAngles.y;
            yRotation = yRotation < 0 ? yRotation + 360 : yRotation;

            pivot.rotation = Quaternion.Euler(0, yRotation, 0);
        }
    }

    private Transform DetermineTargetLocation()
    {
        if (!isSeedEquipped && seed != null)
        {
            return seed;
        }
        
        if (isSeedEquipped)
        {
            foreach (var checkpoint in checkpoints)
            {
                // Checkpoint numbers are 1-based, so CheckpointCompleted(1) marks the first list
                // entry.
                int checkpointIndex = checkpoints.IndexOf(checkpoint) + 1;
                if (!completedCheckpoints.Contains(checkpointIndex))
                {
                    return checkpoint;
                }
            }
        }
        
        // The count matches the list size only after as many distinct numbers as there are
        // checkpoints have been reported.
        if (completedCheckpoints.Count == checkpoints.Count && universeDoor != null)
        {
            return universeDoor;
        }
        
        return null;
    }

    public void SeedEquipped(bool equipped)
    {
        isSeedEquipped = equipped;
    }

    public void CheckpointCompleted(int index)
    {
        completedCheckpoints.Add(index);
    }
}
