using UnityEngine;
using DG.Tweening; // Impor namespace untuk DOTween

public class Totem : MonoBehaviour
{
    public Material material; // Material pertama yang digunakan pada totem
    public Material materialCore; // Material kedua (Core) yang digunakan pada totem
    public bool isRenderingIcosphereCore = false;
    public GameObject gameObject1; // GameObject pertama
    public GameObject gameObject2; // GameObject kedua
    public GameObject core; // Core sebagai child salah satu gameObject dengan material-nya sendiri

    public float moveDuration = 1f; // Durasi gerakan naik-turun
    public float rotationDuration = 2f; // Durasi rotasi
    public float targetValue = 0.5f; // Nilai target shader untuk Gradient
    public float duration = 1f; // Durasi animasi

    private Renderer gameObject1Renderer;
    private Renderer gameObject2Renderer;
    private Renderer coreRenderer;
    private bool isMoving; // StartMovementAndRotation hanya berjalan sekali

    void Start()
    {
        // Mengambil komponen Renderer dari masing-masing GameObject
        gameObject1Renderer = gameObject1.GetComponent<Renderer>();
        gameObject2Renderer = gameObject2.GetComponent<Renderer>();
        coreRenderer = core.GetComponent<Renderer>();

        // Set nilai awal dari shader untuk kedua material
        SetMaterialProperties(gameObject1Renderer.material, 0f);
        SetMaterialProperties(gameObject2Renderer.material, 0f);
        SetMaterialProperties(coreRenderer.material, 0f);

        if (isRenderingIcosphereCore == true)
        {
            // Memperbesar gradient material Core dengan animasi transisi
            AnimateMaterialProperties(coreRenderer.material, 100f, duration);
        }
    }

    public void StartMovementAndRotation()
    {
        if (isMoving)
        {
            return;
        }
        isMoving = true;

        // Mengambil komponen Renderer dari masing-masing GameObject
        gameObject1Renderer = gameObject1.GetComponent<Renderer>();
        gameObject2Renderer = gameObject2.GetComponent<Renderer>();
        coreRenderer = core.GetComponent<Renderer>();

        // Panggil metode gerak naik-turun
        MoveToInitialPositionAndStartLoop(gameObject1);
        MoveToInitialPositionAndStartLoop(gameObject2);
        MoveToInitialPositionAndStartLoop(core);

        // Panggil metode rotasi acak
        RotateRandomly(gameObject1);
        RotateRandomly(gameObject2);
        
        // Panggil metode animasi shader
        AnimateMaterialProperties(gameObject1Renderer.material, targetValue, duration);
        AnimateMaterialProperties(gameObject2Renderer.material, targetValue, duration);
        AnimateMaterialProperties(coreRenderer.material, targetValue, duration);

    }

    public void EmissionCoreBright()
    {
            // Mengambil komponen Renderer dari masing-masing GameObject
            coreRenderer = core.GetComponent<Renderer>();

            AnimateMaterialProperties(coreRenderer.material, 20f, 1f);
    }
        
    public void EmissionCoreNoBright()
    {
            // Mengambil komponen Renderer dari masing-masing GameObject
            coreRenderer = core.GetComponent<Renderer>();

            AnimateMaterialProperties(coreRenderer.material, 0f,1f);
    }

    // Metode untuk memindahkan objek ke posisi keseimbangan dan memulai loop naik turun
    void MoveToInitialPositionAndStartLoop(GameObject targetObject)
    {
        // Menggunakan DOTween untuk memindahkan objek ke posisi keseimbangan
        targetObject.transform.DOMoveY(targetObject.transform.position.y + 2f, moveDuration)
                              .OnComplete(() => StartLoopingMovement(targetObject)); // Memulai loop naik-turun setelah pemindahan
    }

    // Loop naik-turun antara posisi keseimbangan - 1 dan posisi keseimbangan + 1
    void StartLoopingMovement(GameObject targetObject)
    {
        Sequence movementSequence = DOTween.Sequence();
        movementSequence.Append(targetObject.transform.DOMoveY(targetObject.transform.position.y - 1f, moveDuration).SetEase(Ease.InOutQuad)); // Turun
        movementSequence.Append(targetObject.transform.DOMoveY(targetObject.transform.position.y + 1f, moveDuration).SetEase(Ease.InOutQuad)); // Naik
        movementSequence.SetLoops(-1, LoopType.Yoyo); // Loop tanpa henti
    }

    // Metode ini akan membuat sebuah GameObject berputar ke arah rotasi acak pada sumbu X, Y, dan Z
    void RotateRandomly(GameObject targetObject)
    {
        // Menentukan rotasi acak pada sumbu X, Y, dan Z
        Vector3 randomRotation = new Vector3(
            Random.Range(0f, 360f), // Rotasi acak sumbu X
            Random.Range(0f, 360f), // Rotasi acak sumbu Y
            Random.Range(0f, 360f)  // Rotasi acak sumbu Z
        );

        // Menggunakan DORotate dari DOTween untuk memutar objek ke arah rotasi acak
        targetObject.transform.DORotate(randomRotation, rotationDuration, RotateMode.FastBeyond360)
                              .SetEase(Ease.Linear) // Mengatur easing untuk rotasi
                              .OnComplete(() => RotateRandomly(targetObject)); // Memanggil fungsi lagi untuk rotasi acak berikutnya setelah selesai
    }

    void AnimateMaterialProperties(Material targetMaterial, float targetValue, float duration)
    {
        // Animasi shader menggunakan DOTween
        DOTween.To(() => targetMaterial.GetFloat("_Gradient"), value => SetMaterialProperties(targetMaterial, value), targetValue, duration)
               .SetEase(Ease.Linear);

        DOTween.To(() => targetMaterial.GetFloat("_Emission"), value => SetMaterialProperties(targetMaterial, value), targetValue, duration)
               .SetEase(Ease.Linear);
    }
    public void SetMaterialProperties(Material material, float value)
    {
        // Mengatur properti awal shader
        material.SetFloat("_Gradient", value);
        material.SetFloat("_Emission", value);
    }
}
