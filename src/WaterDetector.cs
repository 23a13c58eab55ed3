/*
 * Logs a message when this object's collider starts touching an object tagged Water.
 */
using UnityEngine;

public class WaterDetector : MonoBehaviour
{
    [SerializeField] PlayerMovement player;

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.CompareTag("Water"))
        {
            Debug.Log("water");
        }
    }
}
