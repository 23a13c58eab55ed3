using UnityEngine;

public class CameraCinematic : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float moveDuration = 5f;

    private float elapsedTime = 0f;

    void Update()
    {
        // Check if the camera should still move
        if (elapsedTime < moveDuration)
        {
            // Move the camera forward along the Z axis
            transform.position += new Vector3(0, 0, moveSpeed * Time.deltaTime);
            elapsedTime += Time.deltaTime;
        }
    }
}
