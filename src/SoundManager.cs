using System.Collections;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    
    public AudioSource sfxSource;
    public AudioSource musicSource;
    public AudioClip[] audioClips;
    public AudioClip[] musicClip;

    public AudioClip backgroundMusic;

    // Define AudioMixerGroups for SFX and Music
    public UnityEngine.Audio.AudioMixerGroup sfxMixer;
    public UnityEngine.Audio.AudioMixerGroup musicMixer;

    private AudioSource oneShotSource;
    private AudioSource loopedSFXSource;
    private float loopedVolume; // the looped source's full volume
    private Coroutine fadeOutCoroutine;

    private AudioClip currentMusic;
    private string lastNameAudioclip = "None";

    private float timer = 0.5f; // Timer variable for cooldown

    private void Start()
    {
        // Create separate AudioSources for SFX and music
        if (sfxSource == null)
        {
            sfxSource = gameObject.AddComponent<AudioSource>();
            sfxSource.outputAudioMixerGroup = sfxMixer;
        }

        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.outputAudioMixerGroup = musicMixer;
        }

        // Create an AudioSource for one-shot playback
        oneShotSource = gameObject.AddComponent<AudioSource>();
        oneShotSource.outputAudioMixerGroup = sfxMixer;
        oneShotSource.playOnAwake = false;

        // Create an AudioSource for looped sound effects
        loopedSFXSource = gameObject.AddComponent<AudioSource>();
        loopedSFXSource.outputAudioMixerGroup = sfxMixer;
        loopedSFXSource.loop = false; // Set this to false initially
        loopedVolume = loopedSFXSource.volume;

        instance = this;

        PlayBackgroundMusic();

        musicClip = GetRandomAudio(); //generate the random song

        if (backgroundMusic == null) //with background music, Update starts the playlist when it ends
        {
            musicSource.PlayOneShot(musicClip[0]); //play the first one
            currentMusic = musicClip[0]; //store the current song

            Debug.Log("music " + musicClip[0].name + " playing");
        }
    }

    private void Update()
    {
        //updates the timer with the time.deltatime
        if (timer < 0.01f)
        {
            timer += Time.deltaTime;
        }

        //checks if music source is playing
        if (!musicSource.isPlaying)
        {
            //waits for the music to end
            int currentIndex = System.Array.IndexOf(musicClip, currentMusic);   //gets the index in which the current song is stored

            if(currentIndex == musicClip.Length - 1) //checks if the index is the last(the last song)
            {
                musicClip = GetRandomAudio();    //if it is, it sets the first song to plauy and reshuffles the order of the onse which are remaining
                Debug.Log("music " + musicClip[0].name + " playing");
                musicSource.PlayOneShot(musicClip[0]);
                currentMusic = musicClip[0];
                return; //ends the update method
            }

            //if the music if not the last one, plays the next one
            Debug.Log("music " + musicClip[currentIndex + 1].name + " playing");
            musicSource.PlayOneShot(musicClip[currentIndex + 1]);
            currentMusic = musicClip[currentIndex + 1];
        }
    }

    public void Play(int[] indices, Vector3 position = default(Vector3), float timer = 0f, float timeNow = 0f)
    {
        if (indices.Length == 0)
        {
            Debug.LogWarning("Array indices are empty.");
            return;
        }

        // Get a random index from the indices array
        int randomIndex = indices[Random.Range(0, indices.Length)];

        // Check if the index is valid for the AudioClip list
        if (randomIndex >= 0 && randomIndex < audioClips.Length)
        {
            if (timeNow >= timer)
            {
                AudioClip clip = audioClips[randomIndex];
                // Create a new game object and play the audio clip on it
                GameObject temporaryAudioObject = new GameObject("TemporaryAudio");
                temporaryAudioObject.transform.position = position == default(Vector3) ? Vector3.zero : position;
                AudioSource temporaryAudioSource = temporaryAudioObject.AddComponent<AudioSource>();
                temporaryAudioSource.outputAudioMixerGroup = sfxMixer;
                temporaryAudioSource.clip = clip;
                temporaryAudioSource.Play();

                // Destroy the game object after the audio clip finishes playing
                Destroy(temporaryAudioObject, clip.length);
            }
        }
        else
        {
            Debug.LogWarning("Index " + randomIndex + " is not valid for AudioClip list.");
        }
    }

    public void Play(int index, float timer = 0f, float timeNow = 0f)
    {
        if (index >= 0 && index < audioClips.Length)
        {
            if (timeNow >= timer)
            {
                AudioClip clip = audioClips[index];
                sfxSource.PlayOneShot(clip);
            }
        }
        else
        {
            Debug.LogWarning("Index " + index + " is not valid for AudioClip list.");
        }
    }

    public void PlayLoopedSFX(int index)
    {
        if (index >= 0 && index < audioClips.Length)
        {
            loopedSFXSource.mute = false; //resume the volume
            if (fadeOutCoroutine != null)
            {
                StopCoroutine(fadeOutCoroutine); // a fade still running would stop this loop
            }
            loopedSFXSource.volume = loopedVolume;

            AudioClip clip = audioClips[index];

            loopedSFXSource.clip = clip;
            loopedSFXSource.loop = true;

            loopedSFXSource.Play();

            loopedSFXSource.time = 0.1f;
        }
        else
        {
            Debug.LogWarning("Index " + index + " is not valid for AudioClip list.");
        }
    }

    public void StopLoopedSFX()
    {
        if (fadeOutCoroutine != null)
        {
            StopCoroutine(fadeOutCoroutine);
        }
        fadeOutCoroutine = StartCoroutine(FadeOutLoopedSFX());
    }

    private IEnumerator FadeOutLoopedSFX()
    {
        float startVolume = loopedVolume;

        float fadeDuration = 0.5f;

        while (loopedSFXSource.volume > 0)
        {
            loopedSFXSource.volume -= startVolume * Time.deltaTime / fadeDuration; // gradual stop
            yield return null;
        }

        loopedSFXSource.Stop();
        loopedSFXSource.volume = startVolume; // reset the volume for the next of playing
    }

    public void PlayBackgroundMusic()
    {
        if (backgroundMusic != null)
        {
            musicSource.clip = backgroundMusic;
            musicSource.Play();
        }
        else
        {
            Debug.LogWarning("Background music is not set.");
        }
    }

    public void StopBackgroundMusic()
    {
        musicSource.Stop();
    }

    public void PlayOneShot(int index)
    {
        if (index >= 0 && index < audioClips.Length)
        {
            AudioClip clip = audioClips[index];
            if (!oneShotSource.isPlaying && timer >= 0.01f) // Check if AudioSource is not playing and cooldown condition is met
            {
                timer = 0;
                oneShotSource.clip = clip;
                oneShotSource.Play();
            }
            else
            {
                Debug.LogWarning("One-shot AudioSource is already playing. Sound effect will not be played.");
            }
        }
        else
        {
            Debug.LogWarning("Index " + index + " is not valid for AudioClip list.");
        }
    }

    public AudioClip[] GetRandomAudio() //method that generates a random array of audioclip to play
    {
         int min = 0;
         int max = musicClip.Length - 1;

        int[] shuffledIndices = Enumerable.Range(min, max - min + 1).OrderBy(x => Random.value).ToArray();

        Debug.Log(string.Join(", ", shuffledIndices));

        AudioClip[] newOrder = new AudioClip[musicClip.Length];

        // Iterate over the indices and assign elements
        for (int i = 0; i < musicClip.Length; i++)
        {
            if (musicClip[shuffledIndices[0]].name != lastNameAudioclip && lastNameAudioclip!="None")
            {
                newOrder[i] = musicClip[shuffledIndices[i]];
            }
            else
            {
                if(i != musicClip.Length - 1)
                {
                    newOrder[i] = musicClip[shuffledIndices[i + 1]]; //adding the first one at the end
                }
                else
                {
                    newOrder[i] = musicClip[shuffledIndices[0]];
                }
            }
        }
        lastNameAudioclip = newOrder[newOrder.Length - 1].name;
        return newOrder;
    }


}
