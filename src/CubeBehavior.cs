/*
 * Controls a grabbable physics object, either a plain object or one tagged Seed, mostly from
 * Update. While it falls faster than a tenth of fallSpeed it gets drag and a parachute. Downward
 * raycasts then either clear the water state over Ground or switch it into a floating state over
 * Water, with pelampung and waterColliderObject shown and its colliders shrunk. Losing contact
 * with water starts a timer that undoes that state after exitWaterDelay. Touching water or a
 * DangerObject teleports it back to its start position, or, for a seed, to the saved checkpoint
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CubeBehavior : MonoBehaviour
{
    public GameObject parachute;
    public GameObject pelampung;
    public GameObject waterColliderObject; // Reference to the large sphere collider in water
    public float transitionSpeed = 3f;
    [Range(0, 1)]
    public float massMoveEffect = 1f;
    /// <summary>
    /// Falling is detected once downward speed exceeds a tenth of this: with the default 2, at
    /// velocity.y below -0.2.
    /// </summary>
    public float fallSpeed = 2f;
    public float rotationSpeed = 2f;
    public GameObject effectPrefab;
    public bool fallSlowly = true;
    /// <summary>
    /// Update reapplies this to the Rigidbody whenever they differ, so it can be changed at
    /// runtime.
    /// </summary>
    public float mass = 0.2f;

    public  bool isInWater { get; private set; }
    Vector3 parachuteOffset = new Vector3(0, 1f, 0);
    public bool useDepthAdjustment = true; // Toggle depth adjustment
    /// <summary>
    /// Scale factors for collider size in water: a box of size (1, 1, 1) at 0.5 becomes (0.5, 0.5,
    /// 0.5), and the sphere radius scales the same way.
    /// </summary>
    public float boxColliderDepth;
    public float sphereColliderDepth;
    public ItemType _itemType;

    private Rigidbody rb;
    private bool isGrabbed = false;
    private Quaternion originalRotation;
    /// <summary>
    /// True while no exit countdown runs; OnCollisionExit sets it false to start exitWaterTimer
    /// counting down.
    /// </summary>
    private bool shouldExitWater = true;
    private float exitWaterDelay = 1f;
    private SphereCollider sphereCollider;
    private BoxCollider boxCollider;
    private MeshCollider meshCollider;
    private float originalSphereRadius;
    private float reducedSphereRadius;
    private Vector3 originalBoxSize;
    private Vector3 reducedBoxSize;
    private float exitWaterTimer = 0f;
    private Coroutine transitionCoroutine = null;

    private SoundManager soundManager;
    /// <summary>
    /// Respawn point for objects not tagged Seed; seeds use the saved checkpoint position instead.
    /// </summary>
    Vector3 startPos;

    /// <summary>
    /// Caches the components; Start calls it first, and the collider fields stay null for shapes
    /// the object lacks.
    /// </summary>
    public void Init()
    {
        soundManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SoundManager>();
        rb = GetComponent<Rigidbody>();
        sphereCollider = GetComponent<SphereCollider>();
        boxCollider = GetComponent<BoxCollider>();
        meshCollider = GetComponent<MeshCollider>();
    }
    void Start()
    {
        Init();
        if (!CompareTag("Seed"))
        {
            startPos = gameObject.transform.position;
        }
         
        if (rb != null)
        {
            rb.mass = mass;
        }

        if (sphereCollider != null)
        {
            originalSphereRadius = sphereCollider.radius;
            reducedSphereRadius = originalSphereRadius * sphereColliderDepth;
            Debug.Log($"Original Sphere Radius: {originalSphereRadius}, Reduced Sphere Radius: {reducedSphereRadius}");
        }

        if (boxCollider != null)
        {
            originalBoxSize = boxCollider.size;
            reducedBoxSize = originalBoxSize * boxColliderDepth;
            Debug.Log($"Original Box Size: {originalBoxSize}, Reduced Box Size: {reducedBoxSize}");
        }
        if (parachute != null)
        {
            parachute.SetActive(false);
        }
        if (pelampung != null)
        {
            pelampung.SetActive(false);
        }
        if (waterColliderObject != null)
        {
            waterColliderObject.SetActive(false); // Ensure the water collider object is initially disabled
        }
        if (meshCollider != null)
        {
            // Unity needs a MeshCollider to be convex on a non-kinematic Rigidbody.
            meshCollider.convex = true;
        }
    }
    void Update()
    {
        if (rb != null && rb.mass != mass)
        {
            rb.mass = mass;
        }

        if (rb.velocity.y < -fallSpeed * 0.1f)
        {
            // Drag 3 is applied only while the descent is slower than fallSpeed, e.g. at -1 with
            // fallSpeed 2; at -2.5 the drag keeps its previous value.
            FallSlowly();

            // Activate parachute
            if (parachute != null)
            {
                parachute.SetActive(true);

                // Adjust parachute position
                parachute.transform.position = transform.position + parachuteOffset;
                parachute.transform.rotation = Quaternion.identity; // Adjust rotation as needed
            }

            // Raycast check for ground below the cube
            RaycastHit hitGround;
            // Ground within 2 units clears the water state; only the first collider hit counts, so
            // anything in between blocks the check.
            if (Physics.Raycast(transform.position, Vector3.down, out hitGround, 2f)) // Adjust the ray length if needed
            {
                if (hitGround.collider.CompareTag("Ground"))
                {
                    ResetWaterState(); // Reset water state when ground is detected
                }
            }

            RaycastHit hitWater;
            // Water is looked for within 1.5 units and only inside this falling branch, so it is
            // entered only from a falling approach.
            if (Physics.Raycast(transform.position, Vector3.down, out hitWater, 1.5f))
            {
                if (hitWater.collider.CompareTag("Water"))
                {
                    EnterWater(hitWater.transform); // Pass the transform of the river
                }
            }
        }
        else
        {
            rb.drag = 0; // the fall has ended: normal drag again
            // Deactivate parachute
            if (parachute != null)
            {
                parachute.SetActive(false);
            }
        }

        // ExitWater runs once the countdown started by OnCollisionExit passes 0, exitWaterDelay (1
        // second) after leaving water; EnterWater in between cancels it.
        if (!shouldExitWater)
        {
            exitWaterTimer -= Time.deltaTime;
            if (exitWaterTimer <= 0f)
            {
                ExitWater();
            }
        }

    }
    void FallSlowly()
    {
        if (fallSlowly)
        {
            if (rb.velocity.y > -fallSpeed)
            {
                rb.drag = 3;
            }
        }
        else
        {
            rb.drag = 0;
        }
    }


    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {


            // Player contact spawns the effect and disables the water collider 2 seconds later.
            StartCoroutine(SpawnEffectAndDisableColliderWithDelay());
        }

        if (collision.gameObject.CompareTag("Water") || collision.gameObject.CompareTag("DangerObject"))
        {

            if (!CompareTag("Seed"))
            {
                transform.position = startPos;
            }
            else
            {
                // Each missing coordinate falls back to 0, so with nothing saved the seed goes to
                // the world origin.
                Vector3 checkpointPosition = Vector3.zero;
                checkpointPosition.x = PlayerPrefs.GetFloat("Checkpoint_X", checkpointPosition.x);
                checkpointPosition.y = PlayerPrefs.GetFloat("Checkpoint_Y", checkpointPosition.y);
                checkpointPosition.z = PlayerPrefs.GetFloat("Checkpoint_Z", checkpointPosition.z);

                transform.position = checkpointPosition;
            }

        }

        // Ground is matched by layer here, while the raycasts in Update match the Ground tag.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            soundManager.Play(0);
        }
    }


    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Water"))
        {
            // Only the first exit starts the countdown; further exits before it ends do not
            // restart it.
            if (shouldExitWater)
            {
                exitWaterTimer = exitWaterDelay;
                shouldExitWater = false;
            }
        }
    }


    void EnterWater(Transform waterTransform)
    {
        // Cancels a pending exit countdown started by OnCollisionExit.
        shouldExitWater = true;
        exitWaterTimer = 0.0f;
        if (parachute != null)
        {
            parachute.SetActive(false);
        }

        if (pelampung != null)
        {
            pelampung.SetActive(true);
            // Each call turns only part of the way toward the river's x angle, a Time.deltaTime *
            // rotationSpeed fraction, e.g. 0.016 * 2 = 0.032, and it also freezes rotation.
            AlignWithRiverFlow(waterTransform);

            // Adjust the pelampung position to 0.5 units below the cube
            pelampung.transform.localPosition = new Vector3(0, -0.5f, 0);
            pelampung.transform.rotation = transform.rotation; // Ensure pelampung faces the same direction as the cube
        }

        if (waterColliderObject != null)
        {
            waterColliderObject.SetActive(true); // Ensure the water collider object is enabled when entering water
        }

        isInWater = true;
        AdjustColliderSize(true);
        if (meshCollider != null && rb.isKinematic)
        {
            meshCollider.convex = false; // Non-convex in water only on a kinematic body; a dynamic one needs a convex collider
            Debug.Log("MeshCollider convex disabled");
        }
    }
    void ExitWater()
    {
        removeOutline(gameObject);

        if (pelampung != null)
        {
            pelampung.SetActive(false);
        }
        if (waterColliderObject != null)
        {
            waterColliderObject.SetActive(false); // Ensure the water collider object is disabled when exiting water
        }
        if (sphereCollider != null || boxCollider != null)
        {
            AdjustColliderSize(false); // Adjust collider size back to original
        }
        if (meshCollider != null)
        {
            meshCollider.convex = true; // Ensure mesh collider is convex when out of water
            Debug.Log("MeshCollider convex enabled");
        }

        isInWater = false;
        shouldExitWater = true;
    }
    /// <summary>
    /// Unlike ExitWater, this keeps the collider sizes and convex setting as they are and leaves
    /// any exit countdown running.
    /// </summary>
    void ResetWaterState()
    {
        removeOutline(gameObject);

        if (parachute != null)
        {
            parachute.SetActive(false);
        }
        if (pelampung != null)
        {
            pelampung.SetActive(false);
        }
        if (waterColliderObject != null)
        {
            waterColliderObject.SetActive(false); // Ensure the water collider object is disabled when resetting water state
        }

        isInWater = false;
    }

    /// <summary>
    /// Each call adds another Outline; removeOutline destroys the one GetComponent finds.
    /// </summary>
    void addOutline(GameObject box)
    {
        Outline outline = box.AddComponent<Outline>();
        outline.OutlineWidth = 30;
        outline.OutlineColor = new Color(0.475347f, 0.9245283f, 0.9188482f);
        outline.OutlineMode = Outline.Mode.OutlineVisible;
    }

    void removeOutline(GameObject box)
    {
        try
        {
            // Any exception is ignored, so callers never see a failure from removing the outline.
            Destroy(box.GetComponent<Outline>());
        }
        catch { }
    }
    public void GrabCube()
    {
        HUD.instance.ToggleSliderHUD(true);
        rb.constraints = RigidbodyConstraints.FreezeRotation; // Freeze rotation when grabbed
        isGrabbed = true;
        addOutline(gameObject);
        Debug.Log("Cube grabbed by player.");
    }

    /// <summary>
    /// Clearing every constraint also removes the rotation freeze set by AlignWithRiverFlow.
    /// </summary>
    public void ReleaseCube()
    {
        HUD.instance.ToggleSliderHUD(false);
        rb.constraints = RigidbodyConstraints.None; // Reset constraints to default
        removeOutline(gameObject);
        isGrabbed = false;
        Debug.Log("Cube released by player.");
    }

    /// <summary>
    /// Makes the body kinematic, which is the only case in which EnterWater may make the
    /// MeshCollider non-convex.
    /// </summary>
    public void Lifting(Transform stuffPos)
    {
        Debug.Log("masuk lift");
        rb.isKinematic = true;
        if (pelampung != null)
        {
            pelampung.SetActive(false);
        }
        if (waterColliderObject != null)
        {
            waterColliderObject.SetActive(false);
        }
            Debug.Log("Lifting");
    }
    /// <summary>
    /// Moves at most speed * Time.deltaTime per call without overshooting; at speed 3 and 60 frames
    /// per second that is 0.05 units a frame, so it must be called each frame.
    /// </summary>
    public void TransitionToPosition(Transform target, float speed)
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
    }

    /// <summary>
    /// Does nothing without waterColliderObject; otherwise the collider is disabled 2 seconds after
    /// the effect spawns at its position.
    /// </summary>
    IEnumerator SpawnEffectAndDisableColliderWithDelay()
    {
        if (waterColliderObject != null)
        {
            Collider waterCollider = waterColliderObject.GetComponent<Collider>();

            if (effectPrefab != null)
            {
                Instantiate(effectPrefab, waterCollider.transform.position, Quaternion.identity);
                Debug.Log("Effect spawned.");
            }

            yield return new WaitForSeconds(2f); // Wait for 2 seconds
            waterCollider.enabled = false;
            Debug.Log("Collider disabled.");
        }
    }

    void AlignWithRiverFlow(Transform riverTransform)
    {
        // Takes only the river's x angle and keeps the object's own y and z angles.
        Quaternion riverRotation = Quaternion.Euler(riverTransform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
        transform.rotation = Quaternion.Slerp(transform.rotation, riverRotation, Time.deltaTime * rotationSpeed);
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    /// <summary>
    /// With useDepthAdjustment off, the sizes never change, in water or out.
    /// </summary>
    void AdjustColliderSize(bool inWater)
    {
        if (useDepthAdjustment)
        {
            if (sphereCollider != null)
            {
                float newRadius = inWater ? reducedSphereRadius : originalSphereRadius;
                sphereCollider.radius = newRadius;
                Debug.Log($"Sphere collider: Set radius to {sphereCollider.radius}");
            }

            if (boxCollider != null)
            {
                Vector3 newSize = inWater ? reducedBoxSize : originalBoxSize;
                boxCollider.size = newSize;
                Debug.Log($"Box collider: Set size to {boxCollider.size}");
            }
        }
        else
        {
            Debug.Log("Depth adjustment is disabled.");
        }
    }
}
