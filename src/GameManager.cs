/*
 * Persistent singleton that holds references to the other managers, tracks the game status and
 * loads scenes. The first instance survives scene changes. A later copy, created when a scene
 * holding another one loads, hands control back to the first by calling its ReachedMenu and then
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    
    private GameStatus _status;
    public GameStatus status
    {
        get => _status;
        // Every assignment refreshes the menu UI when menusUiManager is set.
        set
        {
            _status = value;
            if (menusUiManager != null) menusUiManager.UpdateUI();
        }
    }
    
    public SceneField menuScene;
    public LevelManager levelManager;
    public ShopManager shopManager;
    public SoundManager soundManager;
    public AnalyticsManager analyticsManager;
    public AdsManager adsManager;
    public GameCenterManager gameCenterManager;
    public ArenaState arenaState;
    public MenusUIManager menusUiManager;

    private void Awake()
    {
        if (Instance == null)
        {
            Application.targetFrameRate = 60;
            DontDestroyOnLoad(gameObject);
            Instance = this;
            status = GameStatus.MainMenu;
        }
        else
        {
            Instance.ReachedMenu();
            Destroy(gameObject);
        }
    }

    public void Start()
    {
        ReachedMenu();
    }

    public void ReachedMenu()
    {
        ArenaState.updateUI(false);
        Extensions.SetTimeScale(1f);
        SoundManager.Instance.SetPause(false, 0f);
        // Coming back with EndGame or EndRound status plays the win jingle; any other status plays
        // the home music.
        if (status == GameStatus.EndGame || status == GameStatus.EndRound)
        {
            soundManager.startWinJingle();
        }
        else
        {
            soundManager.startHomeMusic();
        }
    }
    
    public void LoadYourAsyncScene(SceneField s, System.Action a = null)
    {
        // The coroutine runs on this persistent object, so it keeps going while the old scene
        // unloads.
        StartCoroutine(SubLoadYourAsyncScene(s, a));
    }

    private System.Collections.IEnumerator SubLoadYourAsyncScene(SceneField s, System.Action a = null)
    {
        var asyncLoad = SceneManager.LoadSceneAsync(s);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        Extensions.SetTimeScale(1f);
        // One more frame passes after loading, with the time scale already reset, before the
        // callback runs.
        yield return null;
        a?.Invoke();
    }
}
