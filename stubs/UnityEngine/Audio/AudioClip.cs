// Stand-in for the engine's AudioClip: a name and a length, no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds: samples per channel over the sample rate.
        public float length { get; private set; }

        AudioClip()
        {
        }

        // As in the engine; e.g. AudioClip.Create("click", 44100 / 2, 1, 44100, false) lasts 0.5 s.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }
}
