/*
 * Swaps sprites on the audio and control tab buttons so that the chosen tab shows its selected
 * image. Both buttons start with their default images. SelectAudioButton or SelectControlButton
 * reverts the previously selected button and marks the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonImageController : MonoBehaviour
{
    public Button audioButton;
    public Button controlButton;
    public Sprite audioDefaultImage;
    public Sprite audioSelectedImage;
    public Sprite controlDefaultImage;
    public Sprite controlSelectedImage;

    /// <summary>
    /// Null until the first selection; it records which button to revert next time.
    /// </summary>
    private Button selectedButton;

    private void Start()
    {
        SetDefaultImages();
    }

    private void SetDefaultImages()
    {
        audioButton.GetComponent<Image>().sprite = audioDefaultImage;
        controlButton.GetComponent<Image>().sprite = controlDefaultImage;
    }

    public void SelectAudioButton()
    {
        SelectButton(audioButton, audioSelectedImage, audioDefaultImage);
    }

    public void SelectControlButton()
    {
        SelectButton(controlButton, controlSelectedImage, controlDefaultImage);
    }

    private void SelectButton(Button button, Sprite selectedImage, Sprite defaultImage)
    {
        if (selectedButton != null)
        {
            Image selectedButtonImage = selectedButton.GetComponent<Image>();
            // The previous button's default sprite is found by comparing it with the two known
            // buttons. Selecting the same button twice reverts it and then sets it again, so it
            // ends up selected.
            if (selectedButton == audioButton)
            {
                selectedButtonImage.sprite = audioDefaultImage;
            }
            else if (selectedButton == controlButton)
            {
                selectedButtonImage.sprite = controlDefaultImage;
            }
        }

        selectedButton = button;
        selectedButton.GetComponent<Image>().sprite = selectedImage;
    }
}
