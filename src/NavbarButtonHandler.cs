/*
 * Gives the back, audio and control buttons a quick press animation. Each click shrinks the button
 * to 90% over 0.1 seconds, and when that finishes it scales back to full size over another 0.1
 * seconds. Start registers the listeners, so all three buttons must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NavbarButtonHandler : MonoBehaviour
{
    public Button backButton;
    public Button audioButton;
    public Button controlButton;

    private Vector3 defaultScale = Vector3.one;
    private Vector3 pressedScale = new Vector3(0.9f, 0.9f, 1f);

    private void Start()
    {
        SetupButton(backButton);
        SetupButton(audioButton);
        SetupButton(controlButton);
    }

    private void SetupButton(Button button)
    {
        button.onClick.AddListener(() => { AnimateButton(button.transform); });
    }

    private void AnimateButton(Transform buttonTransform)
    {
        buttonTransform.DOScale(pressedScale, 0.1f).OnComplete(() =>
        {
            buttonTransform.DOScale(defaultScale, 0.1f);
        });
    }
}
