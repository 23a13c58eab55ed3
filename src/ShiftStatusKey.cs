using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class ShiftStatusKey : MonoBehaviour
{
    // Referensi untuk komponen Image
    public Image shiftKeyImage;

    // Gambar default dan sprite untuk animasi tekan
    public Sprite defaultSprite;
    public Sprite pressedSprite;

    // Variabel untuk durasi fading
    public float fadeDuration = 0.2f;

    // Keycode untuk shift
    private KeyCode shiftKeyCode = KeyCode.LeftShift;

    // Saat game dimulai
    void Start()
    {
        // Set gambar ke default sprite pada awalnya
        shiftKeyImage.sprite = defaultSprite;
    }

    // Update dipanggil setiap frame
    void Update()
    {
        // Saat tombol ditekan
        if (Input.GetKeyDown(shiftKeyCode))
        {
            // Ubah gambar ke pressed sprite
            shiftKeyImage.sprite = pressedSprite;
        }

        // Saat tombol dilepas
        if (Input.GetKeyUp(shiftKeyCode))
        {
            // Ubah gambar kembali ke default sprite
            shiftKeyImage.sprite = defaultSprite;
        }
    }
}
