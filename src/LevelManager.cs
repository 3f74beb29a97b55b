/*
 * Owns the level list and starts play. Start loads every level's saved progress. StartLevel stores
 * a fresh CurrentLevel and loads the level's scene, or a random arena scene, through GameManager;
 * it then spawns the player's copter at the Spawn object and hands control to CurrentLevel. The
 * arena entry points update ArenaState first and then take the same path. It also persists the
 * selected game mode and answers queries about unlocked levels.
 */
using System;
using System.Collections.Generic;
using PeldeLix.Module.Cache;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    #region Level Selection
    private string gameModeKey = "SelectedGameModeKey";
    private GameMode? _gameMode = null;
    public GameMode gameMode
    {
        get
        {
            // Read from DataCache only on first access and kept in _gameMode afterwards; the
            // setter updates both.
            return _gameMode ?? (_gameMode = (GameMode)DataCache.GetInt(gameModeKey)).Value;
        }
        set
        {
            _gameMode = value;
            DataCache.CacheValue((int)value, gameModeKey);
        }
    }
    #endregion
    
    public List<Level> levels;
    public List<LevelUI> levelsUI;

    public Level arenaLevel;
    public SceneField[] arenaScenes;

    public CurrentLevel currentLevel = new CurrentLevel();

    [HideInInspector]
    public bool inArena = true;

    private void Start()
    {
        // Every level's saved progress (and its hardcore twin) is read once at boot.
        foreach (Level l in levels)
        {
            l.Load();
        }
    }

    public void StartArena()
    {
        StartArena(null);
    }

    /// <summary>
    /// The three arena entry points differ only in which ArenaState call runs before the level
    /// starts: a new arena, the next round, or a reset of the current round.
    /// </summary>
    public void StartArena(Action a)
    {
        GameManager.Instance.arenaState.StartArena();
        StartLevel(arenaLevel, a, true);
    }

    public void ContinueArena()
    {
        ContinueArena(null);
    }

    public void ContinueArena(Action a)
    {
        GameManager.Instance.arenaState.StartNextRound();
        StartLevel(arenaLevel, a, true);
    }

    public void ReplayArena()
    {
        ReplayArena(null);
    }

    public void ReplayArena(Action a)
    {
        GameManager.Instance.arenaState.RoundReset();
        StartLevel(arenaLevel, a, true);
    }

    public void StartLevel(Level l, System.Action a = null, bool isArena = false)
    {
        currentLevel = new CurrentLevel {level = l};
        if (GameManager.Instance.menusUiManager != null)
        {
            GameManager.Instance.menusUiManager.StartLoading();
        }

        // Arena mode needs both the caller's flag and the level's own isArena, so a regular level
        // passed with isArena true still loads its own scene.
        inArena = isArena && l.isArena;
        SceneField sceneToLoad = inArena ? arenaScenes.Random() : l.scene;
        GameManager.Instance.LoadYourAsyncScene(sceneToLoad, delegate
        {
            Extensions.SetTimeScale(1f);
            GameManager.Instance.status = GameStatus.InGame;

            // The loaded scene must contain an object named Spawn; the prefab of the player's
            // current shop item is created at its position.
            Vector3 spawnVector = GameObject.Find("Spawn").transform.position;
            currentLevel.currentCopter = UnityEngine.Object.Instantiate(GameManager.Instance.shopManager.playersItem.prefab, spawnVector,
                Quaternion.identity);
            foreach (Transform child in currentLevel.currentCopter.transform)
            {
                // If several children share this name, the last one found is kept.
                if (child.name == "HelicoSprite")
                {
                    currentLevel.currentCopterSpriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
                }
            }

            // CurrentLevel starts before the caller's callback runs and before analytics are told
            // the game began.
            currentLevel.StartLevel(l);
            a?.Invoke();

            GameManager.Instance.analyticsManager.StartGame(l);
        });
    }

    public Level getLastUnlockedLevel(bool hardcore = false)
    {
        // Starts at index 1 and returns the entry before the first locked one, so index 0 is never
        // checked itself. Each inspected level is reloaded from saved data first. Example: with
        // levels 1 and 2 unlocked and 3 locked, i = 2 is the first locked entry, so level 2 is
        // returned.
        for(int i=1; i<levels.Count; i++)
        {
            Level l = levels[i];
            if (hardcore) l = l.hardCoreLevel;
            l.Load();
            if (!l.unlocked)
            {
                return hardcore ? levels[i-1].hardCoreLevel : levels[i-1];
            }
        }
        // When everything is unlocked this returns the last level of the mode asked for.
        return hardcore ? levels[levels.Count-1].hardCoreLevel : levels[levels.Count-1];
    }

    /// <summary>
    /// Counts regular levels only, using the flags already in memory without reloading them.
    /// </summary>
    public int getNbUnlocked()
    {
        int nb = 0;
        foreach (Level l in levels)
        {
            if (l.unlocked) nb += 1;
        }
        return nb;
    }
}
