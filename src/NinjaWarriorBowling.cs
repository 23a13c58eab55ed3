using UnityEngine;
using DG.Tweening;

public class NinjaWarriorBowling : MonoBehaviour
{
    public Transform objectToMove; // Referensi ke objek yang akan digerakkan dan dirotasi.
    public float moveDistance = -90f; // Jarak pergerakan objek di sumbu Z.
    public float moveDuration = 10f; // Durasi pergerakan objek.
    public float rotationAngle = 180f; // Sudut rotasi di sumbu X.

    private Vector3 originalPosition; // Posisi awal objek.
    private Quaternion originalRotation; // Rotasi awal objek.

    void Start()
    {
        originalPosition = objectToMove.position; // Simpan posisi awal objek.
        originalRotation = objectToMove.rotation; // Simpan rotasi awal objek.
    }

    public void StartMovementAndRotation()
    {
        // Gerakkan objek dan rotasi secara bersamaan.
        objectToMove.DOMoveZ(originalPosition.z + moveDistance, moveDuration).SetEase(Ease.InOutQuad);

        // Rotasi objek secara bersamaan dengan pergerakan.
        objectToMove.DORotate(new Vector3(-rotationAngle, 0, 0), moveDuration, RotateMode.LocalAxisAdd)
            .SetEase(Ease.InOutQuad)
            .OnComplete(() =>
            {
                // Tunggu selama 5 detik, kemudian kembalikan objek ke posisi awal.
                Invoke("ReturnToOriginalPosition", 5f);
            });
    }

    // Fungsi untuk mengembalikan objek ke posisi awal.
    void ReturnToOriginalPosition()
    {
        // Kembalikan objek ke posisi awal.
        objectToMove.DOMove(originalPosition, moveDuration).SetEase(Ease.InOutQuad);

        // Kembalikan objek ke rotasi awal.
        objectToMove.DORotateQuaternion(originalRotation, moveDuration).SetEase(Ease.InOutQuad);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Invoke("StartMovementAndRotation", 3f);

        }
    }
}
