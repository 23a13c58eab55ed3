using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class SpacebarTutorialPanel : MonoBehaviour
{
    // Referensi untuk komponen Image
    public Image spaceKeyImage;

    // Gambar default dan sprite untuk animasi tekan
    public Sprite defaultSprite;
    public Sprite pressedSprite;

    // Variabel untuk durasi fading
    public float fadeDuration = 0.2f;

    // Keycode untuk spacebar
    private KeyCode spaceKeyCode = KeyCode.Space;

    // Saat game dimulai
    void Start()
    {
        // Set gambar ke default sprite pada awalnya
        spaceKeyImage.sprite = defaultSprite;
    }

    // Update dipanggil setiap frame
    void Update()
    {
        // Saat tombol ditekan
        if (Input.GetKeyDown(spaceKeyCode))
        {
            // Ubah gambar ke pressed sprite
            spaceKeyImage.sprite = pressedSprite;
        }

        // Saat tombol dilepas
        if (Input.GetKeyUp(spaceKeyCode))
        {
            // Ubah gambar kembali ke default sprite
            spaceKeyImage.sprite = defaultSprite;
        }
    }
}
