using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class NextLevel : MonoBehaviour
{
    public Transform playerTransform;           // Referensi Transform pemain
    public PlayerMovement playerMovement;
    public GameObject objectToActivate;         // Referensi GameObject untuk diaktifkan
    public Vector3 targetPosition;              // Posisi target pemain
    public float rotationDuration = 1f;         // Durasi untuk rotasi menggunakan DOTween
    public float moveDuration = 2f;             // Durasi untuk pergerakan pemain menggunakan DOTween
    public float delayBeforeNextScene = 3f;     // Durasi jeda sebelum ke level berikutnya
    public bool activated;
                                                // Flag untuk memastikan event aktif
    void Start() {
        activated = PlayerPrefs.GetInt("Activated", 0) == 1;
        if (activated == true) {
            Debug.Log("Scene Loader");
            SceneManager.UnloadSceneAsync("Gunung 3");
            SceneManager.LoadSceneAsync("Gunung 5");

        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Memastikan collider yang memicu adalah pemain dan benih sedang diangkat
        if (other.CompareTag("Player") && playerMovement.isSeedLifted == true)
        {
            DoRotate();                         // Melakukan rotasi pemain
            DoMoveToPosition();                 // Melakukan pergerakan pemain ke posisi target
            StartCoroutine(WaitAndActivateObject()); // Menunggu animasi selesai sebelum mengaktifkan objek
        }
    }

    void DoRotate()
    {
        // Menggunakan DOTween untuk memutar pemain ke arah -180 derajat pada sumbu Y
        if (playerTransform != null)
        {
            Vector3 currentEuler = playerTransform.rotation.eulerAngles;
            float targetYRotation = -180f;
            float rotationDelta = Mathf.DeltaAngle(currentEuler.y, targetYRotation);
            playerTransform.DORotate(new Vector3(0, currentEuler.y + rotationDelta, 0), rotationDuration, RotateMode.Fast);
        }
    }

    void DoMoveToPosition()
    {
        // Menggunakan DOTween untuk memindahkan pemain ke posisi target
        if (playerTransform != null)
        {
            playerTransform.DOMove(targetPosition, moveDuration);
        }
    }

    System.Collections.IEnumerator WaitAndActivateObject()
    {
        // Menunggu hingga rotasi dan pergerakan selesai
        yield return new WaitForSeconds(moveDuration);

        // Mengaktifkan objek setelah animasi selesai
        ActivateObject();

        // Memastikan jeda sebelum pindah ke level berikutnya
        yield return new WaitForSeconds(delayBeforeNextScene);

        // Memuat level berikutnya
        LoadNextLevel();
    }

    void ActivateObject()
    {
        // Mengaktifkan objek dengan memanggil SetActive(true)
        if (objectToActivate != null)
        {
            objectToActivate.SetActive(true);
        }
    }

    void LoadNextLevel()
    {
        PlayerPrefs.SetInt("Activated", 1);
        PlayerPrefs.Save();
        PlayerPrefs.DeleteKey("CutscenePlayed");
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        activated = true;
    }

}
