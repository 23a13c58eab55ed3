using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class ControlPanelAnimation : MonoBehaviour
{
    // Variable untuk menyimpan teks control
    public TextMeshProUGUI[] controlTexts;

    // Variable untuk menyimpan objek image control
    public Image[] controlImages;

    // Variable untuk durasi fading animation
    public float fadeDuration = 0.5f;

    // Fungsi untuk show control elements
    public void ShowControlElements()
    {
        // Fade in texts
        foreach (var text in controlTexts)
        {
            text.DOFade(1f, fadeDuration);
        }

        // Fade in images
        foreach (var image in controlImages)
        {
            image.DOFade(1f, fadeDuration);
        }
    }

    // Fungsi untuk hide control elements
    public void HideControlElements()
    {
        // Fade out texts
        foreach (var text in controlTexts)
        {
            text.DOFade(0f, fadeDuration);
        }

        // Fade out images
        foreach (var image in controlImages)
        {
            image.DOFade(0f, fadeDuration);
        }
    }
}
