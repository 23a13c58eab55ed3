using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections;

public class CreditScene : MonoBehaviour
{
    [SerializeField] private RectTransform[] creditItems;
    [SerializeField] private Image finalImage;
    [SerializeField] private float fadeInDuration = 1f;
    [SerializeField] private float slideDuration = 2f;
    [SerializeField] private float holdDuration = 3f;
    [SerializeField] private float fadeOutDuration = 1f;
    [SerializeField] private float finalHoldDuration = 2f;
    [SerializeField] private Ease fadeEase = Ease.InOutQuad;
    [SerializeField] private Ease slideEase = Ease.InOutCubic;

    private Vector2 startPos;
    private Vector2 endPos;

    private void Start()
    {
        // Define starting and ending positions
        startPos = new Vector2(0, Screen.height);
        endPos = new Vector2(0, -Screen.height);

        StartCredits();
    }

    public void StartCredits()
    {
        // Clear saved data
        PlayerPrefs.DeleteAll();

        // Start crediting process
        StartCoroutine(PlayCreditsSequentially());
    }

    private IEnumerator PlayCreditsSequentially()
    {
        // Play each credit item sequentially
        foreach (var credit in creditItems)
        {
            yield return StartCoroutine(PlayCredit(credit));
        }

        // Fade in the final image
        yield return StartCoroutine(FadeInFinalImage());

        // Hold while displaying the final image
        yield return new WaitForSeconds(finalHoldDuration);

        // Load the main menu scene
        SceneManager.LoadScene(0);
    }

    private IEnumerator PlayCredit(RectTransform credit)
    {
        // Set starting position
        credit.anchoredPosition = startPos;

        // Ensure the credit is initially hidden
        CanvasGroup canvasGroup = credit.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = credit.gameObject.AddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 0;

        // Animate the credit moving into the center and fading in
        credit.DOAnchorPos(Vector2.zero, slideDuration)
              .SetEase(slideEase);

        canvasGroup.DOFade(1, fadeInDuration)
                   .SetEase(fadeEase);

        // Wait for the movement and hold duration
        yield return new WaitForSeconds(Mathf.Max(slideDuration, fadeInDuration) + holdDuration);

        // Animate the credit moving out of the screen and fading out
        credit.DOAnchorPos(endPos, slideDuration)
              .SetEase(slideEase);

        canvasGroup.DOFade(0, fadeOutDuration)
                   .SetEase(fadeEase);

        // Wait for the movement and fade out duration
        yield return new WaitForSeconds(Mathf.Max(slideDuration, fadeOutDuration));
    }

    private IEnumerator FadeInFinalImage()
    {
        // Activate the final image
        finalImage.gameObject.SetActive(true);

        // Ensure the final image is initially hidden
        CanvasGroup canvasGroup = finalImage.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = finalImage.gameObject.AddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 0;

        // Animate the final image fading in
        canvasGroup.DOFade(1, fadeInDuration)
                   .SetEase(fadeEase);

        // Wait for the fade in duration
        yield return new WaitForSeconds(fadeInDuration);
    }
}
