using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Rendering;

public class BillboardUIManager : MonoBehaviour
{
    public GameObject keyBillboardUIPrefab; 
    public Canvas worldSpaceCanvas; // World space canvas the UI is spawned in
    public Vector3 uiOffset = new Vector3(0, 2, 0); // Offset position above the trigger zone
    public float progressDuration = 2f; // Duration to fill the progress bar
    public float dissolveDuration = 1f; // Duration to dissolve the UI

    private GameObject keyBillboardUIInstance; // Instance of the spawned UI
    private Image progressBarImage; // Reference to the progress bar image
    private CanvasGroup canvasGroup; // Reference to the CanvasGroup for dissolve effect
    private bool isProgressing = false;
    private Tween progressBarTween; // Stash this program so it can be killed
    private Tween dissolveTween;

    /// <summary>
    /// Spawn UI and make it active
    /// </summary>
    /// <param name="position">The position of the billboard</param>
    public void SpawnBillboardUI(Vector3 position, KeyCode key, string text)
    {
        if (keyBillboardUIPrefab != null && keyBillboardUIInstance == null && worldSpaceCanvas != null)
        {
            // Spawn the UI in the world space canvas
            keyBillboardUIInstance = Instantiate(keyBillboardUIPrefab, worldSpaceCanvas.transform);

            // Set the position of the UI instance relative to the given position
            keyBillboardUIInstance.transform.position = position + uiOffset;
            keyBillboardUIInstance.transform.rotation = Quaternion.identity;

            // Input and Text info component
            KeyInformation keyInformation = keyBillboardUIInstance.GetComponent<KeyInformation>();
            keyInformation.key = key;
            keyInformation._text = text;
            keyInformation.UpdateText();

            // Get the CanvasGroup component to manage dissolving
            canvasGroup = keyBillboardUIInstance.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = keyBillboardUIInstance.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 1f; // Ensure it's visible initially

            // Find the Progress bar within the instantiated prefab
            Transform progressBarTransform = keyBillboardUIInstance.transform.Find("Progress");
            if (progressBarTransform != null)
            {
                progressBarImage = progressBarTransform.GetComponent<Image>();
                if (progressBarImage != null)
                {
                    progressBarImage.fillAmount = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Starts filling progress bar
    /// </summary>
    public void StartFillProgressBar(float duration)
    {
        if (progressBarImage != null)
        {
            isProgressing = true;

            // Animate the fill amount over time
            progressBarTween = progressBarImage.DOFillAmount(1f, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // Once the bar is full, mark progression as inactive first
                isProgressing = false;

                // Befor dissolving, it needs to activate function and hide button
                Activate();
                HideButton();
            });
        }
    }

    /// <summary>
    /// Resetting progress bar while the key is not hold
    /// it is for player input key while not currently progressing
    /// </summary>
    public void ResetProgressBar()
    {
        if (progressBarImage != null)
        {
            // Kill the existing tween program
            progressBarTween.Kill();

            // Reset progress bar
            progressBarImage.fillAmount = 0f;
        }

        isProgressing = false;
    }

    /// <summary>
    /// Dissolve billboard and delete it after finish.
    /// Uses same logic for StartFillProgressBar
    /// </summary>
    public void DissolveBillboardUI()
    {
        if (keyBillboardUIInstance != null)
        {
            // Find the CanvasGroup to control the dissolve effect
            canvasGroup = keyBillboardUIInstance.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                // Animate the CanvasGroup's alpha to dissolve the UI
                dissolveTween = canvasGroup.DOFade(0f, dissolveDuration)
                      .OnComplete(() =>
                      {
                          // Destroy the UI instance after dissolving
                          Destroy(keyBillboardUIInstance);
                          keyBillboardUIInstance = null; // Reset the instance for future spawns
                      });
            }
        }
    }

    /// <summary>
    /// Resetting UI while after dissolving
    /// </summary>
    public void ResetBillboardUI()
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1;
        }
        if(progressBarImage != null)
        {
            progressBarImage.fillAmount = 0;
        }
    }

    /// <summary>
    /// When action is activated, hide the UI button
    /// </summary>
    public void HideButton()
    {
        if (keyBillboardUIInstance != null)
        {
            keyBillboardUIInstance.SetActive(false); // Hide the UI button
        }
    }

    /// <summary>
    /// Runs when the progress bar is full
    /// </summary>
    public void Activate()
    {
    }
}
