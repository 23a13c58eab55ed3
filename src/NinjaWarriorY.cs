using System.Collections;
using UnityEngine;

public class NinjaWarriorY : MonoBehaviour
{
    public float rotationSpeed = 100f;
    public int direction = 1;
    private bool isRotating = true;
    private bool isWaiting = false;
    public bool useStopAndWait = true;
    private Quaternion originalRotation;

    void Start()
    {
        originalRotation = transform.rotation;
    }

    void Update()
    {
        if (isRotating && !isWaiting)
        {
            direction = Mathf.Clamp(direction, -1, 1);
            transform.Rotate(0, direction * rotationSpeed * Time.deltaTime, 0);

            // Berhenti saat sudut awal dilewati: dalam setengah langkah frame ini
            if (Quaternion.Angle(transform.rotation, originalRotation) < Mathf.Max(0.1f, Mathf.Abs(rotationSpeed * Time.deltaTime) / 2f) && useStopAndWait)
            {
                transform.rotation = originalRotation;
                StartCoroutine(StopAndWait());
            }
        }
    }

    IEnumerator StopAndWait()
    {
        isWaiting = true;
        yield return new WaitForSeconds(3f);
        isWaiting = false;
    }

    public void SetDirection(int newDirection)
    {
        direction = Mathf.Clamp(newDirection, -1, 1);
    }

    public void SetRotationSpeed(float newSpeed)
    {
        rotationSpeed = newSpeed;
    }

    public void EnableRotation()
    {
        isRotating = true;
    }

    public void DisableRotation()
    {
        isRotating = false;
    }

    private void OnCollisionEnter(Collision other)
    {
        // If the object that collides with this object has the tag "Player" or "Seed", the object will be set as a child of this object.
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Seed"))
        {
            other.gameObject.transform.SetParent(transform);
        }
    }

    private void OnCollisionExit(Collision other)
    {
        // If the object that leaves the collision has the tag "Player" or "Seed", remove the parent.
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Seed"))
        {
            other.gameObject.transform.SetParent(null);
        }
    }
}
