using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class FKeyTutorial : MonoBehaviour
{
    // Referensi untuk objek yang akan berubah warna
    public TextMeshProUGUI fKeyText;

    // Referensi untuk komponen Image
    public Image fKeyImage;

    // Gambar default dan sprite untuk animasi tekan
    public Sprite defaultSprite;
    public Sprite pressedSprite;

    // Variabel untuk durasi fading
    public float fadeDuration = 0.2f;

    // Keycode untuk F
    private KeyCode fKeyCode = KeyCode.F;

    // Saat game dimulai
    void Start()
    {
        // Set gambar ke default sprite pada awalnya
        fKeyImage.sprite = defaultSprite;
    }

    // Update dipanggil setiap frame
    void Update()
    {
        // Saat tombol ditekan
        if (Input.GetKeyDown(fKeyCode))
        {
            // Ubah gambar ke pressed sprite dan lakukan fading
            fKeyImage.sprite = pressedSprite;
            fKeyText.DOColor(new Color(1f, 1f, 1f, 0.5f), fadeDuration);
        }

        // Saat tombol dilepas
        if (Input.GetKeyUp(fKeyCode))
        {
            // Ubah gambar kembali ke default sprite dan lakukan fading kembali ke warna awal
            fKeyImage.sprite = defaultSprite;
            fKeyText.DOColor(Color.white, fadeDuration);
        }
    }
}
