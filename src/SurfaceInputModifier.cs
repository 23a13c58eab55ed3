using UnityEngine;
using DG.Tweening;
using System.Collections;

public class SurfaceInputModifier : MonoBehaviour
{
    public Renderer[] renderers;                // Array dari Renderer komponen yang akan diubah material-nya
    public ParticleSystem[] particleSystems;    // Array dari ParticleSystem yang akan diaktifkan
    public string dissolveProperty = "_Dissolve";  // Nama properti di shader untuk dissolve
    public float dissolveStartValue = 2.0f;        // Nilai awal dari properti dissolve
    public float dissolveEndValue;             // Nilai akhir dari properti dissolve
    public float dissolveDuration = 1.0f;          // Durasi animasi DOTween untuk dissolve

    public string growPropertyName = "_Scale"; // Nama properti yang ingin diubah
    public float transitionDuration = 2f; // Durasi transisi
    public ShaderPropertyTransition shaderPropertyTransition; // Referensi kontrol shader tambahan
    public Totem totem; // Referensi kontrol totem
    public GameObject ColliderActive;

    public Renderer targetRenderer;

    private bool isCooldownActive = false;

    void Start()
    {
        // Pastikan semua ParticleSystem dalam keadaan off pada awal
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            if (ps != null)
            {
                ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
            else
            {
                Debug.LogWarning("Found a null ParticleSystem.");
            }
        }
    }
    // Fungsi ini akan dipanggil ketika objek ini diberi input
    public void SurfaceInput()
    {
        // Aktifkan semua ParticleSystem jika cooldown tidak aktif
        if (!isCooldownActive)
        {
            StartCoroutine(PlayParticlesWithCooldown());
        }
        else
        {
            Debug.Log("Cooldown is active. Cannot play particles now.");
        }

        // Ubah material di semua Renderer di dalam array
        foreach (Renderer renderer in renderers)
        {
            if (renderer != null)
            {
                // Duplikasi material untuk menghindari perubahan pada material asli
                Material material = renderer.material;

                // Pastikan material tersebut memiliki properti dissolve
                if (material.HasProperty(dissolveProperty))
                {
                    // Setel nilai awal dari properti dissolve
                    material.SetFloat(dissolveProperty, dissolveStartValue);

                    // Animasikan properti dissolve dari nilai awal ke nilai akhir menggunakan DOTween
                    DOTween.To(() => material.GetFloat(dissolveProperty), x => material.SetFloat(dissolveProperty, x), dissolveEndValue, dissolveDuration);
                }
                else
                {
                    Debug.LogWarning("The material on Renderer " + renderer.name + " does not have the property: " + dissolveProperty);
                }
            }
            else
            {
                Debug.LogWarning("One of the Renderers in the array is null.");
            }
        }

        if (shaderPropertyTransition != null)
        {
            // Mengubah properti _Value dan _Gradient pada material tambahan
            shaderPropertyTransition.StartTransitions();
        }
        Activate();
        // Memicu totem untuk memulai pergerakan
        if (totem != null)
        {
            totem.StartMovementAndRotation();
        }
    }
    // Coroutine untuk menjalankan partikel dengan cooldown selama 3 detik
    IEnumerator PlayParticlesWithCooldown()
    {
        isCooldownActive = true;  // Aktifkan cooldown

        // Tunggu selama 3 detik sebelum memainkan partikel
        yield return new WaitForSeconds(3f);

        // Play semua ParticleSystem setelah cooldown selesai
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            if (ps != null)
            {
                ps.Play();
            }
            else
            {
                Debug.LogWarning("Found a null ParticleSystem.");
            }
        }

        isCooldownActive = false;  // Nonaktifkan cooldown
    }

    public void Activate()
        {
            // Check if additionalObjectToActivate is assigned
            if (ColliderActive != null)
            {
                // Set the additional object to active
                Collider collider = ColliderActive.GetComponent<Collider>();

                if (collider != null)
                {
                    collider.enabled = true; // Activate the collider
                }
                else
                {
                    Debug.LogWarning("Additional object does not have a Collider component.");
                }
                SmoothGrowTransition();
            }
            else
            {
                Debug.LogWarning("Additional object to activate is not assigned.");
            }
        }

    void SmoothGrowTransition()
    {
        if (targetRenderer == null)
        {
            return;
        }
        
        try {
            SoundManager.instance.Play(30);
        } catch {
        
        }

        Material material = targetRenderer.material;
        float startValue = material.GetFloat(growPropertyName);
        DOTween.To(() => startValue, x => material.SetFloat(growPropertyName, x), 0f, transitionDuration)
            .OnComplete(() => 
            {
                Debug.Log(growPropertyName + " has smoothly transitioned to 0.");
            });
    }
}
