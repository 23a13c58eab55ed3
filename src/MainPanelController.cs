using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class MainPanelController : MonoBehaviour
{
    public CanvasGroup panelAudio;
    public CanvasGroup panelControl;

    public AudioPanelAnimation audioPanelAnimation;
    public ControlPanelAnimation controlPanelAnimation;

    public float fadeDuration = 0.5f;

    void Start()
    {
        DOTween.useSmoothDeltaTime = false;
        // Set initial state
        panelAudio.alpha = 1f;
        panelAudio.interactable = true;
        panelAudio.blocksRaycasts = true;
        panelControl.alpha = 0f;
        panelControl.interactable = false;
        panelControl.blocksRaycasts = false;
    }

    public void ShowAudioPanel()
    {
        // Fade out panelControl
        panelControl.DOFade(0f, fadeDuration).SetUpdate(true).OnComplete(() =>
        {
            // Matikan interaksi dan raycast setelah fade out selesai
            panelControl.interactable = false;
            panelControl.blocksRaycasts = false;

            controlPanelAnimation.HideControlElements();
        });

        // Fade in panelAudio bersamaan tanpa delay
        panelAudio.DOFade(1f, fadeDuration).SetUpdate(true).OnComplete(() =>
        {
            // Aktifkan interaksi dan raycast setelah fade in selesai
            panelAudio.interactable = true;
            panelAudio.blocksRaycasts = true;

            audioPanelAnimation.ShowAudioElements();
        });
    }

    public void ShowControlPanel()
    {
        // Fade out panelAudio
        panelAudio.DOFade(0f, fadeDuration).SetUpdate(true).OnComplete(() =>
        {
            // Matikan interaksi dan raycast setelah fade out selesai
            panelAudio.interactable = false;
            panelAudio.blocksRaycasts = false;

            audioPanelAnimation.HideAudioElements();
        });

        // Fade in panelControl bersamaan tanpa delay
        panelControl.DOFade(1f, fadeDuration).SetUpdate(true).OnComplete(() =>
        {
            // Aktifkan interaksi dan raycast setelah fade in selesai
            panelControl.interactable = true;
            panelControl.blocksRaycasts = true;

            controlPanelAnimation.ShowControlElements();
        });
    }
}
