/*
 * Fades its renderer's material while DoFade is on (CamRoy turns it on for whatever hides the
 * player) and brings the material back to its own alpha when it is off.
 */
using UnityEngine;

public class ObjectFader : MonoBehaviour
{
    public float fadeSpeed = 2f;     // alpha per second
    public float fadeAmount = 0.3f;  // alpha while faded
    public bool DoFade = false;

    private Material material;
    private float originalOpacity;

    void Start()
    {
        Renderer rend = GetComponentInChildren<Renderer>();
        if (rend != null && rend.material != null)
        {
            material = rend.material;
            originalOpacity = material.color.a;
        }
    }

    void Update()
    {
        if (material == null)
        {
            return;
        }

        // Move the alpha toward its target by at most fadeSpeed per second
        float target = DoFade ? fadeAmount : originalOpacity;
        float step = fadeSpeed * Time.deltaTime;
        Color color = material.color;
        color.a = Mathf.Clamp(target, color.a - step, color.a + step);
        material.color = color;
    }
}
