using System.Collections;
using UnityEngine;
using DG.Tweening;

public class NinjaWarriorLastObstacle : MonoBehaviour
{
    public GameObject targetObject; // Objek yang akan dipindahkan
    public float moveX = 50f; // Pergerakan di sumbu X dalam satuan unit
    public float moveY = -80f; // Pergerakan di sumbu Y dalam satuan unit (akan ke bawah karena nilai negatif)
    public float moveDurationX = 3f; // Durasi pergerakan di sumbu X
    public float moveDurationY = 2f; // Durasi pergerakan di sumbu Y
    public float returnDelay = 5f; // Jeda sebelum kembali ke posisi awal
    public float returnDuration = 2f; // Durasi pergerakan kembali ke posisi awal
    public bool canMoveY = true; // Apakah objek dapat bergerak di sumbu Y
    public float startDelay = 2f; // Jeda sebelum mulai bergerak

    private Vector3 originalPosition; // Posisi awal objek
    private bool isMoving; // Urutan gerak sedang berjalan

    void Start()
    {
        if (targetObject != null)
        {
            // Simpan posisi awal objek
            originalPosition = targetObject.transform.position;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !isMoving)
        {
            // Mulai pergerakan setelah jeda
            StartCoroutine(DelayedMoveObject());
        }
    }

    private IEnumerator DelayedMoveObject()
    {
        if (targetObject == null)
            yield break;
        isMoving = true;

        // Jeda sebelum mulai bergerak
        yield return new WaitForSeconds(startDelay);

        // Gerak ke sisi kanan terlebih dahulu
        targetObject.transform.DOMoveX(originalPosition.x + moveX, moveDurationX).SetEase(Ease.InCubic).OnComplete(() =>
        {
            if (canMoveY)
            {
                // Gerak ke bawah
                targetObject.transform.DOMoveY(originalPosition.y + moveY, moveDurationY).SetEase(Ease.InCubic).OnComplete(() =>
                {
                    // Setelah selesai bergerak ke bawah, mulai coroutine untuk kembali ke posisi awal
                    StartCoroutine(ReturnToOriginalPosition());
                });
            }
            else
            {
                // Kembali ke posisi awal jika canMoveY false
                StartCoroutine(ReturnToOriginalPosition());
            }
        });
    }

    private IEnumerator ReturnToOriginalPosition()
    {
        if (targetObject == null)
            yield break;

        // Jeda sebelum kembali ke posisi awal
        yield return new WaitForSeconds(returnDelay);

        // Kembalikan objek ke posisi awal
        Vector3 startPosition = targetObject.transform.position;
        float elapsedTime = 0f;

        while (elapsedTime < returnDuration)
        {
            targetObject.transform.position = Vector3.Lerp(startPosition, originalPosition, elapsedTime / returnDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        targetObject.transform.position = originalPosition;
        isMoving = false;
    }
}
