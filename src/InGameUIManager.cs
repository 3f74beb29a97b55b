/*
 * Drives the in-game interface of a loaded level or arena round. On Awake it starts fading out the
 * loading overlay, restarts the in-game music and shows either the standard or the arena UI. The
 * fade, or a timed fallback, then reveals the round text. It counts scaled play time, which Pause
 * halts by easing the time scale to zero, and reports that time to analytics when the lost screen
 * opens. Other methods toggle controls, sound settings and scene transitions through GameManager.
 */
using System;
using System.Collections.Generic;
using PeldeLix.Module.Invoke;
using TMPro;
using UnityEngine;

public class InGameUIManager : MonoBehaviour
{
    [HeaderAttribute("Main UI")] 
    public GameObject standardUI;
    public GameObject arenaUI;

    [HeaderAttribute("Controls")] 
    public GameObject joystick;
    public GameObject fireButton;
    public GameObject tutoArrows;
    
    [HeaderAttribute("Hearts")] 
    public List<UnityEngine.UI.Image> hearts;
    public Sprite heartFull;
    public Sprite heartLost;

    [HeaderAttribute("Texts")] 
    public TMP_Text enemiesCountText;
    public TMP_Text collectiblesCountText;
    public TMP_Text enemiesTotalText;
    public TMP_Text collectiblesTotalText;

    [HeaderAttribute("Copter Hit Feedback")] 
    public GameObject copterHitFeedbackRed;
    public GameObject copterHitFeedbackWhite;
    public Color hitColor;
    public float copterHitFeedbackSpeed = 0.1f;
    public int copterHitFeedbackRepeatCount = 3;
    [HideInInspector]
    public string hitMaterialKey = "WhiteFilter";

    [HeaderAttribute("Pause")] 
    public Animator pauseAnimator;
    public UnityEngine.UI.Image pauseMusicButtonImg;
    public UnityEngine.UI.Image pauseFXButtonImg;
    public UnityEngine.UI.Button homeButton;
    public UnityEngine.UI.Button pauseButton;
    public UnityEngine.UI.Button replayButton;
    public Sprite MusicOnSprite;
    public Sprite MusicOffSprite;
    public Sprite FXOnSprite;
    public Sprite FXOffSprite;
    public TMP_Text CurrentLevelText;
    
    public AudioSourcePlayer swooshPlayer;
    public AudioClip swooshIn;
    public AudioClip swooshOut;

    [HeaderAttribute("Lost UI")] 
    public GameObject LostCanvas;

    [HeaderAttribute("Loading UI")] 
    public UnityEngine.UI.RawImage LoadingCanvas;
    public UnityEngine.UI.Image LoadingAlien;
    public TMP_Text LoadingText;
    public float fadeDelay;
    public float fadeDuration;

    [HeaderAttribute("Arena")] 
    public List<UnityEngine.UI.Image> heartsArena;
    public TMPro.TextMeshProUGUI timeTextArena;
    public TMPro.TextMeshProUGUI diamondsTextArena;
    public TMPro.TextMeshProUGUI startRoundTextArena;
    public TMPro.TextMeshProUGUI endTimeTextArena;
    
    void Awake()
    {
        // If any step throws, the loading overlay is simply hidden and the remaining setup is
        // skipped.
        try
        {
            FadeOutLoading();
            SoundManager.Instance.SetPause(false, 0f);
            SoundManager.Instance.startInGameMusic();

            // inArena is set by LevelManager.StartLevel before the scene loads, and it decides
            // which of the two UI roots is visible.
            bool arenaMode = GameManager.Instance.levelManager.inArena;
            standardUI.SetActive(!arenaMode);
            arenaUI.SetActive(arenaMode);
            
            diamondsTextArena.text = "0";
        }
        catch (Exception e)
        {
            LoadingCanvas.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Replay stays disabled until Pause has eased the time scale down to 0; Unpause disables
        // it again.
        replayButton.interactable = false;
    }

    /// <summary>
    /// Accumulates scaled delta time, so it stops while the time scale is 0 and runs slower while
    /// the scale eases. Example: 1 s of real time at scale 0.5 adds 0.5.
    /// </summary>
    private float timeSpent;
    private void Update()
    {
        timeSpent += Time.deltaTime;
    }

    public float GetTime()
    {
        return timeSpent;
    }

    public void FadeOutLoading()
    {
        // Shown immediately so the new scene starts out hidden behind it.
        LoadingCanvas.gameObject.SetActive(true);

        Sequence.Create()
            .AddDelay(fadeDelay)
            .AddMethod(() =>
            {
                // Without the alien image or the text, the overlay is hidden at once with no fade.
                if (LoadingAlien == null || LoadingText == null)
                {
                    LoadingCanvas.gameObject.SetActive(false);
                    return;
                }
                
                // The colors are copied once and only their alpha changes, so each element keeps
                // its own tint while fading from alpha 1 to 0 over fadeDuration.
                Color cLoading = LoadingCanvas.color;
                Color cAlien = LoadingAlien.color;
                Color cText = LoadingText.color;
                
                1f.CountTo(0f, fadeDuration, (val) =>
                {
                    cLoading.a = val;
                    cAlien.a = val;
                    cText.a = val;
                    LoadingCanvas.color = cLoading;
                    LoadingAlien.color = cAlien;
                    LoadingText.color = cText;
                }, () =>
                {
                    LoadingCanvas.gameObject.SetActive(false);
                    ActivateStartRoundText();
                });
            })
            .Run();

        // Fallback: after a delay of 2, if the overlay is still active, it hides the overlay and
        // shows the round text itself. The activeSelf check keeps it from acting after a fade that
        // has already finished.
        Sequence.Create()
            .AddDelay(2)
            .AddMethod(() =>
                {
                    if (LoadingCanvas.gameObject.activeSelf)
                    {
                        LoadingCanvas.gameObject.SetActive(false);
                        ActivateStartRoundText();
                    }
                })
            .Run();
    }

    public void ActivateStartRoundText()
    {
        startRoundTextArena.gameObject.SetActive(true);
        // Built from ArenaState.roundNb; for example, roundNb 3 gives "Round 3".
        startRoundTextArena.text = "Round " + GameManager.Instance.arenaState.roundNb;
    }

    public void GoHome()
    {
        Extensions.SetTimeScale(1f);
        // Status is set before loading, so when the menu scene starts ReachedMenu plays the home
        // music rather than a jingle.
        GameManager.Instance.status = GameStatus.MainMenu;
        GameManager.Instance.LoadYourAsyncScene(GameManager.Instance.menuScene);
    }

    public void RestartLevel()
    {
        Extensions.SetTimeScale(1f);
        // Restarts the same Level through LevelManager, which creates a fresh CurrentLevel and
        // reloads its scene.
        GameManager.Instance.levelManager.StartLevel(GameManager.Instance.levelManager.currentLevel.level);
    }

    public void ShowLostCanvas()
    {
        LostCanvas.SetActive(true);
        SoundManager.Instance.startLoseJingle();
        LevelManager lvlManager = GameManager.Instance.levelManager;
        // Reports the lost session with the level, the player's shop item and unlock count, the
        // number of unlocked levels, elapsed play time, kills, remaining life and collected items.
        GameManager.Instance.analyticsManager.EndGame(
            false, 
            lvlManager.currentLevel.level,
            PeldeLix.Module.ShopLocal.ShopManager.Instance.playersItem, 
            PeldeLix.Module.ShopLocal.ShopManager.Instance.nbUnlocked, 
            lvlManager.getNbUnlocked(),
            GetTime(),
            lvlManager.currentLevel.killedEnemies,
            lvlManager.currentLevel.remainingLife,
            lvlManager.currentLevel.collectedCollectibles,
            0
            );
    }

    public void Pause()
    {
        swooshPlayer.Play(swooshIn);
        pauseMusicButtonImg.sprite = SoundManager.Instance.musicOn ? MusicOnSprite : MusicOffSprite;
        pauseFXButtonImg.sprite = SoundManager.Instance.fxOn ? FXOnSprite : FXOffSprite;
        pauseAnimator.SetTrigger("Pause");
        
        // Eases the time scale from its current value to 0 over one second, while this level is
        // still loaded; replay becomes clickable only when it reaches 0.
        Time.timeScale.CountTo(0f, 1f, (value) =>
        {
            // this != null uses Unity's destroyed-object check, so once the level scene unloads
            // the easing stops changing the global time scale.
            if (this != null)
                Extensions.SetTimeScale(value);
        }, () =>
        {
            replayButton.interactable = true;
        });
        
        // In the arena, the counter shows the round number, the replay button is hidden and home
        // is disabled. Otherwise the counter shows the level number.
        bool isArena = GameManager.Instance.levelManager.currentLevel.level.isArena;
        CurrentLevelText.text = isArena ? 
            GameManager.Instance.arenaState.roundNb.ToString()
            :
            GameManager.Instance.levelManager.currentLevel.level.number.ToString();

        if (isArena)
        {
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.replayButton.gameObject.SetActive(false);
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.homeButton.interactable = false;
        }
        // Sound pauses at once, while the time scale is still easing down.
        SoundManager.Instance.SetPause(true);
    }

    public void Unpause()
    {
        // Disabled first so replay cannot be clicked while time eases back to 1.
        replayButton.interactable = false;
        swooshPlayer.Play(swooshOut);
        pauseAnimator.SetTrigger("Unpause");
        // Starts from whatever the scale is at this moment rather than from 0.
        Time.timeScale.CountTo(1f, 1f, (value) =>
        {
            Extensions.SetTimeScale(value);
        });
        SoundManager.Instance.SetPause(false);
    }

    public void MusicClick()
    {
        // The icon is read back from SoundManager after the swap instead of being toggled locally,
        // so it matches the stored setting.
        SoundManager.Instance.swapMusic();
        pauseMusicButtonImg.sprite = SoundManager.Instance.musicOn ? MusicOnSprite : MusicOffSprite;
    }
    public void FXClick()
    {
        SoundManager.Instance.swapFX();
        pauseFXButtonImg.sprite = SoundManager.Instance.fxOn ? FXOnSprite : FXOffSprite;
    }

    public void hideButtons()
    {
        joystick.SetActive(false);
        fireButton.SetActive(false);
    }
    
    /// <summary>
    /// The tutorial arrows follow withTuto, so a plain ShowButtons call hides them.
    /// </summary>
    public void ShowButtons(bool withTuto = false)
    {
        joystick.SetActive(true);
        fireButton.SetActive(true);
        tutoArrows.SetActive(withTuto);
    }

    public void ShowTutoArrow()
    {
        tutoArrows.SetActive(true);
    }
    
    public void HideTutoArrow()
    {
        tutoArrows.SetActive(false);
    }
}
