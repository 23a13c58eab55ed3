using UnityEngine;
using UI = UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class HUD : MonoBehaviour
{
    public static HUD instance;
    public RectTransform ThrowHUD;
    public RectTransform SlacklineHUD;
    public RectTransform SliderHUD;
    private CanvasGroup throwCanvasGroup;
    private CanvasGroup slacklineCanvasGroup;
    private CanvasGroup sliderCanvasGroup;
    public TextMeshProUGUI failMessageTMP;
    public float fadeDuration = 0.5f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        throwCanvasGroup = ThrowHUD.GetComponent<CanvasGroup>() != null ? ThrowHUD.GetComponent<CanvasGroup>() : ThrowHUD.gameObject.AddComponent<CanvasGroup>();
        slacklineCanvasGroup = SlacklineHUD.GetComponent<CanvasGroup>() != null ? SlacklineHUD.GetComponent<CanvasGroup>() : SlacklineHUD.gameObject.AddComponent<CanvasGroup>();
        sliderCanvasGroup = SliderHUD.GetComponent<CanvasGroup>() != null ? SliderHUD.GetComponent<CanvasGroup>() : SliderHUD.gameObject.AddComponent<CanvasGroup>();
    }

    // When the player pull out its throwing state
    public void ToggleThrowHUD(bool enable)
    {
        if (enable)
        {
            // Fade in the ThrowHUD
            throwCanvasGroup.DOFade(1f, fadeDuration).OnStart(() => ThrowHUD.gameObject.SetActive(true));
        }
        else
        {
            // Fade out the ThrowHUD
            throwCanvasGroup.DOFade(0f, fadeDuration).OnComplete(() => ThrowHUD.gameObject.SetActive(false));
        }
    }

    // When the player enters or leaves its slackline state
    public void ToggleSlacklineHUD(bool enable)
    {
        if (enable)
        {
            // Fade in the SlacklineHUD
            slacklineCanvasGroup.DOFade(1f, fadeDuration).OnStart(() => SlacklineHUD.gameObject.SetActive(true));
        }
        else
        {
            // Fade out the SlacklineHUD
            slacklineCanvasGroup.DOFade(0f, fadeDuration).OnComplete(() => SlacklineHUD.gameObject.SetActive(false));
        }
    }

    public void ToggleSliderHUD(bool enable)
    {
        if (enable)
        {
            sliderCanvasGroup.DOFade(1f, fadeDuration).OnStart(() => SliderHUD.gameObject.SetActive(true));
        }
        else
        {
            sliderCanvasGroup.DOFade(0f, fadeDuration).OnComplete(() => SliderHUD.gameObject.SetActive(false));
        }
    }

    public void ToggleFail(bool enable)
    {
        if (failMessageTMP == null) return; // Ensure the TMP Text component is assigned

        if (enable)
        {
            // Fade in the fail message text
            failMessageTMP.DOFade(1f, fadeDuration).OnStart(() => failMessageTMP.gameObject.SetActive(true)).OnComplete(() =>
            {
                // Fade out the fail message text after a delay
                DOVirtual.DelayedCall(2f, () =>
                {
                    failMessageTMP.DOFade(0f, fadeDuration).OnComplete(() => failMessageTMP.gameObject.SetActive(false));
                });
            });
        }
        else
        {
            // Fade out the fail message text
            failMessageTMP.DOFade(0f, fadeDuration).OnComplete(() => failMessageTMP.gameObject.SetActive(false));
        }
    }
}
