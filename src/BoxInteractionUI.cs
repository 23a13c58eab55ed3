/*
 * Shows a world-space key prompt above a box while the player stands in this trigger, and turns a
 * held key into a pick-up or grab of that box. The prompt is spawned on enter, kept above the box
 * every frame, and faded and then destroyed on exit. Holding the key while press is nonzero fills
 * a bar with DOTween. When the bar is full, Activate hands the request to PlayerMovement, and
 * releasing the key early resets the bar and press. The box is the parent's CubeBehavior, and its
 * item type picks the key.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class BoxInteractionUI : MonoBehaviour
{   
    public Vector3 uiOffset = new Vector3(0, 2f, 0);
    public PlayerMovement playerMovement;
    public GameObject keyBillboardUIPrefab;
    public TextMeshProUGUI inputText;
    public Canvas worldSpaceCanvas;

    private KeyCode keyPickup = KeyCode.E;
    private KeyCode keyControl = KeyCode.F;
    private KeyCode mainKey;
    /// <summary>
    /// The requested action, set by other code: 1 picks the box up, 2 grabs it, and 0 makes Update
    /// ignore the held key.
    /// </summary>
    public short press = 0;
    
    private GameObject keyBillboardUIInstance;
    private Image progressBarImage;
    private bool isProgressing = false;
    private bool hasActivated = false;
    public float progressDuration = 2f;
    public float dissolveDuration = 1f;
    public float activationDuration = 5f;
    private Tween progressBarTween;
    private Tween dissolveTween;
    private CanvasGroup canvasGroup;
    private CubeBehavior cubeBehavior; 
    private bool onPlayerStay;

    private SoundManager soundManager;

    private void Start()
    {
        cubeBehavior = this.transform.parent.GetComponent<CubeBehavior>();
        playerMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        if(playerMovement.isLifting)
        {
            Debug.Log("lifttttt");
            dissolveTween.Kill();
        }

        // Lift-type boxes use E and every other item type uses F. The prompt label shows this
        // key's name.
        mainKey = cubeBehavior._itemType == ItemType.Lift ? keyPickup : keyControl;

        soundManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SoundManager>();
    }

    private void Update()
    {
        if (keyBillboardUIInstance != null)
        {
            // Moves the prompt with the box every frame so it stays uiOffset above it, two units
            // up by default.
            keyBillboardUIInstance.transform.position = transform.position + uiOffset;
        }
        else
        {
            // With no prompt present and the player still inside with empty hands, stops any fade
            // and restores the last alpha and fill values.
            if (onPlayerStay && !playerMovement.isLifting && !playerMovement.isHoldingObject && dissolveTween != null)
            {
                dissolveTween.Kill();
                dissolveTween = null; // reset once, not every frame
                ResetBillboardUI();
            }
        }

        if (press != 0)
        {
            // isProgressing makes the fill start once per hold instead of restarting the tween on
            // every frame the key stays down.
            if (!hasActivated && Input.GetKey(mainKey) && keyBillboardUIInstance != null)
            {
                if (!isProgressing)
                {
                    StartFillProgressBar();
                }
            }
            else if (Input.GetKeyUp(mainKey) && keyBillboardUIInstance != null )
            {
                soundManager.StopLoopedSFX();
                ResetProgressBar();
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && !onPlayerStay)
        {
            onPlayerStay = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !hasActivated)
        {
            // Killing the fade also drops its completion callback, so the fading prompt is kept
            // and brought back to full alpha instead of being replaced.
            if (dissolveTween != null && dissolveTween.IsPlaying())
            {
                dissolveTween.Kill();
                ResetBillboardUI();
            }
            else if (!playerMovement.isLifting && !playerMovement.isHoldingObject)
            {
                SpawnBillboardUI();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && !hasActivated)
        {
            DissolveBillboardUI();
            onPlayerStay = false;
        }
    }

    private void SpawnBillboardUI()
    {
        if (keyBillboardUIPrefab != null && keyBillboardUIInstance == null && worldSpaceCanvas != null)
        {
            keyBillboardUIInstance = Instantiate(keyBillboardUIPrefab, worldSpaceCanvas.transform);
            keyBillboardUIInstance.transform.position = transform.position + uiOffset;
            keyBillboardUIInstance.transform.rotation = Quaternion.identity;

            // DissolveBillboardUI fades through a CanvasGroup, so one is added when the prefab
            // lacks it.
            canvasGroup = keyBillboardUIInstance.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = keyBillboardUIInstance.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 1;

            KeyInformation info = keyBillboardUIInstance.GetComponent<KeyInformation>();

            // The label is the first child of the KeyInformation kpad object.
            inputText = info.kpad.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            inputText.text = mainKey.ToString();

            Transform progressTransform = keyBillboardUIInstance.transform.Find("Progress");
            if (progressTransform != null)
            {
                progressBarImage = progressTransform.GetComponent<Image>();
                if (progressBarImage != null)
                {
                    progressBarImage.fillAmount = 0;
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

    private void StartFillProgressBar()
    {
        // A held key fills only the prompt of the box that PlayerMovement currently targets.
        if (progressBarImage != null && playerMovement._currentBox == this.transform.parent.gameObject)
        {
            soundManager.PlayLoopedSFX(27);
            isProgressing = true;
            playerMovement.CancleThrowingPrepare();

            // DOFillAmount runs linearly from the current fill to 1, so starting at 0 with
            // progressDuration 2, the bar is half full after one second.
            progressBarTween = progressBarImage.DOFillAmount(1f, progressDuration)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    isProgressing = false;
                    Activate();
                    // The fade is scheduled through a zero-delay DOTween call instead of starting
                    // inside this completion callback.
                    DOVirtual.DelayedCall(0, DissolveBillboardUI);
                });
        }
    }
    private void ResetProgressBar()
    {
        if (progressBarImage != null)
        {
            progressBarTween.Kill();
            progressBarImage.fillAmount = 0;
        }
        isProgressing = false;
        press = 0;
    }

    public void DissolveBillboardUI()
    {
        if (keyBillboardUIInstance != null)
        {
            soundManager.StopLoopedSFX();
            canvasGroup = keyBillboardUIInstance.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                // Fades alpha to 0 over dissolveDuration, then destroys the prompt and clears the
                // reference so a later enter or SpawnKey can create a new one.
                dissolveTween = canvasGroup.DOFade(0, dissolveDuration)
                .OnComplete(() =>
                {
                    Destroy(keyBillboardUIInstance);
                    keyBillboardUIInstance = null;

                });
            }
        }
    }

    private void ResetBillboardUI()
    {
        soundManager.StopLoopedSFX();
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1;
        }
        if (progressBarImage != null)
        {
            progressBarImage.fillAmount = 0;
        }
    }

    private void HideButton()
    {
        if (keyBillboardUIInstance != null)
        {
            keyBillboardUIInstance.SetActive(false);
        }
    }

    public void Activate()
    {
        // Does nothing unless this box is PlayerMovement's current box. press then picks Pick for
        // 1 or Grab for 2, and any other value does nothing.
        if (hasActivated || playerMovement._currentBox != this.transform.parent.gameObject)
        {
            return;
        }
        Debug.Log("activated");

        if (press == 1)
        {
            playerMovement.Pick();
        }
        else if (press == 2)
        {
            playerMovement.Grab();
        }
        Debug.Log("Checkpoint activated.");
    }

    /// <summary>
    /// Brings the prompt back while the player is already inside, using the same
    /// cancel-fade-or-spawn choice as OnTriggerEnter, since no new enter event fires then.
    /// </summary>
    public void SpawnKey()
    {
        if (onPlayerStay)
        {
            if (dissolveTween != null && dissolveTween.IsPlaying())
            {
                dissolveTween.Kill();
                ResetBillboardUI();
            }
            else if (!playerMovement.isLifting && !playerMovement.isHoldingObject)
            {
                SpawnBillboardUI();
            }
        }
    }

}
