/*
 * Forwards each collision with a Stone-tagged object to the owning CrackedCollision as the
 * relative impact speed; Initialize must run first to set that owner.
 */
using UnityEngine;

public class ChildCollisionHandler : MonoBehaviour
{
    private CrackedCollision parentScript;
    private float minimumForce;

    public void Initialize(CrackedCollision parent, float minForce)
    {
        parentScript = parent;
        minimumForce = minForce;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Stone"))
        {
            float collisionForce = collision.relativeVelocity.magnitude;
            parentScript.RegisterCollision(collisionForce);
        }
    }
}
