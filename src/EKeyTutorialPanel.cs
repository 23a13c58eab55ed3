using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class EKeyTutorialPanel : MonoBehaviour
{
    // Referensi untuk objek yang akan berubah warna
    public TextMeshProUGUI eKeyText;

    // Referensi untuk komponen Image
    public Image eKeyImage;

    // Gambar default dan sprite untuk animasi tekan
    public Sprite defaultSprite;
    public Sprite pressedSprite;

    // Variabel untuk durasi fading
    public float fadeDuration = 0.2f;

    // Keycode untuk E
    private KeyCode eKeyCode = KeyCode.E;

    // Saat game dimulai
    void Start()
    {
        // Set gambar ke default sprite pada awalnya
        eKeyImage.sprite = defaultSprite;
    }

    // Update dipanggil setiap frame
    void Update()
    {
        // Saat tombol ditekan
        if (Input.GetKeyDown(eKeyCode))
        {
            // Ubah gambar ke pressed sprite dan lakukan fading
            eKeyImage.sprite = pressedSprite;
            eKeyText.DOColor(new Color(1f, 1f, 1f, 0.5f), fadeDuration);
        }

        // Saat tombol dilepas
        if (Input.GetKeyUp(eKeyCode))
        {
            // Ubah gambar kembali ke default sprite dan lakukan fading kembali ke warna awal
            eKeyImage.sprite = defaultSprite;
            eKeyText.DOColor(Color.white, fadeDuration);
        }
    }
}
