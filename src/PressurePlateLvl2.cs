using UnityEngine;
using DG.Tweening;

public class PressurePlateLvl2 : MonoBehaviour
{
    public GameObject objectToMove; // Objek yang ingin dipindahkan
    public float moveDistance = 20f; // Jarak yang ingin dipindahkan objek pada sumbu Y
    public float moveDuration = 2f; // Durasi gerakan
    public float moveDurationToStartingPosition = 1f; // Durasi gerakan ke posisi awal

    private Vector3 originalPosition; // Posisi awal objek
    private int objectsOnPlate; // Jumlah Player dan batu di atas pelat

    void Start()
    {
        // Simpan posisi awal objek
        originalPosition = objectToMove.transform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Batu"))
        {
            // Panggil fungsi untuk memindahkan objek ke posisi target
            objectsOnPlate++;
            MoveObjectToTarget();
        }
    } 

    private void OnTriggerExit(Collider other)
    {
        if ((other.CompareTag("Player") || other.CompareTag("Batu")) && --objectsOnPlate == 0)
        {
            // Panggil fungsi untuk memindahkan objek ke posisi awal saat pelat kosong
            MoveObjectBack();
        }
    }
    private void MoveObjectToTarget()
    {
        // Gerakkan objek ke posisi target pada sumbu Y dengan durasi yang ditentukan
        objectToMove.transform.DOMoveY(originalPosition.y + moveDistance, moveDuration);
    }

    private void MoveObjectBack()
    {
        // Gerakkan objek kembali ke posisi awal dengan durasi kedua
        objectToMove.transform.DOMove(originalPosition, moveDurationToStartingPosition);
    }
}
