using DG.Tweening;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
    public GameObject cutsceneObject;
    public float cutsceneDuration = 15f;
    public GameObject camVcam;
    public PlayerMovement playerMovement;
    public Transform framePintu,Pintu ,Quad;
    private string cutscenePlayedKey = "CutscenePlayed";

    void Start()
    {
        // Periksa apakah cutscene sudah dimainkan
        if (PlayerPrefs.HasKey(cutscenePlayedKey))
        {
            LoadPositions();
            DeactivateObjects();  // Menonaktifkan objek dan komponen tertentu
            camVcam.SetActive(true);
            cutsceneObject.SetActive(false);
        }
        else
        {
            StartCoroutine(PlayCutscene());
        }
    }

    System.Collections.IEnumerator PlayCutscene()
    {
        // Menonaktifkan pergerakan pemain selama cutscene
        playerMovement.isUsingInput = true;

        cutsceneObject.SetActive(true);
        yield return new WaitForSeconds(cutsceneDuration);
        playerMovement.isUsingInput = false;
        playerMovement.SetKinematic(false);
        cutsceneObject.SetActive(false);
        framePintu.gameObject.layer = 0;
        Pintu.gameObject.layer = 0;
        Quad.gameObject.layer = 0;
        // Tween yang menggerakkan pintu utama turun dan menyimpan posisi menggunakan PlayerPrefs
        framePintu.DOMoveY(-10f, 3f).OnComplete(() => {
            SavePosition("framePintu", framePintu.position);
            framePintu.gameObject.SetActive(false);
        });

        Pintu.DOMoveY(-10f, 3f).OnComplete(() => {
            SavePosition("Pintu", Pintu.position);
            Pintu.gameObject.SetActive(false);
        });

        camVcam.SetActive(true);

        // Menandai bahwa cutscene sudah dimainkan menggunakan PlayerPrefs
        PlayerPrefs.SetInt(cutscenePlayedKey, 1);
        PlayerPrefs.Save();
    }

    // Menyimpan posisi ke PlayerPrefs
    void SavePosition(string key, Vector3 position)
    {
        PlayerPrefs.SetFloat(key + "_x", position.x);
        PlayerPrefs.SetFloat(key + "_y", position.y);
        PlayerPrefs.SetFloat(key + "_z", position.z);
        PlayerPrefs.Save();
    }

    // Memuat posisi dari PlayerPrefs
    void LoadPositions()
    {
        LoadPosition("framePintu", framePintu);
        LoadPosition("Pintu", Pintu);
        LoadPosition("Quad", Quad);
    }

    // Memuat posisi tunggal dari PlayerPrefs
    void LoadPosition(string key, Transform obj)
    {
        if (PlayerPrefs.HasKey(key + "_x"))
        {
            float x = PlayerPrefs.GetFloat(key + "_x");
            float y = PlayerPrefs.GetFloat(key + "_y");
            float z = PlayerPrefs.GetFloat(key + "_z");
            obj.position = new Vector3(x, y, z);
        }
    }

    // Menonaktifkan objek dan komponen tertentu
    void DeactivateObjects()
    {
        // Menonaktifkan objek framePintu
        framePintu.gameObject.SetActive(false);

        // Menonaktifkan objek Pintu
        Pintu.gameObject.SetActive(false);

        // Menonaktifkan objek Quad
        Quad.gameObject.SetActive(false);
    }
}
