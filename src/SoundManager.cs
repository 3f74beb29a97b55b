/*
 * Keeps the first instance as a global sound manager that loads the saved FX and music toggles,
 * plays menu and in-game music and win or lose jingles, and routes all of it through mixer
 * snapshots. Awake mutes the listener and starts a coroutine that, one frame later, sets the menu
 * toggle icons and applies the matching snapshot instantly, which restores the volume. Every
 * snapshot change goes through changeSnapshot, which picks a snapshot from the toggles and the
 * pause state. The toggles are saved to the data cache whenever they flip.
 */
using System.Collections;
using PeldeLix.Module.Cache;
using PeldeLix.Module.Invoke;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour {
    public static SoundManager Instance;

    [Header("Audio Mixer Groups")]
    public AudioMixerGroup masterGroup;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup fxGroup;
    public AudioMixerGroup jingleGroup;
    public AudioMixerGroup pauseGroup;

    [Header("Audio Mixer Snapshots")]
    public AudioMixerSnapshot AllSounds;
    public AudioMixerSnapshot NoSounds;
    public AudioMixerSnapshot FxOnly;
    public AudioMixerSnapshot MusicOnly;
    public AudioMixerSnapshot JingleOnly;

    [Header("Audio Mixer Paused Snapshots")]
    public AudioMixerSnapshot PausedAllSounds;
    public AudioMixerSnapshot PausedFxOnly;
    public AudioMixerSnapshot PausedMusicOnly;

    [Header("Musics")]
    public AudioClip homeMusic;
    public AudioClip inGameMusic;
    public float[] inGameMusicStartingTimes;

    [Header("Jingles")]
    public AudioSource jingleAudioSource;

    public AudioClip[] winJingles,
                       lostJingles;

    private string fxEnabledKey = "FXSoundsEnabledKey";

    private string musicEnabledKey = "MusicSoundsEnabledKey";

    //BG
    [Header("Vars")]
    public float volume = 1;
    public bool fxOn = true;
    public bool musicOn = true;
    public float transitionDuration = 0.46875f;

    public bool isPaused { get; private set; }

    void Awake() {
        // A later instance does nothing here, leaving the first one as Instance.
        if (Instance != null) {
            return;
        }

        Instance = this;
        isPaused = false;
        // The listener stays silent until the deferred first snapshot change sets it back to
        // volume.
        AudioListener.volume = 0;
        // Missing keys default to 1, so both channels start on.
        fxOn = DataCache.GetInt(fxEnabledKey, 1) != 0;
        musicOn = DataCache.GetInt(musicEnabledKey, 1) != 0;
        // Unscaled time lets snapshot transitions run while game time is paused or scaled.
        masterGroup.audioMixer.updateMode = AudioMixerUpdateMode.UnscaledTime;
        StartCoroutine(ChangeSnapshotCoroutine());
    }

    public void startHomeMusic() {
        var sourceMusic = Camera.main.GetComponent<AudioSource>();
        sourceMusic.Stop();
        sourceMusic.outputAudioMixerGroup = musicGroup;
        sourceMusic.clip = homeMusic;
        sourceMusic.Play();
    }

    public void startInGameMusic() {
        var sourceMusic = Camera.main.GetComponent<AudioSource>();
        sourceMusic.Stop();
        sourceMusic.outputAudioMixerGroup = musicGroup;
        sourceMusic.clip = inGameMusic;
        // Playback starts from an offset taken from inGameMusicStartingTimes through its Random
        // extension.
        sourceMusic.time = inGameMusicStartingTimes.Random();
        sourceMusic.volume = 0.8f;
        sourceMusic.Play();
    }

    public void startWinJingle() {
        // Jingles are skipped entirely when music is off.
        if (!musicOn) {
            return;
        }

        enableJingle();
        var sourceMusic = jingleAudioSource;
        sourceMusic.Stop();
        sourceMusic.outputAudioMixerGroup = jingleGroup;
        // Integer Random.Range excludes its upper bound, so any jingle index can be picked.
        sourceMusic.clip = winJingles[Random.Range(0, winJingles.Length)];
        sourceMusic.Play();
        // After the jingle ends, home music resumes only if the Menu scene is active, and the
        // snapshot returns to the one matching the toggles at the default duration.
        Sequence.Create()
                .AddDelay(sourceMusic.clip.length)
                .AddMethod(() => {
                    if (SceneManager.GetActiveScene().name != "Menu") {
                        return;
                    }

                    startHomeMusic();
                    changeSnapshot(null, -1);
                })
                .Run();
    }

    public void startLoseJingle() {
        if (!musicOn) {
            return;
        }

        enableJingle();
        var sourceMusic = jingleAudioSource;
        sourceMusic.Stop();
        sourceMusic.outputAudioMixerGroup = jingleGroup;
        sourceMusic.clip = lostJingles[Random.Range(0, lostJingles.Length)];
        sourceMusic.Play();
        Sequence.Create()
                .AddDelay(sourceMusic.clip.length)
                .AddMethod(() => { changeSnapshot(null, -1); })
                .Run();
    }

    public void enableJingle() {
        if (musicOn) {
            changeSnapshot(JingleOnly, 0);
        }
    }


    //Switch/Toggle Sound Manager Settings
    public void swapFX() {
        fxOn = !fxOn;
        DataCache.CacheValue(fxOn ? 1 : 0, fxEnabledKey);
        changeSnapshot();
    }

    public void swapMusic() {
        musicOn = !musicOn;
        DataCache.CacheValue(musicOn ? 1 : 0, musicEnabledKey);
        changeSnapshot();
    }

    IEnumerator ChangeSnapshotCoroutine() {
        // Waits one frame before reaching the menu UI manager through GameManager.
        yield return null;
        MenusUIManager uiManager = GameManager.Instance.menusUiManager;
        uiManager.FXImg.sprite = fxOn ? uiManager.FXOn : uiManager.FXOff;
        uiManager.MusicImg.sprite = musicOn ? uiManager.MusicOn : uiManager.MusicOff;
        // A zero duration applies the snapshot instantly.
        changeSnapshot(0);
    }


    public void changeSnapshot(float duration) {
        changeSnapshot(null, duration);
    }

    public void changeSnapshot(AudioMixerSnapshot snapshot) {
        changeSnapshot(snapshot, -1);
    }

    public void changeSnapshot(AudioMixerSnapshot snapshot = null, float duration = -1) {
        // When paused and given no explicit snapshot, the paused variant for the current toggles
        // is used.
        if (isPaused && snapshot == null) {
            changeToPausedSnapshot();
            return;
        }

        var targetSnapshot = snapshot;
        // A negative duration means the default: -1 gives transitionDuration, 0.46875 s.
        var durationTarget = duration < 0 ? transitionDuration : duration;
        // With FX off and music on, for example, MusicOnly is chosen.
        if (targetSnapshot == null) {
            if (fxOn && musicOn) {
                targetSnapshot = AllSounds;
            }
            else if (fxOn == false && musicOn) {
                targetSnapshot = MusicOnly;
            }
            else if (fxOn && musicOn == false) {
                targetSnapshot = FxOnly;
            }
            else if (fxOn == false && musicOn == false) {
                targetSnapshot = NoSounds;
            }
        }

        targetSnapshot.TransitionTo(durationTarget);
        // Reapplying volume here is what lifts the silence set in Awake.
        AudioListener.volume = volume;
    }

    public void changeToPausedSnapshot(float duration = -1) {
        AudioMixerSnapshot snapshot;
        if (fxOn && musicOn) {
            snapshot = PausedAllSounds;
        }
        else if (fxOn == false && musicOn) {
            snapshot = PausedMusicOnly;
        }
        else if (fxOn && musicOn == false) {
            snapshot = PausedFxOnly;
        }
        else {
            // With both channels off, the paused case shares NoSounds with the unpaused case.
            snapshot = NoSounds;
        }

        snapshot.TransitionTo(duration < 0 ? transitionDuration : duration);
        AudioListener.volume = volume;
    }

    /// <summary>
    /// The pause state is stored first so later changeSnapshot calls without a snapshot keep
    /// choosing paused variants.
    /// </summary>
    public void SetPause(bool p, float duration = -1) {
        isPaused = p;

        if (p) {
            changeToPausedSnapshot(duration);
        }
        else {
            changeSnapshot(duration);
        }
    }
}
