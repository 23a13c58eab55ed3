using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Manages the overall state of the game including starting, pausing, and resuming gameplay.
/// </summary>
public class GeneralManager : MonoBehaviour
{
    [SerializeField]
    private Canvas MainCanvas;

    [SerializeField]
    private Volume volume;

    [SerializeField]
    private GameObject player;

    private bool isPlaying;
    private DepthOfField depthOfField;
    private bool isFirstResume = true;

    private Tween dofTween;
    private Tween timeScaleTween;

    private void Start()
    {
        // Retrieve DepthOfField component from the volume profile
        if (volume.profile.TryGet(out DepthOfField dof))
        {
            depthOfField = dof;
        }

        // Initialize game state
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.None;
        MainCanvas.enabled = true;
        depthOfField.focusDistance.value = 0.1f;
        isPlaying = false;
    }

    private void Update()
    {
        // Check for Escape key to toggle game state
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPlaying)
            {
                if (isFirstResume)
                {
                    StartGame();
                }
                else
                {
                    ResumeGame();
                }
            }
            else
            {
                PauseGame();
            }
        }
    }

    /// <summary>
    /// Starts the game by resuming the player and activating necessary settings.
    /// </summary>
    public async void StartGame()
    {
        isPlaying = true;
        MainCanvas.enabled = false;
        ResumeGame();
        isFirstResume = false;
    }

    /// <summary>
    /// Pauses the game by freezing the player and adjusting the time scale and depth of field.
    /// </summary>
    public void PauseGame()
    {
        isPlaying = false;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
        MainCanvas.enabled = true;
        player.SetActive(false);

        // Smoothly slow down the time scale
        timeScaleTween?.Kill(false);
        timeScaleTween = DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0.4f, 0.5f).SetUpdate(true);

        // Smoothly transition depth of field
        dofTween?.Kill(false);
        Cursor.lockState = CursorLockMode.None;
        dofTween = DOTween.To(() => depthOfField.focusDistance.value, x => depthOfField.focusDistance.value = x, 0.1f, 0.2f);
    }

    /// <summary>
    /// Resumes the game by reactivating the player and smoothly transitioning time scale and depth of field.
    /// </summary>
    public void ResumeGame()
    {
        isPlaying = true;
        MainCanvas.enabled = false;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        player.SetActive(true);

        // Smoothly transition time scale to normal
        timeScaleTween?.Kill(false);
        timeScaleTween = DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1f, 0.5f).SetUpdate(true);

        // Smoothly transition depth of field
        dofTween?.Kill(false);
        dofTween = DOTween.To(() => depthOfField.focusDistance.value, x => depthOfField.focusDistance.value = x, 5f, 0.5f);
    }
}
