using System.Collections;
using UnityEngine;
using DG.Tweening;

public class NinjaWarriorTrueOrFake : MonoBehaviour
{
    public Transform originalPositionObject; // Objek yang berubah pada sumbu Y
    public float moveDistance = 0.2f; // Jarak perpindahan di sumbu Y
    public float duration = 0.2f; // Durasi gerakan
    public float delayBeforeReturning = 0f; // Delay sebelum kembali ke posisi awal

    public float moveDistanceCollapse = -50f; // Jarak perpindahan di sumbu Y
    public float durationCollapse = 2f; // Durasi gerakan
    public float delayBeforeReturningCollapse= 5f; // Delay sebelum kembali ke posisi awal

    private Vector3 originalPosition; // Posisi awal untuk originalPositionObject
    private Coroutine triggerCoroutine; // Coroutine untuk trigger tertentu
    private bool isPlayerOn; // Player masih di atas platform
    void Start()
    {

        // Simpan posisi awal objek
        originalPosition = originalPositionObject.position;

        // Hitung posisi baru pada sumbu Y
        Vector3 targetPosition = originalPositionObject.position + new Vector3(0, moveDistance, 0);

        // Objek kedua berpindah ke posisi target pada sumbu Y, lalu kembali dengan delay
        originalPositionObject.DOMove(targetPosition, duration).OnComplete(() =>
        {
            // Delay sebelum kembali ke posisi awal
            originalPositionObject.DOMove(originalPosition, duration).SetDelay(delayBeforeReturning);
            triggerCoroutine = StartCoroutine(MoveAfterDelay());
        });
        
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerOn = true;
            // Hitung posisi baru pada sumbu Y dari posisi awal
            Vector3 targetPosition = originalPosition + new Vector3(0, moveDistance, 0);

            // Objek kedua berpindah ke posisi target pada sumbu Y, lalu kembali dengan delay
            originalPositionObject.DOMove(targetPosition, duration).OnComplete(() =>
            {
                // Delay sebelum kembali ke posisi awal
                originalPositionObject.DOMove(originalPosition, duration).SetDelay(delayBeforeReturning);
                if (isPlayerOn)
                {
                    if (triggerCoroutine != null)
                    {
                        StopCoroutine(triggerCoroutine); // Hanya satu coroutine yang berjalan
                    }
                    triggerCoroutine = StartCoroutine(MoveAfterDelay());
                }
            });

            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Jika keluar dari trigger tertentu, hentikan coroutine
        if (other.CompareTag("Player"))
        {
            isPlayerOn = false;
        }
        if (other.CompareTag("Player") && triggerCoroutine != null)
        {
            StopCoroutine(triggerCoroutine);
            triggerCoroutine = null;
        }

    }
    private IEnumerator MoveAfterDelay()
    {
        yield return new WaitForSeconds(3f);

        // Hitung posisi baru pada sumbu Y
        Vector3 targetPosition = originalPosition + new Vector3(0, moveDistanceCollapse, 0);

        // Objek kedua berpindah ke posisi target pada sumbu Y, lalu kembali dengan delay
        originalPositionObject.DOMove(targetPosition, durationCollapse).OnComplete(() =>
        {
            // Delay sebelum kembali ke posisi awal
            originalPositionObject.DOMove(originalPosition, durationCollapse).SetDelay(delayBeforeReturningCollapse);

        });
    }
}
