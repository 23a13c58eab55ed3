using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class AudioPanelAnimation : MonoBehaviour
{
    // Variable untuk menyimpan teks audio
    public TextMeshProUGUI[] audioTexts;

    // Variable untuk menyimpan sliders
    public CanvasGroup[] audioSlidersGroups;

    // Variable untuk animasi
    public float fadeDuration = 0.5f;

    // Fungsi untuk show audio elements
    public void ShowAudioElements()
    {
        // Fade in texts
        foreach (var text in audioTexts)
        {
            text.DOFade(1f, fadeDuration);
        }

        // Fade in slider groups and images
        foreach (var sliderGroup in audioSlidersGroups)
        {
            sliderGroup.DOFade(1f, fadeDuration);
        }
    }

    // Fungsi untuk hide audio elements
    public void HideAudioElements()
    {
        // Fade out texts
        foreach (var text in audioTexts)
        {
            text.DOFade(0f, fadeDuration);
        }

        // Fade out slider groups and images
        foreach (var sliderGroup in audioSlidersGroups)
        {
            sliderGroup.DOFade(0f, fadeDuration);
        }
    }
}
