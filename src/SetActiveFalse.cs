using UnityEngine;

public class SetActiveFalse : MonoBehaviour
{
    public GameObject targetObject; // Objek yang ingin diset ke nonaktif

    void Start()
    {

        if (targetObject != null)
        {
            // Set objek utama ke nonaktif
            targetObject.SetActive(false);

            // Nonaktifkan semua child objek
            foreach (Transform child in targetObject.transform)
            {
                child.gameObject.SetActive(false);
            }

            Debug.Log("Target object and its children deactivated.");
        }
        else
        {
            Debug.LogWarning("Target object is not assigned.");
        }
    }
}
