/*
 * Trigger volume that pushes the player: on entry it hands the assigned PlayerMovement the wind
 * vector, and on exit it stops the wind on the PlayerMovement found on the leaving collider.
 */
using UnityEngine;

public class WindZone : MonoBehaviour
{
    public PlayerMovement playerMovement;

    public Vector3 windDirection = Vector3.forward;

    public float windStrength = 2f;

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            Debug.Log("enter");
            if (playerMovement != null)
            {
                Debug.Log("on");
                // The defaults give forward times 2, a push of (0, 0, 2).
                playerMovement.ApplyWindForce(windDirection * windStrength);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerMovement tempMovement = other.GetComponent<PlayerMovement>();

            if(tempMovement != null)
            {
                tempMovement.StopWindForce();
            }
        }
    }
}
