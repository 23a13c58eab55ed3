/*
 * Makes a breakable object shatter after enough hard stone hits. Start attaches a
 * ChildCollisionHandler to each direct child that has a collider, and those handlers report impact
 * speeds back to RegisterCollision. Once the count of impacts at or above minimumForce reaches
 * countToSimulatePhysics, the children become dynamic rigidbodies and the camera shakes. Their
 * colliders are removed after disableColliderDelay seconds, and the whole object is destroyed two
 * seconds after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrackedCollision : MonoBehaviour
{
    private int collisionCount;
    public int countToSimulatePhysics = 1;
    public float minimumForce = 5f;

    public float disableColliderDelay = 5f;

    void Start()
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Collider>() != null)
            {
                child.gameObject.AddComponent<ChildCollisionHandler>().Initialize(this, minimumForce);
            }
        }
    }

    public void RegisterCollision(float collisionForce)
    {
        if (collisionForce >= minimumForce)
        {
            collisionCount++;

            // The equality test fires the shatter only once, while later hits keep counting past
            // the target; a countToSimulatePhysics of 0 or less never matches.
            if (collisionCount == countToSimulatePhysics) // shatters once
            {
                EnablePhysicsOnChildren();
                StartCoroutine(DisableCollidersAfterDelay());
                StartCoroutine(DestroyCracked());
            }
        }
    }

    private void EnablePhysicsOnChildren()
    {
        Camera.main.GetComponent<ScreenShake>().Shake(1,3,1);
        foreach (Transform child in transform)
        {
            Rigidbody rb = child.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = child.gameObject.AddComponent<Rigidbody>();
                Debug.Log("Added Rigidbody to " + child.name);
            }

            // Enable physics by setting isKinematic to false
            rb.isKinematic = false;

            Debug.Log("Enabled physics on " + child.name);
        }
    }

    private IEnumerator DisableCollidersAfterDelay()
    {
        yield return new WaitForSeconds(disableColliderDelay);

        foreach (Transform child in transform)
        {
            Collider collider = child.GetComponent<Collider>();
            if (collider != null)
            {
                Destroy(collider);
                Debug.Log("Removed Collider from " + child.name);
            }
        }
    }

    private IEnumerator DestroyCracked()
    {
        // With the default 5-second delay, colliders go at 5 seconds and the object at 7.
        yield return new WaitForSeconds(disableColliderDelay+2);

        Destroy(gameObject);
    }
}
