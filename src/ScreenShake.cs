/*
 * Shakes a Cinemachine camera by driving the amplitude gain of its Perlin noise. Shake sets the
 * gain to the given magnitude and starts a countdown. Update then eases the gain toward zero and
 * holds it at zero once the timer runs out.
 */
using UnityEngine;
using Cinemachine;

public class ScreenShake : MonoBehaviour
{
    public CinemachineVirtualCamera virtualCamera;
    private CinemachineBasicMultiChannelPerlin perlinNoise;

    private float shakeDuration = 0f;
    private float shakeTimer = 0f;
    private float shakeMagnitude = 0f;
    private float dampingSpeed = 0f;

    void Awake()
    {
        if (virtualCamera == null)
        {
            Debug.LogError("Cinemachine Virtual Camera is not assigned.");
            return;
        }

        perlinNoise = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    void Update()
    {
        if (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;
            // The elapsed fraction is multiplied by damping, and Lerp clamps the result to 1, so
            // damping above 1 ends the shake early. Example: with duration 1 and damping 2, after
            // 0.5 s the factor is 0.5 × 2 = 1 and the gain is already 0.
            perlinNoise.m_AmplitudeGain = Mathf.Lerp(shakeMagnitude, 0f, (1 - (shakeTimer / shakeDuration)) * dampingSpeed);
        }
        else
        {
            perlinNoise.m_AmplitudeGain = 0f;
        }
    }

    public void Shake(float duration, float magnitude, float damping)
    {
        shakeDuration = duration;
        shakeTimer = duration;
        shakeMagnitude = magnitude;
        dampingSpeed = damping;

        perlinNoise.m_AmplitudeGain = magnitude;
    }
}
