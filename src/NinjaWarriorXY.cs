using UnityEngine;
using DG.Tweening;

public class NinjaWarriorXY : MonoBehaviour
{
    public GameObject objectToMove;
    public float moveUpDistance = 50f;
    public float moveLeftDistance = -15f;
    public float moveDelay = 1f;
    public float moveDuration = 0.5f;
    public float returnDelay = 5f;
    private Vector3 originalPosition;

    void Start()
    {
        originalPosition = objectToMove.transform.position;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Always from the original position; a sequence still running is dropped
            objectToMove.transform.DOKill();

            // Move up first, then move left after a delay, and finally return to original position.
            objectToMove.transform.DOMoveY(originalPosition.y + moveUpDistance, moveDuration).OnComplete(() =>
            {
                objectToMove.transform.DOMoveX(originalPosition.x + moveLeftDistance, moveDuration)
                                      .SetDelay(moveDelay)
                                      .OnComplete(() =>
                                      {
                                          objectToMove.transform.DOMove(originalPosition, moveDuration)
                                                                .SetDelay(returnDelay);
                                      });
            });
        }

    }
}
