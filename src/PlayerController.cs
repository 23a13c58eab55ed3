/*
 * Caches the CharacterController on this object at start and exposes speed, jump height and
 * gravity for tuning in the inspector.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    CharacterController controller;
    public float speed = 6f;
    public float jumpHeight = 2f;
    public float gravity = -9.81f;

    Vector3 velocity;
    bool isGrounded;

    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    void Update()
    {
    }
}
