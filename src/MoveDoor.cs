using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MoveDoor : MonoBehaviour
{
    public Transform objectsToMove; // Objek yang akan digerakkan
    public float moveDistance = 8.5f; // Jarak perpindahan objek pada sumbu Y
    public float moveDuration = 10f; // Durasi perpindahan objek

    private Vector3 initialPosition;  // Posisi awal 
    private float initialYPosition = 30f; // Posisi Y awal
    private float maxYPosition = 38.5f; // Posisi Y maksimal

    void Start()
    {
        // Pastikan objek tidak null
        if (objectsToMove != null)
        {
            // Load posisi terakhir objek dari PlayerPrefs
            float loadedYPosition = PlayerPrefs.GetFloat("ObjectPositionY", initialYPosition);

            // Pastikan posisi Y tidak turun di bawah 30
            loadedYPosition = Mathf.Clamp(loadedYPosition, initialYPosition, maxYPosition);

            // Set posisi objek sesuai posisi yang dimuat
            Vector3 loadedPosition = new Vector3(47f, loadedYPosition, -67f);
            objectsToMove.position = loadedPosition;

            // Set posisi awal objek
            initialPosition = objectsToMove.position;
        }
    }

    public void MoveObject()
    {
        if (objectsToMove != null)
        {
            // Hitung posisi target objek tanpa menggerakkan ke bawah
            float targetYPosition = Mathf.Clamp((initialPosition.y + moveDistance), initialYPosition, maxYPosition);

            // Pindahkan objek ke posisi target jika posisi Y target lebih besar dari posisi saat ini
            if (targetYPosition > initialPosition.y)
            {
                Vector3 targetPosition = new Vector3(47f, targetYPosition, -67f);
                objectsToMove.DOMove(targetPosition, moveDuration)
                         .OnComplete(() =>
                         {
                             // Simpan posisi awal baru setelah perpindahan selesai
                             initialPosition = targetPosition;
                             SavePosition(targetPosition);
                         });
            }
            else
            {
                Debug.Log("The object is already at the maximum position.");
            }
        }
    }

    void SavePosition(Vector3 position)
    {
        PlayerPrefs.SetFloat("ObjectPositionY", position.y);
        PlayerPrefs.Save();
    }

    public void ResetPosition()
    {
        objectsToMove.position = new Vector3(47f, initialYPosition, -67f);
        initialPosition = objectsToMove.position;
        SavePosition(initialPosition);
    }
}
