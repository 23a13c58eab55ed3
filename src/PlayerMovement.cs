/*
 * Drives a physics-based player character: Input System callbacks set flags and the movement
 * input, FixedUpdate turns them into Rigidbody velocity along the flattened camera axes or along a
 * slackline, and Update runs the per-frame lift, aim, throw and drop flow. Interactable objects
 * are tracked through trigger enter and exit in _currentObjects, and the nearest matching one
 * becomes _currentBox. A Seed or Stone is lifted onto headPoint and thrown through
 * ProjectileThrow, while a Control object is grabbed and steered through storeCube. OnPickUp and
 * OnGrab only set a press value on the object's BoxInteractionUI, and Pick and Grab do the actual
 * lift or grab. Collision callbacks keep the grounded, incline and ladder flags, and a
 * DangerObject hit sends the player back to the checkpoint, which Save and LoadData keep in
 * PlayerPrefs through SaveManager.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Upward impulse for OnJump; touching a Water-tagged collider sets it to 1, and nothing in
    /// this class raises it again.
    /// </summary>
    [SerializeField] private float _jumpForce = 5f;
    /// <summary>
    /// Bitmask used both by the downward raycast in CheckGroundStatus and by the layer bit test in
    /// OnCollisionEnter that plays footsteps.
    /// </summary>
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] float rotationSpeed = 10f;
    [SerializeField] float pushPullSpeed = 2f;
    [SerializeField] Transform headPoint;
    [SerializeField] Transform pushPullPoint;
    [SerializeField] Rigidbody storeCube;
    [SerializeField] ParticleSystem particleEffect;
    [SerializeField] AnimationCharacter animationCharacter;
    [SerializeField] public ShaderPropertyTransition shaderPropertyTransition;

    [SerializeField] GameObject armature;
    [SerializeField] GameObject vfx;

    CapsuleCollider capsuleCollider;

    public Transform cameraTransform;
    public float _speed = 5f;
    public float walkSpeed = 5f;
    public float sprintSpeed = 10f;

    /// <summary>
    /// Length of the downward ground ray from the pivot; with 0.3 the pivot must be within 0.3
    /// units of a groundLayer surface to count as grounded.
    /// </summary>
    float rangeDetect = 0.3f;
    /// <summary>
    /// While true, FixedUpdate skips all movement and rotation; Grab and OnGrab set it and SetGrab
    /// clears it after its delay, so the player stands still during grab and release.
    /// </summary>
    public bool staticRB; 

    /// <summary>
    /// Added to velocity each physics step, scaled by fixedDeltaTime; set by ApplyWindForce and
    /// cleared by StopWindForce.
    /// </summary>
    Vector3 windForce = Vector3.zero;

    public GameObject seed;
    public Transform itemPointLook;

    public float climbSpeed;

    public bool isLifting;

    /// <summary>
    /// Parents of the Seed, Stone or Control trigger colliders the player is inside, kept without
    /// duplicates by OnTriggerEnter and OnTriggerExit.
    /// </summary>
    public List<GameObject> _currentObjects = new List<GameObject>();
    /// <summary>
    /// Object that the next pick, grab, throw or drop acts on; it can still point at an object no
    /// longer in _currentObjects, because UpdateCurrentObject keeps the old value when nothing
    /// matches.
    /// </summary>
    public GameObject _currentBox { get; private set; }

    public bool isHoldingObject { get; private set; }

    Vector2 _movementInput;
    Rigidbody _rigidbody;
    bool _isGrounded;

    CharacterController controller;
    ProjectileThrow projectileThrow;
    TrajectoryPredictor trajectoryPredictor;
    SlacklineScript slacklineScript;

    /// <summary>
    /// Mass read in Awake; ThrowBox restores it.
    /// </summary>
    float startMass;
    bool isPushingOrPulling;

    public Vector3 checkPoint;

    SaveManager saveManager;
    SoundManager soundManager;
    GameObject gameManager;

    /// <summary>
    /// Last horizontal direction, shared between the movement handlers and HandleRotation.
    /// </summary>
    Vector3 moveDirection;

    /// <summary>
    /// Update only ever sets isKinematic to true (while isUsingInput holds), so turning physics
    /// back on goes through this method or other direct writes.
    /// </summary>
    public void SetKinematic(bool condition)
    {
        _rigidbody.isKinematic = condition;
    }
    private bool isSprinting;
    private bool isClimbing;
    public bool isThrowingPrepare;
    /// <summary>
    /// Set by the second throw-button press and consumed by Update, which performs the throw and
    /// clears it.
    /// </summary>
    bool isThrow;
    /// <summary>
    /// True for 0.5 s after a drop request; during that window Update releases the box and moves it
    /// toward pushPullPoint.
    /// </summary>
    bool droping;

    float timeNow = 0f;

    /// <summary>
    /// Factor from the held object's CubeBehavior that scales the velocity given to storeCube; for
    /// example 0.5 with walkSpeed 5 moves the object at 2.5 units per second.
    /// </summary>
    private float massEffectRef;
    public bool isSeedLifted;

    /// <summary>
    /// While true, movement input is ignored, rotation is skipped, and Update disables the capsule
    /// collider and makes the body kinematic every frame.
    /// </summary>
    public bool isUsingInput;
    public Rigidbody seedRb;
    /// <summary>
    /// Rigidbodies made non-kinematic only while a grab is active and kinematic again on release.
    /// </summary>
    public Rigidbody[] largeStoneRb;
    public bool isIncline = false;
    /// <summary>
    /// PlayerPrefs key read in Awake; as a serialized field its value comes from the Inspector
    /// before Awake runs.
    /// </summary>
    public string SaveKey;

    void Awake()
    {
        // The lookups below expect a GameObject tagged GameManager carrying SaveManager and
        // SoundManager and one tagged MainCamera; without them these lines throw
        // NullReferenceException.
        projectileThrow = GetComponent<ProjectileThrow>();

        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        saveManager = gameManager.GetComponent<SaveManager>();
        soundManager = gameManager.GetComponent<SoundManager>();

        cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;

        capsuleCollider = GetComponent<CapsuleCollider>();

        // The starting position is the checkpoint until a SpawnPoint trigger, Save or LoadData
        // replaces it.
        checkPoint = transform.position;

        _rigidbody = GetComponent<Rigidbody>();
        startMass = _rigidbody.mass;
        controller = GetComponent<CharacterController>();
        trajectoryPredictor = GetComponent<TrajectoryPredictor>();
        slacklineScript = GetComponent<SlacklineScript>();


        // A stored "Level2" string under SaveKey loads scene "Gunung 5" before anything else here
        // is used.
        if (PlayerPrefs.GetString(SaveKey) == "Level2")
        {
            Debug.Log("Scene 2");
            SceneManager.LoadScene("Gunung 5");
        }

        // First run only: Save records the start state with no object, then the key is written as
        // an int so this block does not run again for that key.
        if (!PlayerPrefs.HasKey(SaveKey))
        {
            Debug.Log(SaveKey);
            Save();

            PlayerPrefs.SetInt(SaveKey, 1); // Tandai skrip telah dieksekusi
            PlayerPrefs.Save();
        }

    }

    void Start()
    {
        // Without the CutscenePlayed key, the seed is lifted 0.5 s after start and the throw HUD
        // stays hidden for 14 s; both DOTween delays use SetUpdate(false), so they follow scaled
        // time and stop while timeScale is 0.
        if (!PlayerPrefs.HasKey("CutscenePlayed"))
        {
            DOVirtual.DelayedCall(0.5f, () => {
                // Adding the seed by hand makes it the current box even when the player is not
                // inside its trigger.
                _currentObjects.Add(seed);
                _currentBox = seed;
                _currentBox.GetComponent<CubeBehavior>().Init();
                LiftTheBox(_currentBox);
                seed.GetComponentInChildren<BoxInteractionUI>().DissolveBillboardUI();
            }).SetUpdate(false);

            HUD.instance.ToggleThrowHUD(false);

            DOVirtual.DelayedCall(14, () =>
            {
                HUD.instance.ToggleThrowHUD(true);
            }).SetUpdate(false);
        }
    }

    public void LoadData()
    {
        // Each coordinate falls back to the current value when its key is missing, so an empty
        // profile leaves the player where it is.
        Vector3 newPosition = transform.position;

        newPosition.x = PlayerPrefs.GetFloat("Position_X", transform.position.x);
        newPosition.y = PlayerPrefs.GetFloat("Position_Y", transform.position.y);
        newPosition.z = PlayerPrefs.GetFloat("Position_Z", transform.position.z);

        transform.position = newPosition;
        // The seed is moved to the same point as the player.
        seedRb.transform.position = newPosition;


        checkPoint.x = PlayerPrefs.GetFloat("Checkpoint_X", checkPoint.x);
        checkPoint.y = PlayerPrefs.GetFloat("Checkpoint_Y", checkPoint.y);
        checkPoint.z = PlayerPrefs.GetFloat("Checkpoint_Z", checkPoint.z);

        // The flag's default is the current state, so a missing key keeps this instance's state; a
        // saved lift only restores _currentBox by name and returns, without putting the object on
        // the head or setting isLifting.
        if (PlayerPrefs.GetInt("IsLifting", isLifting ? 1 : 0) == 1)
        {
            // GameObject.Find returns null when no active object has that name, and the next line
            // then throws.
            GameObject cubeBoxObject = GameObject.Find(PlayerPrefs.GetString("NameObject", "None"));
            Debug.Log("founded");
            _currentBox = cubeBoxObject;
            _currentBox.GetComponent<CubeBehavior>().Init();
            return;
        }


        // A saved grab is restored by searching the saved tag for the saved name and repeating the
        // work of SetGrab(true) plus outline and slider HUD, without the delay and without
        // releasing largeStoneRb.
        if (PlayerPrefs.GetInt("IsHolding", isHoldingObject ? 1 : 0) == 1)
        {
            GameObject[] cubeBoxObject = GameObject.FindGameObjectsWithTag(PlayerPrefs.GetString("TagObject", "None"));
            var nameObject = PlayerPrefs.GetString("NameObject", "None");
            foreach (var item in cubeBoxObject)
            {
                if (item.name == nameObject)
                {
                    _currentBox = item;
                    _currentBox.GetComponent<CubeBehavior>().Init();
                    addOutline(_currentBox);
                    HUD.instance.ToggleSliderHUD(true);
                    isHoldingObject = true;
                    Debug.Log("gass");
                    massEffectRef = _currentBox.GetComponent<CubeBehavior>().massMoveEffect;
                    StoreCube(_currentBox.GetComponent<Rigidbody>());
                    _currentBox.GetComponent<CubeBehavior>()?.GrabCube();
                    break;
                }
            }

        }
    }

    void Update()
    {

        // Runs only while an object is lifted, so _currentBox must be non-null here.
        if (isLifting)
        {
            itemPointLook.transform.position = _currentBox.transform.position;

            if (_currentBox.CompareTag("Seed"))
            {
                // Throw cap by tag: 8 for Seed, 17 for Stone; any other tag keeps the last cap.
                projectileThrow.maxForce = 8;
            }
            else if (_currentBox.CompareTag("Stone"))
            {
                projectileThrow.maxForce = 17;
            }

            // Handle angkat box 1
            if (isThrowingPrepare && !isUsingInput)
            {
                // While aiming, the raw mouse delta steers the prediction every frame.
                Vector2 mouseDelta = Mouse.current.delta.ReadValue();
                projectileThrow.SetMouseDelta(mouseDelta);
                projectileThrow.Predict();

                GetComponent<LineRenderer>().enabled = true;
                trajectoryPredictor.hitMarker.gameObject.SetActive(true);

                // Scroll changes force by the axis value and clamps it to 0..maxForce; a seed at
                // force 7.95 scrolled by 0.1 gives 8.05, clamped to 8.
                if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    projectileThrow.force += Input.GetAxis("Mouse ScrollWheel");
                    projectileThrow.force = Mathf.Clamp(projectileThrow.force, 0, projectileThrow.maxForce);
                }

                // Prediction runs again so the arc drawn this frame uses the force after the
                // scroll change.
                projectileThrow.Predict();
                GetComponent<LineRenderer>().enabled = true;
                trajectoryPredictor.hitMarker.gameObject.SetActive(true);

                // Clearing objectToThrow means the next throw needs a new target, which LiftTheBox
                // sets.
                if (isThrow)
                {
                    shaderPropertyTransition.Revert();
                    projectileThrow.ThrowObject();
                    projectileThrow.objectToThrow = null;
                    soundManager.Play(23, 0);

                    GetComponent<LineRenderer>().enabled = false;
                    trajectoryPredictor.hitMarker.gameObject.SetActive(false);
                    isThrowingPrepare = false;
                    isThrow = false;
                }
            }

            // DropingObj sets isLifting to false, so it runs once per drop; a drop requested while
            // aiming is skipped unless aiming ends within the 0.5 s window.
            if (droping && !isThrowingPrepare)
            {
                DropingObj(_currentBox);
            }

            // Cursor lock is reapplied every frame while lifting and released otherwise.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }


        if (isLifting)
        {
            // While headPoint has no child, the lifted object keeps being moved toward it at speed
            // 5 each frame.
            if (headPoint.transform.childCount == 0)
            {
                _currentBox.GetComponent<CubeBehavior>().TransitionToPosition(headPoint,5f);
            }
        }

        // For the whole 0.5 s drop window the released object is moved toward pushPullPoint.
        if (droping)
        {
            _currentBox.GetComponent<CubeBehavior>().TransitionToPosition(pushPullPoint, 10f);
        }

        // Only the collider is restored when isUsingInput ends; isKinematic stays true until
        // SetKinematic or other code changes it.
        if (isUsingInput)
        {
            capsuleCollider.enabled = false;
            _rigidbody.isKinematic = true;
        }
        else
        {
            capsuleCollider.enabled = true;
        }
    }

    private void FixedUpdate()
    {
        // Movement and rotation are skipped while staticRB is set; climbing and ground animation
        // below still run.
        if (!staticRB)
        {
            // HandleSlacklineMovement also calls HandleRotation, so on a slackline the body turns
            // twice per step.
            if (slacklineScript.onSlackline)
            {
                HandleSlacklineMovement();
            }
            else
            {
                HandleNormalMovement();
            }

            HandleRotation(moveDirection);
        }

        // Ladder climbing replaces the whole velocity, zeroing horizontal motion; climbSpeed is
        // +5, -5 or 0 from the stair inputs.
        if (isClimbing && !isLifting && !isHoldingObject)
        {
            _rigidbody.velocity = new Vector3(0, climbSpeed, 0);
        }

        // The airborne state is set only outside a jump animation and only when the animator still
        // thinks it is grounded.
        if (!animationCharacter.IsAnimJump() && !_isGrounded && animationCharacter.isground)
        {
            animationCharacter.SetGround(false);
        }

        if (_isGrounded)
        {
            animationCharacter.SetGround(true);
        }
    }

    public void ragdoll(bool state)
    {
        animationCharacter.enableAnimator(!state);
    }

    /// <summary>
    /// Motion runs along slacklineDirection only, with forward input mapped to its negative, at
    /// walkSpeed minus 2, so 5 gives 3.
    /// </summary>
    void HandleSlacklineMovement()
    {
        moveDirection = slacklineScript.slacklineDirection * -_movementInput.y;
        _speed = walkSpeed-2f;
        isSprinting = false;

        if (particleEffect.isStopped)
        {
            particleEffect.Play();
            timeNow = 0f;

        }

        timeNow += Time.deltaTime;

        if (timeNow > 0.5f)
        {
            timeNow = 0f;
        }


        if (isSprinting)
        {
            animationCharacter.PlayRunAnimation(isLifting);
        }
        else
        {
            animationCharacter.PlayWalkAnimation(isLifting);
        }


        HandleRotation(moveDirection);

        CheckGroundStatus();

        // Horizontal velocity is replaced each step and vertical velocity kept, then (wind +
        // direction) times fixedDeltaTime is added; with wind (0,2,0) and 0.02 s steps, y gains
        // 0.04 per step and accumulates, while x and z get only a fixed offset.
        _rigidbody.velocity = new Vector3(moveDirection.x * _speed, _rigidbody.velocity.y, moveDirection.z * _speed);
        _rigidbody.velocity += (windForce+moveDirection) * Time.fixedDeltaTime;
    }

    /// <summary>
    /// Clears linear and angular velocity without touching isKinematic or input.
    /// </summary>
    public void StopMovement()
    {
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// One downward impulse of 10; the velocity change is 10 divided by the current mass.
    /// </summary>
    public void ApplyFallForce()
    {
        _rigidbody.AddForce(Vector3.down * 10f, ForceMode.Impulse);
    }

    void HandleNormalMovement()
    {
        // Camera axes are flattened to the XZ plane and renormalised so camera pitch does not slow
        // movement; input (0,1) with a tilted camera still gives a unit vector.
        Vector3 camForward = cameraTransform.forward;
        Vector3 camRight = cameraTransform.right;

        camForward.y = 0;
        camRight.y = 0;

        camForward.Normalize();
        camRight.Normalize();

        moveDirection = camForward * _movementInput.y + camRight * _movementInput.x;

        // In the air or with no input the character idles and the particles stop, and _speed keeps
        // its last value.
        if (moveDirection == Vector3.zero || !_isGrounded)
        {
            animationCharacter.Idle();
            particleEffect.Stop();
        }
        else
        {
            if (particleEffect.isStopped)
            {
                particleEffect.Play();
                timeNow = 0f;
            }

            timeNow += Time.deltaTime;
            if (timeNow > 0.5f)
            {
                timeNow = 0f;
            }

            if (isSprinting)
            {
                _speed = sprintSpeed;
                animationCharacter.PlayRunAnimation(isLifting);
            }
            else
            {
                _speed = walkSpeed;
                animationCharacter.PlayWalkAnimation(isLifting);
            }
        }

        // While holding, input moves storeCube instead of the player: horizontal velocity is
        // direction times speed times massEffectRef, vertical is kept, and shake and sound repeat
        // on every physics step with input.
        if (isHoldingObject)
        {
            if (_movementInput != Vector2.zero)
            {
                cameraTransform.GetComponent<ScreenShake>().Shake(0.01f, 5f, 2f);
            }
            storeCube.velocity = new Vector3(moveDirection.x * _speed, storeCube.velocity.y, moveDirection.z * _speed) * massEffectRef;
            if(moveDirection != Vector3.zero)
            {
                soundManager.PlayOneShot(12);
            }
        }
        else
        {
            // On an incline no velocity is written, so gravity and the slope move the body.
            if (isIncline)
            {
                Debug.Log("Incline");
                return;
            }
            _rigidbody.velocity = new Vector3(moveDirection.x * _speed, _rigidbody.velocity.y, moveDirection.z * _speed);
            _rigidbody.velocity += (windForce + moveDirection) * Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Ignored while climbing or using input, so the last value read keeps driving movement in
    /// those states.
    /// </summary>
    public void OnMove(InputAction.CallbackContext context)
    {
        if (!isClimbing && !isUsingInput)
        {
            _movementInput = context.ReadValue<Vector2>();

            // The first non-zero input freezes rotation; a Ball hit unfreezes it again.
            if (_movementInput != Vector2.zero && !_rigidbody.freezeRotation)
            {
                _rigidbody.freezeRotation = true;
            }

            // Inputs shorter than 0.1 count as zero.
            if (_movementInput.magnitude < 0.1f)
            {
                _movementInput = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Performed gives +5; started and canceled both reach the else branch and set 0.
    /// </summary>
    public void OnUpStair(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            climbSpeed = 5;
        }
        else
        {
            climbSpeed = 0;
        }
    }

    public void OnDownStair(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            climbSpeed = -5;
        }
        else
        {
            climbSpeed = 0;
        }

        // Grounded while pressing down ends the climb; gravity stays off until OnCollisionExit
        // with the ladder.
        if (_isGrounded)
        {
            isClimbing = false;
        }

    }

    public void OnJump(InputAction.CallbackContext context)
    {
        Debug.Log("jump");
        // A jump needs performed, no lifted or held object, no running jump animation and no
        // slackline, plus ground or an incline; the second branch is needed because
        // OnCollisionStay marks inclines as not grounded.
        if (context.performed && _isGrounded && !isLifting && !isHoldingObject && !animationCharacter.IsAnimJump() && !slacklineScript.onSlackline)
        {
            _rigidbody.AddForce(Vector3.up * _jumpForce, ForceMode.Impulse);
            animationCharacter.PlayJumpAnimation();
        }
        else if(context.performed && isIncline && !isLifting && !isHoldingObject && !animationCharacter.IsAnimJump() && !slacklineScript.onSlackline)
        {
            _rigidbody.AddForce(Vector3.up * _jumpForce, ForceMode.Impulse);
            animationCharacter.PlayJumpAnimation();
        }
    }

    public void OnPickUp(InputAction.CallbackContext context)
    {
        // Holding a Control object blocks lifting.
        if (isHoldingObject)
        {
            return;
        }

        // Picks the nearest Lift or None object; only Seed and Stone tags go further.
        UpdateCurrentObject(ItemType.Lift);
        if (_currentBox != null && (_currentBox.CompareTag("Seed") || _currentBox.CompareTag("Stone")))
        {
            if (context.performed && _currentBox != null)
            {
                Debug.Log("poof");
                if (!isLifting)
                {
                    // The lift is not done here: press = 1 is handed to the BoxInteractionUI on
                    // the TriggerRange child, and Pick performs the lift.
                    _currentBox.transform.Find("TriggerRange").GetComponent<BoxInteractionUI>().press = 1;
                }
                else
                {
                    Debug.Log("doongoh");
                }
            }
            else
            {

                Debug.Log("duuongo");
                Debug.Log(_currentBox == null);
                Debug.Log(context.performed);
            }
        }
        else
        {
            Debug.Log("dongo");
        }
    }

    public void Pick()
    {

        Debug.Log("setend");
        // Sound 22 plays even when the lift is refused below.
        soundManager.Play(22, 0f, 0f);
        CubeBehavior liftBox = _currentBox.GetComponent<CubeBehavior>();



        // Lift objects are lifted even in water; None objects are refused while isInWater.
        if (liftBox._itemType == ItemType.Lift|| liftBox._itemType == ItemType.None)
        {
            if (liftBox._itemType != ItemType.Lift && liftBox.isInWater)
            {
                return;
            }
            LiftTheBox(_currentBox);
        }
        Debug.Log("superend");
    }

    public void UpdateCurrentObject(ItemType type)
    {
        Debug.Log("up");

        // Objects are sorted by horizontal distance and the first of the given type or None wins;
        // with no match or an empty list, _currentBox keeps its previous value.
        _currentObjects = GetSortedByDistance().ToList();
        for(int i = 0; i < _currentObjects.Count; i ++)
        {
            // Every entry must carry a CubeBehavior, otherwise GetComponent returns null and this
            // line throws.
            if (_currentObjects[i].GetComponent<CubeBehavior>()._itemType == type || _currentObjects[i].GetComponent<CubeBehavior>()._itemType == ItemType.None)
            {
                _currentBox = _currentObjects[i];
                Debug.Log(_currentBox.name);
                break;
            } 
        }
    }

    public void OnGrab(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            // Grabbing is blocked while lifting.
            if (isLifting)
            {
                return;
            }

            // A second press releases: movement freezes and SetGrab(false, 0.2) finishes the
            // release 1.2 s later.
            if (isHoldingObject)
            {
                staticRB = true;

                soundManager.Play(25, 0f, 0f);
                StartCoroutine(SetGrab(false, 0.2f));
                shaderPropertyTransition.Revert();
                animationCharacter.PlayStopGrabAnim(false);
            }
            else
            {
                // Otherwise the nearest Control or None object gets press = 2, and Grab performs
                // the grab.
                UpdateCurrentObject(ItemType.Control);
                if (_currentBox != null)
                {
                    _currentBox.transform.Find("TriggerRange").GetComponent<BoxInteractionUI>().press = 2;
                }
            }
        }
    }

    public void Grab()
    {
        if(_currentBox == null)
        {
            return;
        }

        CubeBehavior controlBox = _currentBox.GetComponent<CubeBehavior>();

        // None-typed objects can be grabbed as well as Control ones; both are refused in water.
        if (controlBox._itemType == ItemType.Control || controlBox._itemType == ItemType.None)
        {
            if (controlBox.isInWater)
            {
                return;
            }

            // The player stays frozen for 2 s while the animation and shader transition play;
            // isHoldingObject becomes true only when SetGrab finishes.
            if (_currentBox != null && !isLifting)
            {
                animationCharacter.PlayStopGrabAnim(true);

                staticRB = true;

                shaderPropertyTransition.StartTransitionsWithoutRevert();

                StartCoroutine(SetGrab(true, 2));
                vfx.SetActive(true);
                soundManager.Play(24, 0f, 0f);
            }
        }

    }

    /// <summary>
    /// Finishes a grab or release after timer seconds; the release path waits one more second, so
    /// it takes timer + 1 in total, and both paths end by setting isHoldingObject to condition.
    /// </summary>
    public IEnumerator SetGrab(bool condition, float timer)
    {
        yield return new WaitForSeconds(timer);

        if (condition)
        {
            staticRB = false;
            // _currentBox must still be the intended object when the delay ends, since whatever it
            // points at then is the one grabbed.
            massEffectRef = _currentBox.GetComponent<CubeBehavior>().massMoveEffect;
            Debug.Log("Grabbed object: " + _currentBox.name);
            StoreCube(_currentBox.GetComponent<Rigidbody>());
            _currentBox.GetComponent<CubeBehavior>()?.GrabCube();
            foreach(Rigidbody box in largeStoneRb)
            {
                box.isKinematic = false;
            }
        }
        else
        {
            yield return new WaitForSeconds(1);
            staticRB = false;
            isHoldingObject = false;
            // SpawnKey runs on the current box and ReleaseCube on storeCube, then storeCube is
            // cleared so movement stops driving it.
            _currentBox.transform.Find("TriggerRange").GetComponent<BoxInteractionUI>().SpawnKey();
            storeCube.GetComponent<CubeBehavior>()?.ReleaseCube();
            removeOutline(_currentBox);
            HUD.instance.ToggleSliderHUD(false);
            vfx.SetActive(false);
            // Constraints are cleared and rotation reset to identity after release.
            _rigidbody.constraints = RigidbodyConstraints.None;
            transform.rotation = Quaternion.identity;
            storeCube = null;
            // The count guard makes the index safe; the closest remaining entry becomes the
            // current box.
            if(_currentObjects.Count > 0)
            {
                _currentBox = GetSortedByDistance()[0];
            }

            foreach (Rigidbody box in largeStoneRb)
            {
                box.isKinematic = true;
            }
        }

        isHoldingObject = condition;
    }

    /// <summary>
    /// Sprint starts only when allowed, but any cancel clears it.
    /// </summary>
    public void OnSprint(InputAction.CallbackContext context)
    {
        if (context.performed && !isLifting && !isHoldingObject && !slacklineScript.onSlackline)
        {
            isSprinting = true;
        }
        else if (context.canceled)
        {
            isSprinting = false;
        }
    }

    public void OnThrowingPrepare(InputAction.CallbackContext context)
    {
        // Pastikan bahwa objek sedang diangkat dan preparing lempar
        if (context.performed && isLifting && !slacklineScript.onSlackline && !isUsingInput)
        {
            // The first press starts aiming and the second requests the throw that Update
            // performs.
            if (!isThrowingPrepare)
            {
                isThrowingPrepare = true;
            }
            else
            {
                isThrow = true;
            }
        }
    }

    public void OnCancleThrowingPrepare(InputAction.CallbackContext context)
    {
        // Pastikan bahwa objek sedang diangkat dan preparing lempar
        if (context.performed && isLifting && !slacklineScript.onSlackline)
        {
            CancleThrowingPrepare();
        }
    }

    public void OnDroping(InputAction.CallbackContext context)
    {
        // DropingSetFalse clears droping 0.5 s later.
        if (context.performed && isLifting && !slacklineScript.onSlackline)
        {
            droping = true;
            StartCoroutine(DropingSetFalse());
        }
    }

    /// <summary>
    /// droping is true when this starts, so the 0.5 s wait always runs.
    /// </summary>
    private IEnumerator DropingSetFalse()
    {
        if(droping)
        {
            yield return new WaitForSeconds(0.5f);
            droping = false;
        }
    }

    // Menambahkan outline pada objek
    private void addOutline(GameObject box)
    {
        // Adds a new Outline component on each call; removeOutline destroys the one GetComponent
        // finds.
        var outline = box.AddComponent<Outline>();
        // Mengatur properti Outline sesuai keinginan
        outline.OutlineWidth = 10.0f; // Lebar outline
        outline.OutlineColor = new Color(0.475347f, 0.9245283f, 0.9188482f); // Warna outline
        outline.OutlineMode = Outline.Mode.OutlineVisible; // Mode outline (hanya jika objek terlihat)
    }

    // Menghapus outline pada objek
    private void removeOutline(GameObject box)
    {
        try
        {
            // Any exception, such as one from a null box, is swallowed here.
            Destroy(box.GetComponent<Outline>());
        }
        catch
        {

        }
    }

    private void DropingObj(GameObject box)
    {
        removeOutline(box);
        HUD.instance.ToggleThrowHUD(false);

        // Seed navigator state is cleared before the object goes back to physics.
        if (isSeedLifted)
        {
            isSeedLifted = false;
            NavigatorArrowLocator.instance.SeedEquipped(false);
        }
        // Non-kinematic hands the object back to physics.
        box.GetComponent<Rigidbody>().isKinematic = false;

        GetComponent<LineRenderer>().enabled = false;
        trajectoryPredictor.hitMarker.gameObject.SetActive(false);
        isLifting = false;

        // Set back gameobject to it's original state
        _currentBox.transform.Find("TriggerRange").GetComponent<BoxInteractionUI>().SpawnKey();
        animationCharacter.PlayStopLiftAnim();
    }

    /// <summary>
    /// Does nothing while a Control object is held; otherwise it marks the lift, moves the object
    /// to headPoint, sets it as throw target and starts the shader transition.
    /// </summary>
    private void LiftTheBox(GameObject box)
    {
        if (!isHoldingObject)
        {
            Debug.Log("angkat");

            addOutline(box);
            HUD.instance.ToggleThrowHUD(true);
            isLifting = true;
            if (box.CompareTag("Seed"))
            {
                isSeedLifted = true;
                NavigatorArrowLocator.instance.SeedEquipped(true);

                Debug.Log("Seed");
            }
            droping = false;
            Cursor.lockState = CursorLockMode.Locked;
            box.GetComponent<CubeBehavior>().TransitionToPosition(headPoint, 10f);
            box.transform.localRotation = Quaternion.Euler(Vector3.zero);
            box.GetComponent<CubeBehavior>().Lifting(headPoint);
            Debug.Log("masuk");
            projectileThrow.objectToThrow = box.GetComponent<Rigidbody>();
            Debug.Log("masuk2");
            shaderPropertyTransition.StartTransitionsWithoutRevert();
        }
    }

    /// <summary>
    /// Swaps objects: the held one is placed where the new one was and handed back to physics, then
    /// the new one is lifted; only Lift-typed targets are accepted.
    /// </summary>
    private void LiftTheBoxAndDropTheCurrentBox(GameObject heldBox, GameObject boxToLift)
    {
        if(boxToLift.GetComponent<CubeBehavior>()._itemType == ItemType.Lift)
        {
            heldBox.transform.position = boxToLift.transform.position;
            heldBox.GetComponent<Rigidbody>().isKinematic = false;
            LiftTheBox(boxToLift);
        }
    }

    /// <summary>
    /// Clearing isThrowingPrepare stops Update from re-enabling the line renderer each frame.
    /// </summary>
    public void CancleThrowingPrepare()
    {
        isThrowingPrepare = false;
        isThrow = false;
        trajectoryPredictor.SetTrajectoryVisible(false); // Sembunyikan trajektori
    }

    /// <summary>
    /// A null argument leaves the previous storeCube in place.
    /// </summary>
    private void StoreCube(Rigidbody cubeRB)
    {
        if (cubeRB != null)
        {
            storeCube = cubeRB;
        }
    }

    /// <summary>
    /// Ends the lift state after a throw and restores the mass read in Awake.
    /// </summary>
    public void ThrowBox()
    {
        isLifting = false;
        removeOutline(_currentBox);
        HUD.instance.ToggleThrowHUD(false);

        if (isSeedLifted)
        {
            isSeedLifted = false;
            NavigatorArrowLocator.instance.SeedEquipped(false);
        }
        animationCharacter.PlayStopLiftAnim();

        _rigidbody.mass = startMass;
    }
    public bool IsGrounded()
    {
        return _isGrounded;
    }

    void OnTriggerEnter(Collider other)
    {

        // Tagged triggers are children of the interactable object, so the parent is stored, and
        // each parent only once.
        if (other.gameObject.CompareTag("Seed") || other.gameObject.CompareTag("Stone") || other.gameObject.CompareTag("Control"))
        {
            if (!_currentObjects.Contains(other.transform.parent.gameObject))
            {
                _currentObjects.Add(other.transform.parent.gameObject);
            }
        }

        // Save then overwrites checkPoint with the player's own position, so the stored checkpoint
        // is where the player stood on entering the trigger.
        if (other.gameObject.layer == LayerMask.NameToLayer("SpawnPoint"))
        {
            checkPoint = other.transform.position;
            Save();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Seed") || other.gameObject.CompareTag("Stone") || other.gameObject.CompareTag("Control"))
        {
            _currentObjects.Remove(other.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Each tag test runs independently, so one collision can trigger several reactions.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            _jumpForce = 1;
        }

        if (other.gameObject.CompareTag("Ball"))
        {
            _rigidbody.freezeRotation = false;
            Debug.Log("hell, " + (other.gameObject.GetComponent<Rigidbody>().velocity == Vector3.zero));
            // The knock-back is one impulse with horizontal parts in -5..5 and a fixed vertical
            // 2.5.
            _rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f)) * 5, ForceMode.Impulse);
        }

        if (other.gameObject.CompareTag("DangerObject"))
        {
            StartCoroutine(WaterDead());
        }

        if (other.gameObject.CompareTag("Ladder"))
        {
            isClimbing = true;
            _rigidbody.useGravity = false;
        }


        // Layer bit test: layer 8 gives 1 << 8 = 256, and the result is non-zero only if
        // groundLayer includes layer 8.
        if ((groundLayer & (1 << other.gameObject.layer)) > 0)
        {
            // Footsteps play only on a near-still contact, when the absolute velocity components
            // sum below 0.1; (0.03, -0.04, 0.02) gives 0.09; indices 0, 1 and 2 are passed.
            if (Mathf.Abs(_rigidbody.velocity.x) + Mathf.Abs(_rigidbody.velocity.y) + Mathf.Abs(_rigidbody.velocity.z) < 0.1f)
            {
                Debug.Log("veloc "+ _rigidbody.velocity);
                int[] stepHandler = {0,1,2};
                soundManager.Play(stepHandler, new Vector3(), 0);
            }
                
            
        }


        print(other.gameObject);
    }

    /// <summary>
    /// Clears lift, aim and HUD, lets the current box fall, runs the ragdoll for 1.5 s, then
    /// teleports to the saved checkpoint.
    /// </summary>
    IEnumerator WaterDead()
    {
        CancleThrowingPrepare();
        isLifting = false;
        removeOutline(_currentBox);
        HUD.instance.ToggleThrowHUD(false);
        HUD.instance.ToggleSlacklineHUD(false);
        HUD.instance.ToggleSliderHUD(false);

        try
        {
            // A null _currentBox throws here, and the catch only logs it.
            _currentBox.GetComponent<Rigidbody>().isKinematic = false;
        }
        catch (System.Exception)
        {
            print("CurrentBox Null");
        }

        ragdoll(true);
        yield return new WaitForSeconds(1.5f);
        ragdoll(false);

        // The saved checkpoint wins over the in-memory one; missing keys fall back to it.
        checkPoint.x = PlayerPrefs.GetFloat("Checkpoint_X", checkPoint.x);
        checkPoint.y = PlayerPrefs.GetFloat("Checkpoint_Y", checkPoint.y);
        checkPoint.z = PlayerPrefs.GetFloat("Checkpoint_Z", checkPoint.z);

        Debug.Log("peli" + PlayerPrefs.GetFloat("Checkpoint_Z", checkPoint.z));

        transform.position = checkPoint;


    }

    /// <summary>
    /// An Incline contact marks the player ungrounded and returns early, skipping the normal-based
    /// grounding for that collision.
    /// </summary>
    private void OnCollisionStay(Collision other)
    {
        if (other.gameObject.CompareTag("Incline"))
        {
            _isGrounded = false;
            isIncline = true;
            Debug.Log("Incline");
            return;
        }
        if (!_isGrounded)
        {
            foreach (ContactPoint contact in other.contacts)
            {
                // Jika vektor normal mengarah hampir ke atas (y ~ 1), maka pemain berada di atas
                if (Vector3.Dot(contact.normal, Vector3.up) > 0.5f)
                {
                    // A dot above 0.5 means the normal is within 60 degrees of up; a 45 degree
                    // slope gives about 0.71 and counts, a wall gives 0.
                    currentLayer = other.gameObject.layer;

                    Debug.Log("Pemain berada di atas object lain.");

                    _isGrounded = true;

                    animationCharacter.SetGround(true);
                    isIncline = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Set from the layer index of the last surface that grounded the player.
    /// </summary>
    public LayerMask currentLayer;
    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Ladder"))
        {
            isClimbing = false;
            _rigidbody.useGravity = true;
        }

        if (other.gameObject.CompareTag("Incline"))
        {
            isIncline = false;
        }
        // Leaving any collider clears grounding; the next OnCollisionStay with an upward contact
        // sets it again.
        _isGrounded = false;
    }

    /// <summary>
    /// Replaces any previous wind.
    /// </summary>
    public void ApplyWindForce(Vector3 force)
    {
        windForce = force;
    }

    public void StopWindForce()
    {
        windForce = Vector3.zero;
    }

    /// <summary>
    /// Turns by a Slerp fraction of rotationSpeed times the step time; inside FixedUpdate
    /// Time.deltaTime is the fixed step, so 10 and 0.02 s cover 20% of the remaining angle per
    /// call.
    /// </summary>
    private void HandleRotation(Vector3 moveDirection)
    {
        if (isUsingInput)
        {
            return;
        }
        if (isPushingOrPulling && _currentBox != null)
        {
            Quaternion boxRotation = Quaternion.LookRotation(moveDirection, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, boxRotation, rotationSpeed * Time.deltaTime);
        }
        // No turning while holding, so the player keeps its current facing.
        if (moveDirection != Vector3.zero && !isHoldingObject)
        {
            Quaternion targetRotation = Quaternion.LookRotation(moveDirection, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Only the slackline path calls this; normal movement relies on the collision callbacks for
    /// grounding.
    /// </summary>
    private void CheckGroundStatus()
    {
        Debug.DrawRay(transform.position, Vector3.down * rangeDetect, Color.red);
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, rangeDetect, groundLayer))
        {
            _isGrounded = true;
        }
        else
        {
            _isGrounded = false;
        }
    }

    private void OnApplicationQuit()
    {
    }


    // Metode untuk mengurutkan objek berdasarkan jarak
    private GameObject[] GetSortedByDistance()
    {
        // Posisi referensi pada bidang X-Z
        Vector2 referencePositionXZ = new Vector2(transform.position.x, transform.position.z);

        // Urutkan objek berdasarkan jarak
        var sortedByDistance = _currentObjects
            .OrderBy(obj =>
            {
                // Height is ignored: from a player at (0,5,0), an object at (1,10,1) is 1.41 away
                // and sorts before one at (3,0,4) at 5.
                Vector2 objPositionXZ = new Vector2(obj.transform.position.x, obj.transform.position.z);
                float distance = Vector2.Distance(referencePositionXZ, objPositionXZ);
                return distance;
            })
            .ToArray();

        // Returns a new array; an empty list gives an empty array.
        return sortedByDistance;
    }

    /// <summary>
    /// checkPoint is set to the current position first, so both saved positions are equal; flags
    /// are passed as (false, true) when lifting and (true, false) when holding, with the box's tag
    /// and name, and "None" for both otherwise.
    /// </summary>
    public void Save()
    {
        checkPoint = transform.position;
        if (isLifting)
        {
            saveManager.Save(transform.position, checkPoint, false, true, _currentBox.tag, _currentBox.name);
        }
        else if(isHoldingObject)
        {
            saveManager.Save(transform.position, checkPoint, true, false, _currentBox.tag, _currentBox.name);
        }
        else
        {
            saveManager.Save(transform.position, checkPoint, false, false, "None", "None");
        }
    }
}
