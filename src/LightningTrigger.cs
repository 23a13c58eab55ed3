/*
 * Strikes lightning near the player at a fixed interval while the player stays inside this
 * object's trigger, and stuns the player when a downward raycast from a strike lands on them. A
 * strike counter and a threshold drawn from guaranteedHitOptions decide when a strike spawns
 * directly over the player; other strikes land at a random offset and count as hits only by
 * chance. The trigger callbacks start and stop the timer that Update checks, and a confirmed hit
 * resets the counter, draws a new threshold and runs StunPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class LightningTrigger : MonoBehaviour
{
    public GameObject lightningPrefab;
    private GameObject player;
    public float lightningInterval = 1f;
    public float lightningDuration = 0.2f;
    public float spawnHeight = 10f;
    /// <summary>
    /// One entry is picked as the number of strikes until one spawns over the player; the list must
    /// not be empty, since SetRandomGuaranteedHit indexes into it.
    /// </summary>
    public List<int> guaranteedHitOptions = new List<int> { 3, 5, 7, 10 };
    public float randomStrikeChance= 0.1f;
    public float spawnRadius = 5f;
    public float forceMagnitudeMin = 5f;
    public float forceMagnitudeMax = 15f;
    public float stunDuration = 2f;

    private bool isPlayerInside = false;
    private float nextLightningTime;
    private Collider colliderComponent;
    private int strikeCount = 0;
    private int guaranteedHitAfterStrikes;
    public bool shouldHitPlayer;

    void Start()
    {
        colliderComponent = GetComponent<Collider>();
        SetRandomGuaranteedHit();
        Debug.Log($"Initial Guaranteed Hit After Strikes: {guaranteedHitAfterStrikes}");

        // Temukan objek Player
        player = GameObject.Find("Player");
    }

    void Update()
    {
        if (isPlayerInside && Time.time >= nextLightningTime)
        {
            TriggerLightning();
            nextLightningTime = Time.time + lightningInterval;
        }
    }

    void TriggerLightning()
    {
        if (colliderComponent == null)
        {
            return;
        }

        // Temukan objek Player
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            Debug.LogWarning("Player object not found!");
            return;
        }

        // Tentukan posisi spawn
        Vector3 spawnPosition;
        // Tests the count this strike will reach after the increment below, so with a threshold of
        // 3, strikes 1 and 2 land at random offsets and strike 3 lands directly above the player.
        if (strikeCount + 1 >= guaranteedHitAfterStrikes) // this strike is counted below
        {
            // Guaranteed hit, spawn di atas Player
            spawnPosition = new Vector3(player.transform.position.x, spawnHeight, player.transform.position.z);
        }
        else
        {
            // Spawn acak dalam radius tertentu
            Vector3 randomOffset = new Vector3(Random.Range(-spawnRadius, spawnRadius), 0, Random.Range(-spawnRadius, spawnRadius));
            // The offset is drawn per axis, so strikes fall within a square of side 2 ×
            // spawnRadius around the player, not a circle.
            spawnPosition = player.transform.position + randomOffset;
            spawnPosition.y = spawnHeight;
        }

        // Rotasi petir menghadap ke bawah
        Quaternion lightningRotation = Quaternion.Euler(90, 0, 0);

        // Spawn lightning
        GameObject lightning = Instantiate(lightningPrefab, spawnPosition, lightningRotation);
        Destroy(lightning, lightningDuration);

        // Tambah hitungan strike
        strikeCount++;

        // Tentukan apakah strike ini akan mengenai Player
        shouldHitPlayer = strikeCount >= guaranteedHitAfterStrikes || Random.value <= randomStrikeChance;

        // A random-chance strike still spawns at its offset, so the raycast below finds the player
        // only if that offset happens to land above their collider.
        if (shouldHitPlayer)
        {
            Debug.Log($"Strike Count: {strikeCount}, Guaranteed Hit: {shouldHitPlayer}");

            // Periksa apakah ada Player di bawah lightning
            RaycastHit hit;
            // If the ray's first hit is not the player, such as something standing in between, the
            // counter is not reset, so each following strike keeps spawning over the player until
            // one connects.
            if (Physics.Raycast(spawnPosition, Vector3.down, out hit, Mathf.Infinity))
            {
                if (hit.collider.CompareTag("Player")) // Pastikan objek memiliki tag "Player"
                {
                    Debug.Log("Lightning hit a player!");

                    // Terapkan efek stun
                    Rigidbody playerRb = hit.collider.GetComponent<Rigidbody>();
                    // StunPlayer only needs this Rigidbody to be non-null; the PlayerInput it
                    // disables comes from the object found by name in Start.
                    StartCoroutine(StunPlayer(playerRb));

                    // Reset hitungan strike dan acak untuk guaranteedHitAfterStrikes berikutnya
                    strikeCount = 0;
                    SetRandomGuaranteedHit();
                }
            }

            // Visualisasikan raycast di Scene view
            Debug.DrawRay(spawnPosition, Vector3.down * Mathf.Infinity, Color.red, 2f);
        }
        else
        {
            Debug.Log("Lightning instantiated but did not hit a player.");
        }
    }

    void SetRandomGuaranteedHit()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1 can be
        // picked.
        guaranteedHitAfterStrikes = guaranteedHitOptions[Random.Range(0, guaranteedHitOptions.Count)];
        Debug.Log($"New Guaranteed Hit After Strikes: {guaranteedHitAfterStrikes}");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInside = true;
            // The first strike comes one full interval after entry rather than immediately.
            nextLightningTime = Time.time + lightningInterval;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInside = false;
        }
    }
    IEnumerator StunPlayer(Rigidbody playerRigidbody)
    {
        if (playerRigidbody != null)
        {
            PlayerInput playerInput = player.GetComponent<PlayerInput>();

            if (playerInput != null)
            {
                // Nonaktifkan PlayerInput
                playerInput.enabled = false;

                Debug.Log("Player is stunned!");

                // Tunggu durasi stun
                yield return new WaitForSeconds(stunDuration);

                // Aktifkan kembali PlayerInput
                playerInput.enabled = true;

                Debug.Log("Player is no longer stunned!");
            }

            
        }
    }
}
