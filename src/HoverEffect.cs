using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image targetImage; // Referensi ke gambar yang akan diatur transparansinya

    private void Start()
    {
        if (targetImage != null)
        {
            targetImage.gameObject.SetActive(false); // Set gambar tidak terlihat pada awalnya
        }
    }

    // Ketika pointer masuk ke UI elemen
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (targetImage != null)
        {
            targetImage.gameObject.SetActive(true); // Set gambar terlihat
        }
    }

    // Ketika pointer keluar dari UI elemen
    public void OnPointerExit(PointerEventData eventData)
    {
        if (targetImage != null)
        {
            targetImage.gameObject.SetActive(false); // Set gambar tidak terlihat
        }
    }
}
