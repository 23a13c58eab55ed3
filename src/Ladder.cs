/*
 * Carries the player up while they touch the ladder, by turning off rigidbody gravity and moving
 * the transform upward each frame. After contact ends, lifting goes on for stopDelay seconds. Then
 * gravity returns and the player is pushed along their forward direction for forwardMoveTime
 * seconds.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{
    [SerializeField]
    private float liftSpeed = 2f; //  lifting speed
    [SerializeField]
    private float stopDelay = 2f; // delays before stopping
    [SerializeField]
    private float forwardMoveTime = 2f;  // lengths of moving
    [SerializeField]
    private float forwardSpeed = 2f; // speed forward move
    private bool isLifting = false; //check if player is lifting
    private Transform playerTransform; //refrence to the players position
    private Rigidbody playerRigidbody;  // player rigidbody
    private Coroutine stopLiftCoroutine;

    //Ladder detection
    private void OnCollisionEnter(Collision collision)
    {  
        // The !isLifting check ignores new contacts while lifting, including those during the stop
        // delay. Only a contact after lifting has stopped can cancel a forward push that is still
        // running.
        if (collision.gameObject.CompareTag("Player") && !isLifting)
        {
            playerTransform = collision.transform; // referencing player position on the ladder
            playerRigidbody = collision.gameObject.GetComponent<Rigidbody>(); // references the players rigidbody

            if (playerRigidbody != null)
                playerRigidbody.useGravity = false; //disables gravity on the ladder
           
            isLifting = true; //starts lifting
            
            if (stopLiftCoroutine != null)
            {
                StopCoroutine(stopLiftCoroutine); // Stop any existing coroutine
            }
        }
    }

    // When the player steps off/ exits the ladder
    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player") && isLifting)
        {
            stopLiftCoroutine = StartCoroutine(StopLiftingAfterDelay());
        }
    }

    private void Update()
    {
        // Automatically lifting
        if (isLifting && playerTransform != null)
        {
            // Moves the transform directly at liftSpeed units per second. With the defaults the
            // player rises 2 units per second and keeps rising about 4 more units during the
            // 2-second stop delay.
            playerTransform.position += Vector3.up * liftSpeed * Time.deltaTime;  // moving player upwards while he is on the ladder
        }
    }


    private System.Collections.IEnumerator StopLiftingAfterDelay()
    {
        yield return new WaitForSeconds(stopDelay);  // wait for the delay time
        StopLifting();

        // move player forward
        float moveTime = 0f;
        // With forwardSpeed 2 and forwardMoveTime 2, the push covers about 4 units, spread over
        // the frames by Time.deltaTime.
        while (moveTime < forwardMoveTime)
        {
            playerTransform.position += playerTransform.forward * forwardSpeed * Time.deltaTime;  // forward move the player after they have stepped off the ladder
            moveTime += Time.deltaTime;
            yield return null;
        }
    }

    private void StopLifting()
    {
        // stop lifting
        isLifting = false;
        
        // enable gravity once again
        if (playerRigidbody != null)
            playerRigidbody.useGravity = true;
    }
}
