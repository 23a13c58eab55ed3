using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;

public class MovementTutorialPanel : MonoBehaviour
{
    // Array untuk menyimpan objek TextMeshProUGUI yang mewakili W, A, S, D
    public TextMeshProUGUI[] movementKeys;

    // Array untuk menyimpan komponen Image untuk gambar keyboard
    public Image[] keyImages;

    // Array untuk gambar default dan sprite untuk animasi tekan
    public Sprite[] defaultSprites;
    public Sprite[] pressedSprites;

    // Variabel untuk durasi fading
    public float fadeDuration = 0.2f;

    // Array untuk menyimpan keycode untuk setiap W, A, S, D
    private KeyCode[] keyCodes = new KeyCode[] { KeyCode.A, KeyCode.W, KeyCode.S, KeyCode.D };

    // Saat game dimulai
    void Start()
    {
        // Set semua gambar ke default sprite pada awalnya
        for (int i = 0; i < keyImages.Length; i++)
        {
            keyImages[i].sprite = defaultSprites[i];
        }
    }

    // Update dipanggil setiap frame
    void Update()
    {
        // Mengecek masing-masing key dalam array
        for (int i = 0; i < movementKeys.Length; i++)
        {
            // Saat tombol ditekan
            if (Input.GetKeyDown(keyCodes[i]))
            {
                // Ubah gambar ke pressed sprite dan lakukan fading
                keyImages[i].sprite = pressedSprites[i];
                movementKeys[i].DOColor(new Color(1f, 1f, 1f, 0.5f), fadeDuration);
            }
            // Saat tombol dilepas
            if (Input.GetKeyUp(keyCodes[i]))
            {
                // Ubah gambar kembali ke default sprite dan lakukan fading kembali ke warna awal
                keyImages[i].sprite = defaultSprites[i];
                movementKeys[i].DOColor(Color.white, fadeDuration);
            }
        }
    }

    // Fungsi untuk mengatur teks keyboard dari luar Unity Inspector
    public void SetKeyText(int index, string newKeyText)
    {
        if (index >= 0 && index < movementKeys.Length)
        {
            movementKeys[index].text = newKeyText;
            // Update keycode jika perlu
            keyCodes[index] = (KeyCode)Enum.Parse(typeof(KeyCode), newKeyText.ToUpper());
        }
    }
}
