/*
 * Plays a fixed, timed dissolve sequence on six materials and then switches scenes. Start stops
 * the particles and sets the shader floats the sequence drives to 1. DissolveBigTree launches
 * ScaleMaterials, which awaits ScaleMaterial or DissolveMaterial for each material in turn. Both
 * helpers read the shared scaleDuration field, so each stage sets that field just before it
 * starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class BigTrees : MonoBehaviour
{
    public Material material1;
    public Material material2;
    public Material material3;
    public Material material4;
    public Material material5;
    public Material material6;

    public ParticleSystem[] particleSystems;

    public float scaleDuration = 1f; // Durasi lama transisi
    public float delayBetweenMaterials = 1f; // Delay antara transisi skala material

    void Start()
    {
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            // Particles stay off until the dissolve stage has finished.
            particleSystem.Stop();
        }
        SetInitialMaterialValues();
    }

    public void DissolveBigTree()
    {
        StartCoroutine(ScaleMaterials());
    }

    void SetInitialMaterialValues()
    {
        // Set initial Scale and Dissolve values
        material1.SetFloat("_Scale", 1f);
        material2.SetFloat("_Scale", 1f);
        material3.SetFloat("_Scale", 1f);
        material4.SetFloat("_Scale", 1f);
        material5.SetFloat("_Scale", 1f);
        material6.SetFloat("_Dissolve", 1f);
    }

    /// <summary>
    /// With delayBetweenMaterials at 1, a run takes about 7 s of stages, 5 s of delays and a final
    /// 8 s wait, roughly 20 s in all.
    /// </summary>
    IEnumerator ScaleMaterials()
    {

        // This overwrites the inspector value of scaleDuration before any stage reads it.
        scaleDuration = 2f;
        // Scale material1 from 1 to 0
        yield return StartCoroutine(ScaleMaterial(material1));

        yield return new WaitForSeconds(delayBetweenMaterials);

        scaleDuration = 1f;
        
        // Scale material2 from 1 to 0
        yield return StartCoroutine(ScaleMaterial(material2));

        yield return new WaitForSeconds(delayBetweenMaterials);

        // This 0.5 s also applies to material4, which gets no assignment of its own.
        scaleDuration = 0.5f;
        // Scale material3 from 1 to 0
        yield return StartCoroutine(ScaleMaterial(material3));

        yield return new WaitForSeconds(delayBetweenMaterials);

        // Scale material4 from 1 to 0
        yield return StartCoroutine(ScaleMaterial(material4));

        yield return new WaitForSeconds(delayBetweenMaterials);

        scaleDuration = 2f;

        // Dissolve material6 from 1 to 0
        yield return StartCoroutine(DissolveMaterial(material6));

        yield return new WaitForSeconds(delayBetweenMaterials);

        // Particles start once material6 has dissolved and keep playing while material5 scales.
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.Play();
        }

        // Scale material5 from 1 to 0
        scaleDuration = 1f;
        yield return StartCoroutine(ScaleMaterial(material5));

        yield return new WaitForSeconds(8f);
        yield return StartCoroutine(MoveNextScene());
    }

    /// <summary>
    /// Lerps _Scale from its current value to 0. At scaleDuration 2 and 0.5 s elapsed, a start of 1
    /// gives 0.75. The last frame stops short of 0, so the value is set exactly after the loop. A
    /// duration of 0 or less skips the loop entirely.
    /// </summary>
    IEnumerator ScaleMaterial(Material material)
    {
        float timeElapsed = 0f;
        float startScale = material.GetFloat("_Scale");
        float targetScale = 0f;

        while (timeElapsed < scaleDuration)
        {
            float currentScale = Mathf.Lerp(startScale, targetScale, timeElapsed / scaleDuration);
            material.SetFloat("_Scale", currentScale);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        material.SetFloat("_Scale", targetScale);
    }

    IEnumerator DissolveMaterial(Material material)
    {
        float timeElapsed = 0f;
        // Unlike ScaleMaterial, the start is fixed at 1 instead of being read from the material.
        float startDissolve = 1f;
        float targetDissolve = 0f;

        while (timeElapsed < scaleDuration)
        {
            float currentDissolve = Mathf.Lerp(startDissolve, targetDissolve, timeElapsed / scaleDuration);
            material.SetFloat("_Dissolve", currentDissolve);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        material.SetFloat("_Dissolve", targetDissolve);
    }

    /// <summary>
    /// Neither async operation is awaited, and the coroutine ends after one frame.
    /// </summary>
    public IEnumerator MoveNextScene()
    {
        SceneManager.UnloadSceneAsync("Gunung 5");

        SceneManager.LoadSceneAsync("Credit Screen");

        yield return null;
    }
}
