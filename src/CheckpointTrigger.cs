/*
 * Turns a trigger zone into a hold-to-activate checkpoint. Entering spawns a world-space key
 * prompt, and holding activationKey fills its bar with a DOTween tween while the seed material
 * glows; releasing the key or leaving the zone resets the fill. When the fill ends, isSeedLifted
 * decides the outcome: success sends the seed to the big tree, freezes the player and runs
 * Activate, which stores the checkpoint in PlayerPrefs under its ID, while failure turns the bar
 * red and fades the prompt. Start reads that stored flag back, so an activated checkpoint replays
 * its SurfaceInput calls and door move on load.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class CheckpointTrigger : MonoBehaviour
{
    public PlayerMovement playerMovement;
    public AnimationCharacter animationChar;
    public MoveDoor moveDoor;
    /// <summary>
    /// Tweened to moveSeedToDissolveBigTree over 3 seconds after success; the big tree dissolves
    /// when it arrives.
    /// </summary>
    public Transform seedTransform; 
    public Transform moveSeedToDissolveBigTree;
    public BigTrees bigTrees;
    /// <summary>
    /// Its "_Emission" float rises from 0 to 40 during a fill and fades back to 0 on reset.
    /// </summary>
    public Material icosphereSeed;
    public Collider colliderToOFF;
    public Vector3 uiOffset = new Vector3(0f, 2f, 0f); // Offset for positioning the UI
    public KeyCode activationKey = KeyCode.E;
    public float progressDuration = 2f; // Duration for the progress bar fill
    public float dissolveDuration = 1f; // Duration for the dissolve effect
    public float activationDuration = 5f; // Duration to keep timedActivationObject active
    public SurfaceInputModifier[] surfaceInputModifiers; // Array to hold multiple SurfaceInputModifier scripts
    public GameObject keyBillboardUIPrefab; // Prefab for the key billboard UI
    public Canvas worldSpaceCanvas; // Assign this in the Inspector
    public GameObject timedActivationObject;
    public Totem totem;
    /// <summary>
    /// Non-null while the prompt exists; Update starts a fill only while it is set.
    /// </summary>
    private GameObject keyBillboardUIInstance;
    private Image progressBarImage;
    private bool isProgressing;
    /// <summary>
    /// Loaded from PlayerPrefs in Start and set by Activate; once true, trigger and key input start
    /// nothing.
    /// </summary>
    private bool hasActivated;
    private Tween progressBarTween;
    /// <summary>
    /// Kept so that re-entering during the fade can kill it and reuse the fading prompt.
    /// </summary>
    private Tween dissolveTween;
    private CanvasGroup canvasGroup;
    public bool IsProgressing
    {
        get { return isProgressing; }
    }
    public float ProgressDuration
    {
        get { return progressDuration; }
    }

    /// <summary>
    /// Restores saved state; it needs a CheckpointManager in the scene and a GameManager-tagged
    /// object with a SoundManager.
    /// </summary>
    void Start()
    {
        // Find the CheckpointManager in the scene
        checkpointManager = FindObjectOfType<CheckpointManager>();
        soundManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SoundManager>();

        if (checkpointManager == null)
        {
            Debug.LogError("CheckpointManager not found!");
            return;
        }

        // The key is the ID as text, so checkpoint 3 reads "3"; 1 means activated, and a missing
        // key defaults to 0.
        int state = PlayerPrefs.GetInt(checkpointID.ToString(), 0);
        hasActivated = state == 1;

        if (hasActivated)
        {
            // If the checkpoint was already activated, trigger SurfaceInput function
            foreach (var surfaceInputModifier in surfaceInputModifiers)
            {
                if (surfaceInputModifier != null)
                {
                    surfaceInputModifier.SurfaceInput();
                    // LoadData runs once per non-null modifier, so three modifiers load player
                    // data three times.
                    playerMovement.LoadData();
                    Debug.Log("Called SurfaceInput on: " + surfaceInputModifier.name);
                }
                else
                {
                    Debug.LogWarning("One of the SurfaceInputModifiers in the array is null.");
                }
            }
        }

        // Check if this is the checkpoint with ID 5 and if the door has been moved before
        if (checkpointID == 5 && PlayerPrefs.GetInt(checkpointID.ToString() + "_DoorMoved", 0) == 1)
        {
            if (moveDoor != null)
            {
                // Resetting before moving puts the door in its moved position on each load once
                // "5_DoorMoved" is saved.
                moveDoor.ResetPosition();
                moveDoor.MoveObject(); // Ensure the door is positioned correctly on load
                Debug.Log("MoveObject function re-triggered for checkpoint ID 5 on load.");
            }
        }

        timedActivationObject?.SetActive(false);
        icosphereSeed.SetFloat("_Emission", 0f);

    }
    /// <summary>
    /// On the release frame GetKey is false, so the else branch runs and cancels any partial fill.
    /// </summary>
    void Update()
    {
        if (!hasActivated && Input.GetKey(activationKey))
        {
            if (keyBillboardUIInstance != null)
            {
                if (!isProgressing)
                {
                    StartFillProgressBar();
                }
            }
        }
        else if (Input.GetKeyUp(activationKey) && keyBillboardUIInstance != null)
        {
            ResetProgressBar();
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !hasActivated)
        {
            // If dissolveTween is still playing, stop it and reset UI
            if (dissolveTween != null && dissolveTween.IsPlaying())
            {
                // Killing the fade skips its OnComplete, so the prompt survives and
                // ResetBillboardUI makes it opaque again with an empty bar.
                dissolveTween.Kill();
                ResetBillboardUI();
            }
            else
            {
                SpawnBillboardUI();
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && !hasActivated)
        {
            DissolveBillboardUI();
        }
    }

    void SpawnBillboardUI()
    {
        // Only one prompt exists at a time; a call while one exists does nothing.
        if (keyBillboardUIPrefab != null && keyBillboardUIInstance == null && worldSpaceCanvas != null)
        {
            // Instantiate the prefab as a child of the world space Canvas
            keyBillboardUIInstance = Instantiate(keyBillboardUIPrefab, worldSpaceCanvas.transform);
            // For a checkpoint at (10, 0, 5) with the default uiOffset, the prompt sits at (10, 2,
            // 5).
            keyBillboardUIInstance.transform.position = transform.position + uiOffset;
            keyBillboardUIInstance.transform.rotation = Quaternion.identity;

            // Ensure the prefab has a CanvasGroup component
            canvasGroup = keyBillboardUIInstance.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = keyBillboardUIInstance.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 1f; // Ensure fully visible

            // Find the progress bar image by name
            Transform progressBarTransform = keyBillboardUIInstance.transform.Find("Progress");
            if (progressBarTransform != null)
            {
                progressBarImage = progressBarTransform.GetComponent<Image>();
                if (progressBarImage != null)
                {
                    progressBarImage.fillAmount = 0f;
                }
                else
                {
                    Debug.LogWarning("The 'Progress' GameObject does not have an Image component.");
                }
            }
            else
            {
                Debug.LogWarning("Could not find a child GameObject named 'Progress' within the keyBillboardUIInstance.");
            }

            keyBillboardUIInstance.SetActive(true);
        }
    }
    /// <summary>
    /// Only the state when the fill completes decides the outcome, so the seed may be lifted or
    /// dropped while it runs.
    /// </summary>
    void StartFillProgressBar()
    {
        if (progressBarImage != null)
        {
            isProgressing = true;
            playerMovement.CancleThrowingPrepare();

            // emissionInitialized also lets ResetProgressBar fade the glow only after a fill has
            // started.
            if (!emissionInitialized)
            {
                initialEmissionIntensity = icosphereSeed.GetFloat("_Emission");
                icosphereSeed.EnableKeyword("_EMISSION");
                emissionInitialized = true;
            }

            // Linear fill to 1 in progressDuration seconds; with the default 2 the bar is half
            // full after 1 second.
            progressBarTween = progressBarImage.DOFillAmount(1, progressDuration)
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    if (playerMovement.isSeedLifted)
                    {
                        totem.EmissionCoreBright();

                        float progress = progressBarImage.fillAmount;
                        // At fill 0.5 the intensity is 20; at 1 it is 40.
                        float emissionIntensity = Mathf.Lerp(0f, 40f, progress);
                        icosphereSeed.SetFloat("_Emission", emissionIntensity);
                    }
                })
                .OnComplete(() =>
                {
                    if (playerMovement.isSeedLifted)
                    {
                        // Move seed logic
                        if (moveSeedToDissolveBigTree != null && seedTransform != null && bigTrees != null)
                        {
                            playerMovement.isLifting = false;
                            playerMovement.CancleThrowingPrepare();

                            Vector3 targetPosition = moveSeedToDissolveBigTree.position;
                            seedTransform.DOMove(targetPosition, 3f)
                                .SetEase(Ease.InOutSine)
                                .OnComplete(() =>
                                {
                                    colliderToOFF.enabled = false;
                                    bigTrees.DissolveBigTree(); // Dissolve after reaching the target
                                });
                        }
                        ResetProgressBar();
                        isProgressing = false;

                        animationChar.PlayCheckpointAnim();
                        NavigatorArrowLocator.instance.CheckpointCompleted(checkpointID);

                        // Activate waits 2.1 seconds before applying the checkpoint and 5 more
                        // before clearing staticRB, so the player stays static for 7.1 seconds.
                        playerMovement.staticRB = true;

                        HideButton();
                        soundManager.Play(26, 0f, 0f);

                        StartCoroutine(Activate(2.1f, 5f));

                    }
                    else
                    {
                        HUD.instance.ToggleFail(true);
                        progressBarImage.color = new Color(0.8f, 0.1f, 0.1f); // Dark red color

                        soundManager.Play(31, 0f, 0f);

                        // Fading destroys the prompt and Update needs one to start a fill, so the
                        // player must leave and re-enter the zone to retry.
                        DOVirtual.DelayedCall(1f, DissolveBillboardUI);
                    }
                });
        }
    }
    /// <summary>
    /// Cancels any fill and empties the bar; once a fill has ever started, it also dims the totem
    /// core and fades emission to 0 over 1 second.
    /// </summary>
    void ResetProgressBar()
    {
        if (progressBarImage != null)
        {
            progressBarTween.Kill();
            progressBarImage.fillAmount = 0f;
        }
        isProgressing = false;

        if (emissionInitialized)
        {
            totem.EmissionCoreNoBright();
            float currentEmission = icosphereSeed.GetFloat("_Emission");
            Debug.Log("Current emission intensity before reset: " + currentEmission);

            // OnKill also fires when the fade finishes and is auto-killed under DOTween's default,
            // so the emission ends at exactly 0 either way.
            DOVirtual.Float(currentEmission, 0f, 1f, (value) =>
            { icosphereSeed.SetFloat("_Emission", value); })
                .OnKill(() => { icosphereSeed.SetFloat("_Emission", 0f); });
        }
    }
    /// <summary>
    /// The prompt is destroyed only after the alpha reaches 0 over dissolveDuration, but the
    /// progress reset below runs at once.
    /// </summary>
    void DissolveBillboardUI()
    {
        if (keyBillboardUIInstance != null)
        {
            canvasGroup = keyBillboardUIInstance.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                dissolveTween = canvasGroup.DOFade(0f, dissolveDuration).OnComplete(() =>
                {
                    Destroy(keyBillboardUIInstance);
                    keyBillboardUIInstance = null;
                });
            }
            ResetProgressBar();
        }
    }
    /// <summary>
    /// Used on re-entry during a fade-out: the surviving prompt is made fully visible again with an
    /// empty bar.
    /// </summary>
    void ResetBillboardUI()
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1f;
        }
        if (progressBarImage != null)
        {
            progressBarImage.fillAmount = 0f;
        }
    }
    /// <summary>
    /// Only deactivates the prompt, so keyBillboardUIInstance stays non-null after success.
    /// </summary>
    void HideButton()
    {
        if(keyBillboardUIInstance != null)
        {
            keyBillboardUIInstance.SetActive(false);
        }
    }
    private int activationState; // 0 for not activated, 1 for activated
    /// <summary>
    /// Doubles as the PlayerPrefs key; 5 adds the door move and 0 skips saving.
    /// </summary>
    public int checkpointID; // Unique ID for the checkpoint
    private CheckpointManager checkpointManager;



    private bool emissionInitialized = false;
    private float initialEmissionIntensity;

    private SoundManager soundManager;
    public IEnumerator Activate(float activationDelay, float releaseDelay)
    {
        yield return new WaitForSeconds(activationDelay);

        // Stops a second pending call from repeating the effects once an earlier one has saved the
        // checkpoint.
        if (hasActivated)
        {
            yield break;
        }

        // Check if this is the checkpoint with ID 5
        if (checkpointID == 5 && moveDoor != null)
        {
            moveDoor.MoveObject(); // Move the door when this checkpoint is triggered
            // Flushed by the PlayerPrefs.Save call below, which runs for ID 5 since 5 is not 0.
            PlayerPrefs.SetInt(checkpointID.ToString() + "_DoorMoved", 1); // Save that the door has been moved for this checkpoint
            Debug.Log("MoveObject function triggered for checkpoint ID 5.");
        }

        foreach (var surfaceInputModifier in surfaceInputModifiers)
        {
            if (surfaceInputModifier != null)
            {
                surfaceInputModifier.SurfaceInput();
                Debug.Log("Called SurfaceInput on: " + surfaceInputModifier.name);
            }
            else
            {
                Debug.LogWarning("One of the SurfaceInputModifiers in the array is null.");
            }
        }

        if (timedActivationObject != null)
        {
            timedActivationObject.SetActive(true);
            StartCoroutine(DeactivateAfterDuration());
        }

        // With ID 0 nothing is saved or registered and hasActivated stays false, so the checkpoint
        // can be activated again.
        if (checkpointID != 0)
        {
            activationState = 1;
            PlayerPrefs.SetInt(checkpointID.ToString(), activationState);
            PlayerPrefs.Save();

            checkpointManager.RegisterCheckpoint(checkpointID.ToString());
            playerMovement.Save();

            hasActivated = true;
            Debug.Log("Checkpoint activated.");
        }
        else
        {
            Debug.Log("Checkpoint ID is 0, skipping save.");
            hasActivated = false;
        }


        yield return new WaitForSeconds(releaseDelay);


        playerMovement.staticRB = false;
    }

    IEnumerator DeactivateAfterDuration()
    {
        yield return new WaitForSeconds(activationDuration);
        if (timedActivationObject != null)
        {
            timedActivationObject.SetActive(false);
            Debug.Log("Timed activation object deactivated after " + activationDuration + " seconds.");
        }
    }


}
