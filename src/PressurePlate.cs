/*
 * Raises a row of objects one after another while the player or a Preassure-tagged object rests on
 * this plate. With isUseWaitTime set, the wind collider is switched on, and once the plate is
 * found empty after an exit the objects are lowered after waitTime and the wind switched off; a
 * new press before then cancels that lowering. Without it, the first press destroys
 * targetToDestroy and the objects stay raised.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PressurePlate : MonoBehaviour
{
    public Transform[] objectsToMove;
    public float moveDistance = 2f;
    public float delayBetweenMoves = 0.5f;
    public float moveDuration = 1f;
    public Collider windCollider;
    public float waitTime = 10f;
    public bool isUseWaitTime = true;
    public GameObject targetToDestroy;

    private Vector3[] initialPositions;
    private bool isInTrigger = false;
    private Coroutine moveBackCoroutine;

    void Start()
    {
        // Entries left null in objectsToMove keep a zero position here; each loop below skips them
        // with the same null check.
        initialPositions = new Vector3[objectsToMove.Length];
        for (int i = 0; i < objectsToMove.Length; i++)
        {
            if (objectsToMove[i] != null)
            {
                initialPositions[i] = objectsToMove[i].position;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Preassure") || other.CompareTag("Player"))
        {
            // OnTriggerStay fires every physics step, so this latch limits each press to one
            // raise; only CheckExitAfterDelay clears it.
            if (!isInTrigger)
            {
                isInTrigger = true;
                Debug.Log("Move");
                if (moveBackCoroutine != null)
                {
                    StopCoroutine(moveBackCoroutine); // Pelat ditekan lagi sebelum waktu tunggu habis
                }
                StartCoroutine(MoveObjects());

                if (isUseWaitTime)
                {
                    windCollider.enabled = true;
                }
                else
                {
                    windCollider.enabled = false;
                    Destroy(targetToDestroy);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (isUseWaitTime)
        {
            // Any collider leaving starts the check, whatever its tag, because the check itself
            // looks for tagged objects still on the plate.
            StartCoroutine(CheckExitAfterDelay(other));
        }
        else if (isInTrigger)
        {
            KeepObjectsAtMoveDistance(); // Pastikan objek tetap di tempat setelah pintu terbuka
            windCollider.enabled = false;
        }

    }



    IEnumerator CheckExitAfterDelay(Collider other)
    {
        yield return new WaitForSeconds(0.1f); // Tunggu sebentar untuk memastikan exit selesai diproses

        Vector3 center = transform.position;
        Bounds bounds = GetComponent<Collider>().bounds;
        // The box is axis-aligned and centred on the transform position with the collider's bounds
        // extents, so it matches the plate only when the collider is centred on the transform.
        Collider[] colliders = Physics.OverlapBox(center, bounds.extents, Quaternion.identity);

        bool anyObjectInside = false;
        foreach (Collider collider in colliders)
        {
            if (collider.CompareTag("Preassure") || collider.CompareTag("Player"))
            {
                anyObjectInside = true;
                break;
            }
        }

        if (!anyObjectInside)
        {
            Debug.Log("No Preassure or Player objects inside after " + other.name + " exited");

            if (isInTrigger)
            {
                Debug.Log("Moving objects back...");
                isInTrigger = false;
                // Stored so that a press arriving during waitTime can stop it in OnTriggerStay.
                moveBackCoroutine = StartCoroutine(WaitAndMoveBack());
            }
        }
        else
        {
            Debug.Log("Still Preassure or Player objects inside the trigger, exit logic skipped.");
        }
    }

    IEnumerator MoveObjects()
    {
        for (int i = 0; i < objectsToMove.Length; i++)
        {
            if (objectsToMove[i] != null)
            {
                Vector3 targetPosition = initialPositions[i] + new Vector3(0, moveDistance, 0);
                objectsToMove[i].DOMove(targetPosition, moveDuration).SetEase(Ease.InOutSine);
                // The wait follows each non-null object only, so with three objects and a 0.5 s
                // delay the tweens start at 0, 0.5 and 1.0 s.
                yield return new WaitForSeconds(delayBetweenMoves);
            }
        }
    }

    IEnumerator WaitAndMoveBack()
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < objectsToMove.Length; i++)
        {
            if (objectsToMove[i] != null)
            {
                objectsToMove[i].DOMove(initialPositions[i], moveDuration).SetEase(Ease.InOutSine);
                yield return new WaitForSeconds(delayBetweenMoves);
            }
        }

        // Nonaktifkan collider setelah objek kembali ke posisi awal
        if (windCollider != null)
        {
            // The wind stays on while the objects are lowered and goes off one delayBetweenMoves
            // after the last lowering tween starts.
            windCollider.enabled = false;
        }
    }

    void KeepObjectsAtMoveDistance()
    {
        for (int i = 0; i < objectsToMove.Length; i++)
        {
            if (objectsToMove[i] != null)
            {
                Vector3 targetPosition = initialPositions[i] + new Vector3(0, moveDistance, 0);
                // Sets positions directly instead of tweening, snapping each object to its raised
                // height.
                objectsToMove[i].position = targetPosition;
            }
        }
    }
}
