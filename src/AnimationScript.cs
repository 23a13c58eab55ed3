/*
 * Plays the ending cutscene once, then loads the scene at build index 1. After a tenth of a second
 * the first clip plays while two images slide in from opposite sides and fade in. Each image then
 * waits 1.5 seconds, grows a hundredfold and moves off, and the canvas group scales and fades in.
 * A fill on the extra image then completes before the scene changes, about 3.2 seconds after Start
 * (0.1 + 0.3 + 1.5 + 0.3 + 1).
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

using UnityEngine.SceneManagement;

public class AnimationScript : MonoBehaviour
{
    [SerializeField] private Image back;
    [SerializeField] private Image front;
    [SerializeField] private Image additionalImage;

    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float width;
    [SerializeField] private Ease ease;

    [SerializeField] private AudioClip aud_1;
    [SerializeField] private AudioClip aud_2;
    [SerializeField] private AudioClip aud_3;
    private AudioSource aud;

    async void Start()
    {
        // The main camera must carry an AudioSource, because every clip plays through it and each
        // one replaces the last.
        aud = Camera.main.GetComponent<AudioSource>();

        DOVirtual.DelayedCall(.1f, () =>
        {
            aud.clip = aud_1;
            aud.Play();
        });
        // The true argument makes this delay ignore Time.timeScale.
        DOVirtual.DelayedCall(.1f, () =>
        {
            canvasGroup.alpha = 0;
            // The canvas group and the fill start hidden, so they appear only in the final steps.
            additionalImage.fillAmount = 0;

            // From starts the image width units to the left of its placed position and slides it
            // back, so its position in the editor is where it ends.
            back.rectTransform.DOLocalMoveX(back.rectTransform.localPosition.x, .3f).From(back.rectTransform.localPosition.x - width).SetEase(ease).OnStart(() =>
            {
                back.DOFade(1, .3f).SetEase(ease).From(0);
            }).OnComplete(async () =>
            {
                DOVirtual.DelayedCall(.5f, () =>
                {
                    aud.clip = aud_3;
                    aud.Play();
                });

                // Task.Delay counts real milliseconds outside DOTween, so this pause does not
                // follow the time scale.
                await System.Threading.Tasks.Task.Delay(1500);

                back.rectTransform.DOScale(Vector3.one * 100, .3f).OnStart(() =>
                {
                    back.rectTransform.DOLocalMove(new Vector3(2655, -487), .3f);
                });

            });



            // Mirror of the back image: it slides in from width units to the right.
            front.rectTransform.DOLocalMoveX(front.rectTransform.localPosition.x, .3f).From(front.rectTransform.localPosition.x + width).SetEase(ease).OnStart(() =>
            {
                front.DOFade(1, .3f).SetEase(ease).From(0);
            }).OnComplete(async () =>
            {

                await System.Threading.Tasks.Task.Delay(1500);
                front.rectTransform.DOScale(Vector3.one * 100, .3f).OnStart(() =>
                {
                    front.rectTransform.DOLocalMove(new Vector3(3591, -60), .3f);
                    canvasGroup.transform.DOScale(Vector3.one, 1f).SetEase(ease);
                    canvasGroup.DOFade(1, 1f).SetEase(ease);
                }).OnComplete(() =>
                {
                    // The scene loads only after the front image has finished growing and this
                    // fill has reached 1.
                    additionalImage.DOFillAmount(1, 1f).SetEase(ease).OnComplete(() =>
                    {
                        SceneManager.LoadScene(1);
                    });
                });
                
            });
        }, true);
    }


}
