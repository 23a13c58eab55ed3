/*
 * Animates on-screen key images when their keyboard keys are pressed and released. Start pairs the
 * two inspector arrays by index into a dictionary. Update checks every mapped key each frame and
 * starts DOTween moves on the local Y position and the color of its RectTransform: down and grey
 * on press, up and white on release.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonMassAnimatorEffect : MonoBehaviour
{
    public KeyCode[] keyCodes;
    public RectTransform[] rectTransforms;
    private Dictionary<KeyCode, RectTransform> keyTransformMappings = new Dictionary<KeyCode, RectTransform>();
    public float downYPosition = 2.5f;
    private float downDuration = 0.25f;
    private Color downColor = new Color(0.702f, 0.702f, 0.702f, 1f);
    public float upYPosition = 9f;
    private float upDuration = 0.25f;
    private Color upColor = new Color(1f, 1f, 1f, 1f);
    void Start()
    {
        // Initialize dictionary with first and second arrays
        if (keyCodes.Length == rectTransforms.Length)
        {
            keyTransformMappings.Clear();

            for (int i = 0; i < keyCodes.Length; i++)
            {
                keyTransformMappings.Add(keyCodes[i], rectTransforms[i]);
            }
        }
        else
        {
            Debug.LogError("KeyCodes and RectTransforms arrays must be of the same length.");
        }
    }

    void Update()
    {
        // Iterate through all key-value pairs in the dictionary
        foreach (var pair in keyTransformMappings)
        {
            KeyCode keyCode = pair.Key;
            RectTransform rectTransform = pair.Value;

            if (rectTransform != null)
            {
                // Check for key press
                if (Input.GetKeyDown(keyCode))
                {
                    // Animate the button's transform when the key is pressed
                    AnimateButtonTransform(rectTransform, downYPosition, downDuration, downColor);
                }

                // Check for key release
                if (Input.GetKeyUp(keyCode))
                {
                    // Animate the button's transform when the key is released
                    AnimateButtonTransform(rectTransform, upYPosition, upDuration, upColor);
                }
            }
        }
    }

    void AnimateButtonTransform(RectTransform rectTransform, float targetYPosition, float duration, Color targetColor)
    {
        // Animate the Y position and color of the button's transform using DOTween
        rectTransform.DOLocalMoveY(targetYPosition, duration);
        // This needs an Image on the same object as the RectTransform; the move and color tweens
        // use the same duration, so they finish together.
        rectTransform.GetComponent<Image>().DOColor(targetColor, duration);
    }
}
