// Stand-in for Unity's Animator, AudioSource, AudioClip, Camera, Canvas and AudioMixerSnapshot: just
// what the game's scripts call. There is no renderer or sound device here, so they only keep state.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string playingState { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            playingState = stateName;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1f;
        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
        }

        public void PlayOneShot(AudioClip clip)
        {
            playCount++;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    ///  A mixer state; the one last transitioned to is the mixer's current one
    /// </summary>
    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot current { get; internal set; }

        public void TransitionTo(float timeToReach)
        {
            current = this;
        }
    }
}
