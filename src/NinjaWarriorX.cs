using System.Runtime.CompilerServices;
using UnityEngine;

public class NinjaWarriorX : MonoBehaviour
{
    public float rotationSpeed = 100f;
    public int direction = 1;
    private bool isUpdateEnabled = true; // Menyimpan apakah Update diizinkan atau tidak

    public void RotateObject()
    {
        // Rotasi objek pada sumbu X
        transform.Rotate(Vector3.right * direction * rotationSpeed * Time.deltaTime);
    }
    void Update()
    {
        if (isUpdateEnabled)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                direction = 1; // Arah ke positif (misalnya, ke kanan atau atas)
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                direction = -1; // Arah ke negatif (misalnya, ke kiri atau bawah)
            }

            RotateObject();
            
        }
    }
    public void EnableUpdate()
    {
        isUpdateEnabled = true;

    }
    public void DisableUpdate()
    {
        isUpdateEnabled = false;

    }
}
