/*
 * Each late frame turns this object to face the same way as the main camera.
 */
using UnityEngine;

public class BillboardUI : MonoBehaviour
{
    [SerializeField]
    private Transform _camera;

    void LateUpdate()
    {
        _camera = Camera.main.transform;
        transform.LookAt(transform.position + _camera.forward);
    }
}
