using UnityEngine;

public class Trampoline : MonoBehaviour
{
    [SerializeField] private float initialBounceForce = 10f;
    [SerializeField] private float bounceDamping = 0.9f;        //gradually reduces the jump

    private float currentBounceForce;

    private void Start()
    {
        currentBounceForce = initialBounceForce;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            Rigidbody playerRigidbody = collision.gameObject.GetComponent<Rigidbody>();
            PlayerMovement player = collision.gameObject.GetComponent<PlayerMovement>();

            if (player != null)
            {
               if (player.IsGrounded()) //when the player is first on the trampoline it starts with the  initial trampoline force
                    currentBounceForce = initialBounceForce;

               playerRigidbody.velocity = new Vector3(playerRigidbody.velocity.x, currentBounceForce, playerRigidbody.velocity.z);   //keeping the other two component and only modifing the  arbitarany y one

               currentBounceForce *= bounceDamping; //reducing the force cause the player is still on the trampolin
            }
        }
    }
}
