using UnityEngine;
using DG.Tweening;

public class PopUpController : MonoBehaviour
{
    public GameObject popupUI; // Referensi ke UI pop-up yang akan diaktifkan/di-nonaktifkan
    public float animationDuration = 1f; // Durasi animasi naik turun
    public float moveDistance = 100f; // Jarak animasi naik turun

    void Start()
    {
        // Pastikan popup UI tidak aktif di awal dan posisikan di bawah
        popupUI.transform.localPosition = new Vector3(0f, -moveDistance, 0f);
        popupUI.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        // Cek jika yang memasuki trigger adalah pemain
        if (other.CompareTag("Player"))
        {
            ShowPopup();
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Cek jika yang keluar dari trigger adalah pemain
        if (other.CompareTag("Player"))
        {
            HidePopup();
        }
    }

    void ShowPopup()
    {
        // Aktifkan pop-up UI
        popupUI.SetActive(true);
        popupUI.transform.DOKill(); // Hentikan animasi turun yang masih berjalan
        // Lakukan animasi naik dan berhenti ditengah
        popupUI.transform.DOLocalMoveY(0f, animationDuration).SetEase(Ease.OutBounce);
    }

    void HidePopup()
    {
        // Lakukan animasi turun ke bawah dan nonaktifkan setelah animasi selesai
        popupUI.transform.DOLocalMoveY(-moveDistance, animationDuration).SetEase(Ease.InBounce).OnComplete(() => popupUI.SetActive(false));
    }
}
