/*
 * Translates movement state into Animator parameters and plays footstep, jump and fall sounds
 * through the SoundManager on the object tagged GameManager. Callers set a Speed float for idle,
 * walk and run, bools for the grounded and grab states, and triggers for jump, lift and
 * checkpoint. isground keeps the last grounded value so other code can read it without asking the
 * Animator.
 */
using UnityEngine;

public class AnimationCharacter : MonoBehaviour
{
    public PlayerMovement playerMovement;
    [HideInInspector]
    public bool isground = true;
    private Animator animator;
    private SoundManager soundManager;
    /// <summary>
    /// Seconds since the last FallSound. Update counts it up and stops once it reaches 3, and
    /// starting at 3 gives the first fall sound the full value.
    /// </summary>
    private float timer = 3;
    private const string JUMP_ANIMATION = "Lompat";
    private const string CHECKPOINT = "Nanem";
    private const string SPEED = "Speed";
    private const string GRAB = "Kendalikan Batu";
    private const string LIFT = "Lempar Batu";
    private const string ISGROUND = "Is Ground";

    void Awake()
    {
        // Dapatkan komponen Animator dari GameObject ini
        animator = GetComponent<Animator>();

        soundManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SoundManager>();

        // Jika Animator tidak ada, beri peringatan di Console
        if (animator == null)
        {
            Debug.LogError("Animator Cannot found in " + this.gameObject.name);
        }
        // Pushes the starting grounded value so the Animator begins in agreement with isground.
        animator.SetBool(ISGROUND, isground);
    }

    private void Update()
    {
        if (timer < 3)
        {
            timer += Time.deltaTime;
        }
    }

    public void SetGround(bool condition)
    {
        animator.SetBool(ISGROUND, condition);
        isground = condition;
    }

    public void PlayStopGrabAnim(bool condition)
    {
        animator.SetBool(GRAB, condition);
    }    

    public void PlayStopLiftAnim()
    {
        animator.SetTrigger(LIFT);
    }

    /// <summary>
    /// Carrying lowers the Speed value: walking sets 0.5 instead of 0.6 and running sets 0.8
    /// instead of 1, while Idle sets 0.
    /// </summary>
    public void PlayWalkAnimation(bool isLift)
    {
        if (isLift)
        {
            animator.SetFloat(SPEED, 0.5f);
        }
        else
        {
            animator.SetFloat(SPEED, 0.6f);
        }
    }

    public void PlayRunAnimation(bool isLift)
    {
        if (isLift)
        {
            animator.SetFloat(SPEED, 0.8f);
        }
        else
        {
            animator.SetFloat(SPEED, 1f);
        }
    }

    public void Idle()
    {
        animator.SetFloat(SPEED, 0f);
    }

    public void PlayJumpAnimation()
    {
        if (animator != null)
        {
            animator.SetTrigger(JUMP_ANIMATION);
        }
    }

    public void PlayCheckpointAnim()
    {
        if (animator != null)
        {
            animator.SetTrigger(CHECKPOINT);
        }
    }

    public bool IsAnimJump()
    {
        // Reads only base layer 0, so a jumping tag on a state in another layer is ignored.
        return animator.GetCurrentAnimatorStateInfo(0).IsTag("jumping");
    }

    public void JumpSound()
    {
        soundManager.Play(20, 0, 0);
    }
    public void FallSound()
    {
        // Passes the elapsed timer as the third argument and then restarts it, so two falls 1.2
        // seconds apart send 3 and then about 1.2.
        soundManager.Play(21, 3, timer);
        timer = 0;
    }

    public void StopAllAnimations()
    {
        if (animator != null)
        {
            animator.SetFloat(SPEED, 0);
            animator.ResetTrigger(JUMP_ANIMATION);
        }
    }

    

    public void OnStepSound()
    {
        // Chooses the clip by the layer PlayerMovement reports: Stone plays 28 and Wood plays 29.
        // Any other layer, including one whose name lookup fails, plays 10.
        if (playerMovement.currentLayer == LayerMask.NameToLayer("Stone")) 
        {
            soundManager.Play(28, 0, 0);
            Debug.Log("stone step");
        }
        else if (playerMovement.currentLayer == LayerMask.NameToLayer("Wood"))
        {
            soundManager.Play(29, 0, 0);
            Debug.Log("wood step");
        }
        else
        { 
            soundManager.Play(10, 0, 0);
            Debug.Log("grass or other");
        }
    }

    public void enableAnimator(bool state)
    {
        this.animator.enabled = state;
    }
}
