/*
 * Lets everything except objects tagged Cube pass through. Contact with anything else, by
 * collision or trigger, turns the box collider into a trigger, and contact with a Cube makes it
 * solid again.
 */
using UnityEngine;

public class TransparantWall : MonoBehaviour
{
    private BoxCollider boxCollider;

    private void Start()
    {
        boxCollider = this.gameObject.GetComponent<BoxCollider>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (!other.gameObject.CompareTag("Cube"))
        {
            boxCollider.isTrigger = true;

        }
        else
        {
            boxCollider.isTrigger = false;

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Cube"))
        {
            boxCollider.isTrigger = true;

        }
        else
        {
            boxCollider.isTrigger = false;

        }
    }


}
