using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using DG.Tweening;

public class PanelController : MonoBehaviour
{
    // Variable untuk menyimpan panel yang akan di tampilkan
    public GameObject panel1;
    public GameObject panel2;
    public GameObject panel3;
    public GameObject panel4;

    // Variabel untuk menyimpan tombol-tombol UI
    public Button settingsButton;
    public Button controlButton;
    public Button backButton;
    public Button musicButton;
    public Button exitButton;

    // Variabel untuk menyimpan overlay
    public Image overlay;
    public Image title;

    // Variabel mengatur kecepatan animasi slide panel
    public float slideDuration = 0.3f;
    public float slideDistance = 500f;

    // Variabel untuk menyimpan slider
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;

    // Variabel mengatur durasi fading
    public float fadeDuration;
    public float buttonScaleDuration = 0.1f;
    public float buttonScaleDown = 0.9f;
    public float buttonScaleUp = 1f;

    // Variable Audio Mixer
    public AudioMixer sfxMixer;
    public AudioMixer musicMixer;

    // Penanda ketika transisi animasi sedang berlangsung 
    private bool isTransitioning = false;
    // Memudarkan overlay dan judul saat awal
    private void Awake()
    {
        DOVirtual.DelayedCall(1f, () =>
        {
            overlay.DOColor(new Color(0f, 0f, 0f, 0.666f), 2f);
            title.DOColor(new Color(0f, 0f, 0f, 0f), 2f);
        });
    }

    // Volume SFX dibuat variabel dan disimpan menggunakan PlayerPrefs,
    // supaya volume tersebut tersimpan walaupun panel audio tertutup
    public void SetSFXVolume(float volume)
    {
        sfxMixer.SetFloat("Volume", volume);
        PlayerPrefs.SetFloat("SFXVolume", volume);
    }

    // Volume Musik dibuat variabel dan disimpan menggunakan PlayerPrefs,
    // supaya volume tersebut tersimpan walaupun panel audio tertutup
    public void SetMusicVolume(float volume)
    {
        musicMixer.SetFloat("Volume", volume);
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("SFXVolume"))
        {
            float savedSFXVolume = PlayerPrefs.GetFloat("SFXVolume");
            sfxVolumeSlider.value = savedSFXVolume;
            sfxMixer.SetFloat("Volume", savedSFXVolume);
        }

        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            float savedMusicVolume = PlayerPrefs.GetFloat("MusicVolume");
            Debug.Log(savedMusicVolume);
            musicVolumeSlider.value = savedMusicVolume;
            musicMixer.SetFloat("Volume", savedMusicVolume);
        }

        // Assign listeners to buttons
        AssignButtonListeners(settingsButton, ShowSettingsPanel);
        AssignButtonListeners(controlButton, ShowControlSettings);
        AssignButtonListeners(backButton, ShowMainPanel);
        AssignButtonListeners(musicButton, ShowMusicSettings);
        AssignButtonListeners(exitButton, ExitApplication);
    }

    // Fungsi untuk assign listener ke tombol pada Start()
    void AssignButtonListeners(Button button, UnityEngine.Events.UnityAction action)
    {
        button.onClick.AddListener(action);
        button.onClick.AddListener(() => ButtonClickAnimation(button));
    }

    // Animasi yang akan dipanggil ketika Button diklik, mengecil sedikit
    void ButtonClickAnimation(Button button)
    {
        // Memanggil SFX ketika button di klik
        SoundManager.instance.Play(SFX.UI_CLICK, 0, 0);

        // Mengecilkan button
        button.transform.DOScale(buttonScaleDown, buttonScaleDuration)
            .SetEase(Ease.InOutCubic)
            .OnComplete(() =>
            {
                 // Mengembalikan ukuran awal
                button.transform.DOScale(buttonScaleUp, buttonScaleDuration)
                    .SetEase(Ease.InOutCubic);
            });
    }

    // Fungsi untuk animasi masuk panel pengaturan
    public void ShowSettingsPanel()
    {
        if (isTransitioning)
            return;
        isTransitioning = true;

        // Animasi panel pertama dengan efek fading out dan mousa dari atas ke bawah
        panel1.GetComponent<RectTransform>().DOAnchorPosY(slideDistance, slideDuration).SetEase(Ease.InOutQuad);
        panel1.GetComponent<CanvasGroup>().DOFade(0f, fadeDuration).OnComplete(() =>
        {
            panel1.SetActive(false);
            isTransitioning = false;
        });

        // Animasi panel kedua dengan efek fading in dan mousa dari bawah ke atas
        panel2.SetActive(true);
        RectTransform panel2Rect = panel2.GetComponent<RectTransform>();
        panel2Rect.anchoredPosition = new Vector2(panel2Rect.anchoredPosition.x, slideDistance);
        panel2Rect.DOAnchorPosY(0f, slideDuration).SetEase(Ease.InOutQuad);
        panel2.GetComponent<CanvasGroup>().DOFade(1f, fadeDuration);
    }

    // Fungsi untuk animasi masuk panel utama
    public void ShowMainPanel(){
        if (isTransitioning)
            return;
        isTransitioning = true;

        // Animasi panel kedua dengan efek fading out dan mousa dari atas ke bawah
        panel2.GetComponent<RectTransform>().DOAnchorPosY(slideDistance, slideDuration).SetEase(Ease.InOutQuad);
        panel2.GetComponent<CanvasGroup>().DOFade(0f, fadeDuration).OnComplete(() => 
        {
            panel2.SetActive(false);
            isTransitioning = false;
        });

        // Animasi panel pertama dengan efek fading in dan mousa dari atas ke bawah
        panel1.SetActive(true);
        RectTransform panel1Rect = panel1.GetComponent<RectTransform>();
        panel1Rect.anchoredPosition = new Vector2(panel1Rect.anchoredPosition.x, slideDistance);
        panel1Rect.DOAnchorPosY(0f, slideDuration).SetEase(Ease.InOutQuad);
        panel1.GetComponent<CanvasGroup>().DOFade(1f, fadeDuration);
    }

    // Fungsi untuk animasi masuk panel control settings
    public void ShowControlSettings(){
        if(isTransitioning)
            return;
        isTransitioning = true;

        if(panel4.activeSelf){
            panel4.GetComponent<CanvasGroup>().DOFade(0f, fadeDuration).OnComplete(() => 
            {
                panel4.SetActive(false);
                isTransitioning = false;

                ShowControlPanel();
            });
        }
        else
            ShowControlPanel();
    }

    // Fungsi untuk komponen show controller
    void ShowControlPanel()
    {
        panel3.SetActive(true);
        panel3.GetComponent<CanvasGroup>().DOFade(1f, fadeDuration);
        isTransitioning = false;
    }

    // Fungsi untuk animasi masuk panel music settings
    public void ShowMusicSettings(){
        if(isTransitioning)
            return;
        isTransitioning = true;

        if(panel3.activeSelf){
            panel3.GetComponent<CanvasGroup>().DOFade(0f, fadeDuration).OnComplete(() => 
            {
                panel3.SetActive(false);
                isTransitioning = false;

                ShowMusicPanel();
            });
        }
        else
            ShowMusicPanel();
    }

    // Fungsi untuk komponen show music
    void ShowMusicPanel(){
        panel4.SetActive(true);
        panel4.GetComponent<CanvasGroup>().DOFade(1f, fadeDuration);
        isTransitioning = false;
    }

    // Fungsi untuk mengeluarkan dari aplikasi
    public void ExitApplication()
    {
        Application.Quit();
    }
}
