using UnityEngine;
using DG.Tweening;
using System.Collections;

public class MoveObject : MonoBehaviour
{
    public Transform targetTransform;
    public float moveDistance = 13f;
    public float cooldown = 2f; // Jeda waktu antara dua pergerakan
    private Vector3 originalPosition;
    private bool isMoving = false;

    void Start()
    {
        // Simpan posisi awal target transform
        if (targetTransform != null)
        {
            originalPosition = targetTransform.position;

            // Mulai rutinitas pergerakan naik turun
            StartCoroutine(MoveRoutine());
        }
        else
        {
            Debug.LogError("Target Transform is not assigned.");
        }
    }

    IEnumerator MoveRoutine()
    {
        while (true)
        {
            if (!isMoving)
            {
                isMoving = true;
               

                // Gerakkan target sesuai moveDistance di sepanjang sumbu Y
                targetTransform.DOMoveY(originalPosition.y + moveDistance, 3f).OnComplete(() =>
                {
                    // Mulai cooldown sebelum kembali ke posisi awal
                    StartCoroutine(CooldownRoutine(() =>
                    {
                        // Kembali ke posisi awal
                        targetTransform.DOMoveY(originalPosition.y, 3f).OnComplete(() =>
                        {
                            // Mulai cooldown sebelum pergerakan berikutnya
                            StartCoroutine(CooldownRoutine(() =>
                            {
                                isMoving = false; // Siap untuk pergerakan berikutnya
                            }));
                        });
                    }));
                });
            }
            yield return null; // Tunggu frame berikutnya sebelum memeriksa kondisi lagi
        }
    }

    IEnumerator CooldownRoutine(System.Action onCooldownComplete)
    {
        yield return new WaitForSeconds(cooldown);
        onCooldownComplete?.Invoke();
    }

    // Ketika objek tertarik ke atas dan melakukan kontak dengan benda lain, benda itu akan menjadi child dari objek ini
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Seed"))
        {
            other.gameObject.transform.SetParent(transform);
        }

    }
    // Ketika objek lain tidak lagi bersentuhan, hapus parent-nya
    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Seed"))
        {
            other.gameObject.transform.SetParent(null);
            other.gameObject.transform.localScale = Vector3.one;
        }
    }
}
