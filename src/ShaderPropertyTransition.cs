using UnityEngine;
using System.Collections;

public class ShaderPropertyTransition : MonoBehaviour
{
    public Material materialForValue; // Material untuk mengatur _Value & _Emission
    public Material materialForGradient; // Material untuk mengatur _Gradient & _Emission

    public float gradientTransitionDuration = 2.0f; // Durasi transisi _Gradient & _Emission
    public float valueTransitionDuration = 0.5f; // Durasi transisi _Value & _Emission
    public float emissionTransitionDuration = 1.5f; // Durasi transisi _Emission
    public float waitBeforeRevertDuration = 2.0f; // Durasi tunggu sebelum kembali ke keadaan awal

    private Coroutine transitionCoroutine;
    private Coroutine revertCoroutine;
    private Coroutine valueCoroutine; // transisi _Value yang berjalan di dalam transitionCoroutine

    void Start()
    {
        // Pastikan nilai awal dari shader property
        materialForValue.SetFloat("_Value", 0f); // Nilai awal _Value
        materialForGradient.SetFloat("_Gradient", 0f); // Nilai awal _Gradient
        materialForValue.SetFloat("_Emission", 0f); // Nilai awal _Emission untuk materialForValue
        materialForGradient.SetFloat("_Emission", 0f); // Nilai awal _Emission untuk materialForGradient
    }

    // Fungsi yang dapat dipanggil dari script lain
    public void StartTransitions()
    {
        if (transitionCoroutine != null)
        {
            StopCoroutine(transitionCoroutine); // Hentikan coroutine lama jika ada
        }
        if (valueCoroutine != null)
        {
            StopCoroutine(valueCoroutine); // Hentikan transisi _Value dan revert yang menunggu
        }
        if (revertCoroutine != null)
        {
            StopCoroutine(revertCoroutine); // Hentikan revert yang masih berjalan
        }
        transitionCoroutine = StartCoroutine(GradientTransitionCoroutine()); // Mulai transisi _Gradient terlebih dahulu
    }

    // Fungsi yang dapat dipanggil dari script lain tanpa revert
    public void StartTransitionsWithoutRevert()
    {
        if (transitionCoroutine != null)
        {
            StopCoroutine(transitionCoroutine); // Hentikan coroutine lama jika ada
        }
        if (valueCoroutine != null)
        {
            StopCoroutine(valueCoroutine); // Hentikan transisi _Value dan revert yang menunggu
        }
        if (revertCoroutine != null)
        {
            StopCoroutine(revertCoroutine); // Hentikan revert yang masih berjalan
        }
        transitionCoroutine = StartCoroutine(GradientTransitionCoroutine(true)); // Mulai transisi tanpa revert
    }

    // Coroutine untuk transisi dari 0 ke 1 pada _Gradient dan _Emission di materialForGradient
    IEnumerator GradientTransitionCoroutine(bool noRevert = false)
    {
        float elapsedTime = 0f;
        while (elapsedTime < gradientTransitionDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / gradientTransitionDuration);
            float gradientValue = Mathf.Lerp(0f, 1f, t); // _Gradient dari 0 ke 1
            materialForGradient.SetFloat("_Gradient", gradientValue);

            // Transisi _Emission untuk materialForGradient dari 0 ke 0.5
            float emissionValueForGradient = Mathf.Lerp(0f, 0.5f, t);
            materialForGradient.SetFloat("_Emission", emissionValueForGradient);
            Debug.Log($"Gradient Transition: {gradientValue}, Emission: {emissionValueForGradient}");
            yield return null;
        }

        materialForGradient.SetFloat("_Gradient", 1f);
        materialForGradient.SetFloat("_Emission", 0.5f); // Menjaga nilai akhir pada materialForGradient
        Debug.Log("Gradient Transition Complete");

        // Setelah _Gradient selesai, mulai transisi pada materialForValue
        valueCoroutine = StartCoroutine(ValueTransitionCoroutine(noRevert));
        yield return valueCoroutine;
    }

    // Coroutine untuk transisi dari 0 ke 1 pada _Value dan _Emission di materialForValue
    IEnumerator ValueTransitionCoroutine(bool noRevert)
    {
        float elapsedTime = 0f;
        float currentEmissionValue = materialForValue.GetFloat("_Emission"); // Nilai _Emission saat ini
        while (elapsedTime < valueTransitionDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / valueTransitionDuration);
            float valueValue = Mathf.Lerp(0f, 1f, t); // _Value dari 0 ke 1
            materialForValue.SetFloat("_Value", valueValue);

            // Transisi _Emission untuk materialForValue dari nilai saat ini ke 0.5
            float emissionValueForValue = Mathf.Lerp(currentEmissionValue, 0.5f, t);
            materialForValue.SetFloat("_Emission", emissionValueForValue);

            yield return null;
        }

        materialForValue.SetFloat("_Value", 1f);
        materialForValue.SetFloat("_Emission", 0.5f); // Menjaga nilai akhir pada materialForValue
        Debug.Log("Value Transition Complete");

        // Menunggu selama waitBeforeRevertDuration sebelum mulai revert, jika noRevert adalah false
        if (!noRevert)
        {
            yield return new WaitForSeconds(waitBeforeRevertDuration);
            Revert();
        }
    }

    // Fungsi untuk memanggil revert secara manual
    public void Revert()
    {
        if (revertCoroutine != null)
        {
            StopCoroutine(revertCoroutine); // Hentikan coroutine revert lama jika ada
        }
        revertCoroutine = StartCoroutine(RevertCoroutine());
    }

    // Coroutine untuk mereset kedua shader ke 0 dan _Emission ke 0
    IEnumerator RevertCoroutine()
    {
        float elapsedTime = 0f;
        while (elapsedTime < valueTransitionDuration) // Menggunakan waktu transisi yang sama untuk revert
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / valueTransitionDuration);
            float valueValue = Mathf.Lerp(1f, 0f, t); // _Value dari 1 ke 0
            materialForValue.SetFloat("_Value", valueValue);

            // Revert _Gradient juga
            float gradientValue = Mathf.Lerp(1f, 0f, t); // _Gradient dari 1 ke 0
            materialForGradient.SetFloat("_Gradient", gradientValue);

            // Transisi _Emission untuk revert
            float emissionValue = Mathf.Lerp(0.5f, 0f, t);
            materialForValue.SetFloat("_Emission", emissionValue);
            materialForGradient.SetFloat("_Emission", emissionValue);

            yield return null;
        }

        materialForValue.SetFloat("_Value", 0f);
        materialForGradient.SetFloat("_Gradient", 0f);
        materialForValue.SetFloat("_Emission", 0f); // Revert _Emission di materialForValue
        materialForGradient.SetFloat("_Emission", 0f); // Revert _Emission di materialForGradient
        Debug.Log("Reverting Complete");
    }
}
