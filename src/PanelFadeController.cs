/*
 * Fades a UI panel in while the player is inside this object's trigger and out when they leave.
 * The panel starts transparent. Entering activates it and fades it to full alpha. Leaving fades it
 * to 0 over the same fadeDuration and deactivates it when the fade finishes.
 */
using DG.Tweening;
using UnityEngine;

public class PanelFadeController : MonoBehaviour
{
    public CanvasGroup panelCanvasGroup;
    public float fadeDuration = 1f;

    private void Start()
    {
        panelCanvasGroup.alpha = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Player count.
        if (other.CompareTag("Player"))
        {
            panelCanvasGroup.gameObject.SetActive(true);
            FadeIn();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            panelCanvasGroup.DOFade(0, fadeDuration).SetEase(Ease.InOutQuad).OnComplete(() =>
            {
                panelCanvasGroup.gameObject.SetActive(false);
            });
        }
    }

    private void FadeIn()
    {
        panelCanvasGroup.DOKill(); // a fade-out still running would hide the panel when it ends
        panelCanvasGroup.DOFade(1, fadeDuration).SetEase(Ease.InOutQuad);
    }
}
