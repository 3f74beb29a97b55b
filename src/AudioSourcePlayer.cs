/*
 * Plays a given or random clip with a random pitch through the mixer group picked by its sound
 * type. With allowMultipleSources, each play creates a temporary object with its own AudioSource,
 * destroyed after the clip's length divided by its pitch. Otherwise the attached source is stopped
 * and reused, which cuts off any clip in progress.
 */
using UnityEngine;
using PeldeLix.Module.Invoke;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class AudioSourcePlayer : MonoBehaviour {
    public SoundType type;

    public AudioClip[] clips;

    [Range(0,1)]
    public float pitchDifference;
    [HideInInspector]
    public AudioSource source;

    [Range(0,1)]
	public float volume = 1f;

    public bool allowMultipleSources = true;

    void Awake() {
        source = GetComponent<AudioSource>();
        source.outputAudioMixerGroup = getGroup();
    }


    public void Play(AudioClip clip=null,float subVolume=-1) {
        Play(transform.position, clip, subVolume);
    }

    public AudioSource Play(Vector3 pos,AudioClip clip = null, float subVolume = -1) {
        var targetClip = getClip(clip);
        if (targetClip == null) return null;
        // The player itself also moves to the sound position on every call.
        transform.position = pos;
        if (allowMultipleSources) {
            var newSource = new GameObject();
            newSource.transform.position = pos;
            var targetSource = newSource.AddComponent<AudioSource>();
            targetSource.outputAudioMixerGroup = getGroup();
            StartPlaying(targetSource, targetClip, subVolume);
            Sequence.Create()
                .AddDelay(targetSource.clip.length / targetSource.pitch)
                .AddMethod(() => {
                    Destroy(newSource);
                })
                .Run();
            return targetSource;
        }
        else {
            StartPlaying(source, targetClip, subVolume);
            return source;
        }
    }

    void StartPlaying(AudioSource targetSource,AudioClip clip = null, float subVolume = -1) {
        if (clip == null) return;
        targetSource.Stop();
        targetSource.clip = clip;
        targetSource.pitch = GetRandomPicth();
        // -1 means no override, and the component's volume is used.
        targetSource.volume = subVolume == -1?volume:subVolume;
        targetSource.Play();
    }

    AudioClip getClip(AudioClip clip = null) {
        if (clip == null)
        {
            return clips.Random();
        }
        else
        {
            return clip;
        }
    }

    float GetRandomPicth() {
        // The range is uneven: with pitchDifference 0.2, pitch falls between 0.8 and 1.4.
        return Random.Range(1 - pitchDifference, 1 + 2 * pitchDifference);
    }

    AudioMixerGroup getGroup() {
        // Any type other than FX or Music goes to the pause group.
        return type == SoundType.FX ? SoundManager.Instance.fxGroup :
            type == SoundType.Music ? SoundManager.Instance.musicGroup : SoundManager.Instance.pauseGroup;
    }
}
