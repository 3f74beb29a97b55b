// Stand-in for Unity's audio: nothing is heard. AudioSource holds its clip and settings and is
// playing from Play() until Stop() or until its clip's length has passed (unscaled time, or for ever
// with loop); AudioMixerSnapshot.TransitionTo records the mixer's current snapshot. The constructors
// of AudioClip, AudioMixer, AudioMixerGroup and AudioMixerSnapshot are for the host (not Unity API).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public AudioMixerGroup outputAudioMixerGroup { get; set; }
        bool playing;
        double startedAt;
        float startTime;

        public void Play()
        {
            playing = clip != null;
            startedAt = Time.realtime;
        }

        public void Stop() => playing = false;

        public bool isPlaying => playing && (loop || Time.realtime - startedAt < clip.length - startTime);

        // The playback position when set before Play (the music's starting time), else the time played.
        public float time
        {
            get => isPlaying ? startTime + (float)(Time.realtime - startedAt) : startTime;
            set => startTime = value;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixer : Object
    {
        public AudioMixer(string name)
        {
            this.name = name;
        }

        public AudioMixerUpdateMode updateMode { get; set; }

        // Not Unity API: the snapshot last transitioned to.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer audioMixer, string name)
        {
            this.audioMixer = audioMixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer audioMixer, string name)
        {
            this.audioMixer = audioMixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
        }
    }
}
