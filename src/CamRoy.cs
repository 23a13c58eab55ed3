/*
 * Each frame after movement, casts an unbounded ray from the camera toward the player and switches
 * an ObjectFader on whatever it hits first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CamRoy : MonoBehaviour
{
    public float smoothSpeed = 0.125f;
    private Transform player;
    public Vector3 offset;

    private ObjectFader _fader;

    void Start()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    void LateUpdate()
    {
        if (player != null)
        {
            Vector3 dir = player.position - transform.position;
            Ray ray = new Ray(transform.position, dir);
            RaycastHit hit;
            // If the player is the first hit, nothing blocks the view, so the last remembered
            // fader is turned off. Any other hit turns the remembered fader off, and its own
            // ObjectFader, if any, is turned on and remembered.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider == null) { return; }
                if (hit.collider.gameObject == player.gameObject)
                {
                    if (_fader != null) _fader.DoFade = false;
                }
                else
                {
                    ObjectFader fader = hit.collider.gameObject.GetComponent<ObjectFader>();
                    if (_fader != null && _fader != fader) _fader.DoFade = false;
                    _fader = fader;
                    if (_fader != null) _fader.DoFade = true;
                }
            }
        }
    }
}
