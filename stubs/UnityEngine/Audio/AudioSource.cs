// Stand-in for the engine's AudioSource: play state and position follow game time (Time.time); no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool playOnAwake = true;    // plays the clip whenever the source becomes enabled
        public AudioMixerGroup outputAudioMixerGroup;

        AudioClip current;      // the clip Play started
        bool playing;
        float position;         // seconds into current
        float stamp;            // Time.time when position was last brought up to date
        bool looping;
        float volumeValue = 1f;
        readonly List<float> oneShotEnds = new List<float>();

        public bool loop
        {
            get => looping;
            set { Advance(); looping = value; }
        }

        // Clamped to 0..1 as in the engine.
        public float volume
        {
            get => volumeValue;
            set => volumeValue = Mathf.Clamp01(value);
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return playing || oneShotEnds.Count > 0;
            }
        }

        // Position in the playing clip, in seconds.
        public float time
        {
            get
            {
                Advance();
                return playing ? position : 0f;
            }
            set
            {
                Advance();
                float len = current != null ? current.length : 0f;
                position = Mathf.Clamp(value, 0f, len);
            }
        }

        public void Play()
        {
            if (clip == null || !Live())
            {
                return;
            }
            current = clip;
            playing = current.length > 0f;
            position = 0f;
            stamp = Time.time;
        }

        // Plays alongside the clip without changing it; counts toward isPlaying until it ends.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !Live())
            {
                return;
            }
            Advance();
            oneShotEnds.Add(Time.time + clip.length);
        }

        // Stops the clip and every one-shot.
        public void Stop()
        {
            playing = false;
            position = 0f;
            oneShotEnds.Clear();
        }

        // Sent by the frame loop as for scripts: enabling may start the clip, disabling stops it.
        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        bool Live()
        {
            return this != null && isActiveAndEnabled;
        }

        // Brings the position up to the present game time; ends a finished clip and one-shots.
        void Advance()
        {
            float now = Time.time;
            if (!Live())
            {
                Stop();
            }
            if (playing)
            {
                position += now - stamp;
                float len = current != null ? current.length : 0f;
                if (len <= 0f)
                {
                    playing = false;
                }
                else if (position >= len)
                {
                    if (looping)
                    {
                        position %= len;
                    }
                    else
                    {
                        playing = false;
                        position = 0f;
                    }
                }
            }
            stamp = now;
            oneShotEnds.RemoveAll(end => end <= now);
        }
    }
}
