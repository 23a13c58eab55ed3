/*
 * Runs a balance minigame while the player touches an object tagged Slackline. Collision enter and
 * exit toggle the HUD, the cursor lock and onSlackline. While that flag is set, each frame drifts
 * the balance to a random side and lets the mouse push only against that drift. It then rolls the
 * player and makes them fall once the balance passes the threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlacklineScript : MonoBehaviour
{
    public float balanceLevel = 0f;
    public float slacklineDifficulty;
    public float balanceThreshold = 2f;
    public float balanceSpeed = 2f;
    public float rotationSpeed = 30f;
    public bool onSlackline = false;
    private float mouseSensitivity = 0.1f;
    
    private float targetBalanceLevel = 0f;
    bool firstFrameOnSlackline = false;

    [SerializeField]
    private int slacklineX =0;

    public Transform slacklineTransform;

    PlayerMovement playerMovement;

    public Vector3 slacklineDirection;

    public Slider balanceSlider;

    void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();
        
        if (balanceSlider != null)
        {
            balanceSlider.minValue = -balanceThreshold;
            balanceSlider.maxValue = balanceThreshold;
        }
    }

    void Update()
    {
        if (onSlackline)
        {
            // Direction comes from the slackline's first child, so a tagged object with no
            // children throws here; throwing preparation is cancelled on every balancing frame.
            slacklineDirection = slacklineTransform.GetChild(0).transform.forward;//slackline Dir
            playerMovement.CancleThrowingPrepare();
            Slackline_Logic();
            return;
        }
        firstFrameOnSlackline = false;
    }

    void Slackline_Logic()
    {
        print("slacklineDir : " + slacklineDirection);
        // Only OnCollisionEnter sets this flag, and it is cleared when off the line, so each new
        // mount starts at zero balance with a freshly drawn drift side.
        if (firstFrameOnSlackline == true)
        {
            FieldReset();
            slacklineX = SlackLineX();
            firstFrameOnSlackline = false;
        }

        // Drift moves the target by difficulty per second toward the chosen side; for example,
        // difficulty 0.5 with slacklineX -1 adds -0.5 each second.
        targetBalanceLevel += slacklineX * slacklineDifficulty * Time.deltaTime;

        float slacklineMouseX = Input.GetAxis("Mouse X");
        // Mouse movement in the drift's own direction is discarded: with drift +1 only leftward
        // movement counts, and with drift -1 only rightward.
        if (slacklineX > 0)
        {
            if (slacklineMouseX > 0)
                slacklineMouseX = 0;
        }
        else
            if (slacklineMouseX < 0)
            slacklineMouseX = 0;

        targetBalanceLevel += slacklineMouseX * mouseSensitivity;
        // The target may run one unit past the fall threshold, for example ±3 for threshold 2, so
        // overshoot is bounded but can still cause a fall.
        targetBalanceLevel = Mathf.Clamp(targetBalanceLevel, -balanceThreshold - 1f, balanceThreshold + 1f);

        balanceLevel = Mathf.Lerp(balanceLevel, targetBalanceLevel, balanceSpeed * Time.deltaTime);
        
        // A balance of 1 with rotationSpeed 30 gives a 30 degree roll, so a fall at threshold 2
        // happens at 60 degrees.
        float zRotation = balanceLevel * rotationSpeed;
        Quaternion currentRotation = transform.rotation;
        Quaternion newRotation = Quaternion.Euler(currentRotation.eulerAngles.x, currentRotation.eulerAngles.y, zRotation);
        transform.rotation = newRotation;

        if (balanceSlider != null)
        {
            balanceSlider.value = balanceLevel;
        }

        if (balanceLevel <= -balanceThreshold || balanceLevel >= balanceThreshold)
        {
            playerMovement.ApplyFallForce();
            playerMovement.StopMovement();
        }
    }

    int SlackLineX()
    {
        // Integer Range excludes the upper bound and gives -1, 0 or 1; zero is redrawn, so the
        // result is always -1 or 1.
        int ran = Random.Range(-1, 2);
        if (ran==0)
        {
            return SlackLineX();
        }

        return ran;
    }

    void FieldReset()
    {
        balanceLevel = 0;
        targetBalanceLevel = 0;
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.CompareTag("Slackline"))
        {
            HUD.instance.ToggleSlacklineHUD(true);
            slacklineTransform = other.transform;
            onSlackline = true;
            firstFrameOnSlackline = true;
            slacklineTransform = other.transform;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            print("onSlackline = true");
        }
    }
    
    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Slackline"))
        {
            HUD.instance.ToggleSlacklineHUD(false);
            onSlackline = false;
            print("onSlackline = false");

            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
