// Stand-in for the engine's ParticleSystem: its play/stop state only, no particles.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        // As in the engine, a system plays from the start unless this is turned off.
        public bool playOnAwake = true;

        bool touched;   // Play or Stop was called; before that playOnAwake decides
        bool playing;

        public bool isPlaying => touched ? playing : playOnAwake;
        public bool isStopped => !isPlaying;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.touched = true;
                ps.playing = true;
            }
        }

        // No particles are simulated, so either behavior ends playing at once.
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.touched = true;
                ps.playing = false;
            }
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
