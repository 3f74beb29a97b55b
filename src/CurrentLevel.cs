/*
 * Holds the live state of the level being played: enemy and collectible counts, remaining life,
 * and the in-game UI it keeps in step. StartLevel must run first, after the level scene is loaded,
 * because it finds the counted objects and the UI by name. Collect and kill also advance the arena
 * totals on GameManager. EndGame turns this run's counts into stars on the Level before saving it.
 */
using System;
using PeldeLix.Module.Invoke;
using UnityEngine;

[Serializable]
public class CurrentLevel
{
    public Level level;

    public bool playerDied = false;
    public bool levelFinished = false;
    public GameObject currentCopter;
    public SpriteRenderer currentCopterSpriteRenderer;
    public int startingLife = 5;
    public int remainingLife;
    public int killedEnemies;
    public int collectedCollectibles;
    public float time;
    private GameObject enemiesHolder;
    private GameObject collectiblesHolder;
    private GameObject pathHolder;

    public int totalCollectibles { get; private set; }

    public int totalEnemies { get; private set; }

    [HideInInspector] public InGameUIManager inGameUiManager;
    

    /// <summary>
    /// Totals come from the child count of the Enemies and Collectibles objects at this moment, and
    /// the running counters and life are reset. Objects tagged EnemyPath are then reparented under
    /// EnemiesPaths. If that holder is missing, only a warning is logged, and the UI has already
    /// been set.
    /// </summary>
    public void StartLevel(Level l)
    {
        level = l;
        
        enemiesHolder = GameObject.Find("Enemies");
        collectiblesHolder = GameObject.Find("Collectibles");
        
        totalEnemies = enemiesHolder.transform.childCount;
        totalCollectibles = collectiblesHolder.transform.childCount;
        killedEnemies = 0;
        collectedCollectibles = 0;
        remainingLife = startingLife;

        inGameUiManager = GameObject.Find("InGameUI").GetComponent<InGameUIManager>();

        UpdateInGameUI();

        pathHolder = GameObject.Find("EnemiesPaths");
        if(pathHolder == null)
        {
            Debug.LogWarning("GameObject \"EnemiesPaths\" not found !");
            return;
        }
        foreach (GameObject path in GameObject.FindGameObjectsWithTag("EnemyPath"))
        {
            path.transform.parent = pathHolder.transform;
        }
    }

    /// <summary>
    /// Stars are recounted only on a finished run. Each star counts if it was earned in an earlier
    /// run or is earned now: all enemies killed, no life lost (or a hardcore level), or all
    /// collectibles taken. For example, an earlier enemies star, one life lost and every
    /// collectible taken gives 2 stars and sets collectiblesStar. An unfinished run keeps the
    /// stored stars but still saves.
    /// </summary>
    public void EndGame(bool finished)
    {
        level.finished = finished;
        if (finished)
        {
            level.unlockNextLevel(level.isHardCore);
            level.nbStars = 0;
            if (level.enemiesStar)
            {
                level.nbStars ++;
            }
            else if (killedEnemies == totalEnemies)
            {
                level.nbStars++;
                level.enemiesStar = true;
            }

            if (level.lifeStar)
            {
                level.nbStars ++;
            } 
            else if (level.isHardCore || remainingLife == startingLife)
            {
                level.nbStars++;
                level.lifeStar = true;
            }

            if (level.collectiblesStar)
            {
                level.nbStars ++;
            }
            else if (collectedCollectibles == totalCollectibles)
            {
                level.nbStars++;
                level.collectiblesStar = true;
            }

            // Three stars mark the level perfect, and nbStars never goes above 3.
            if (level.nbStars >= 3)
            {
                level.nbStars = 3;
                level.perfect = true;
            }
        }
        
        level.Save();
        level.updateUI();
    }

    /// <summary>
    /// Counts toward both this level and the arena total, and refreshes both on-screen counters.
    /// </summary>
    public void Collect(int count = 1)
    {
        collectedCollectibles += count;
        GameManager.Instance.arenaState.collectedCollectibles += count;
        inGameUiManager.collectiblesCountText.text = collectedCollectibles.ToString();
        inGameUiManager.diamondsTextArena.text = GameManager.Instance.arenaState.collectedCollectibles.ToString();
        
    }

    public void kill(int count = 1)
    {
        killedEnemies += count;
        inGameUiManager.enemiesCountText.text = killedEnemies.ToString();
        GameManager.Instance.arenaState.enemiesKilled += count;
    }

    /// <summary>
    /// Raising the total also raises the count Collect must reach for the collectibles star in
    /// EndGame.
    /// </summary>
    public void AddComboCollectibles(int count)
    {
        totalCollectibles += count;
        inGameUiManager.collectiblesTotalText.text = totalCollectibles.ToString();
    }

    public void UpdateInGameUI()
    {
        inGameUiManager.enemiesTotalText.text = totalEnemies.ToString();
        inGameUiManager.collectiblesTotalText.text = totalCollectibles.ToString();
        inGameUiManager.collectiblesCountText.text = collectedCollectibles.ToString();
        inGameUiManager.enemiesCountText.text = killedEnemies.ToString();
    }

    /// <summary>
    /// Hearts with an index below life show full and the rest show lost; with 3 life and 5 hearts,
    /// indices 0 to 2 are full. heartsArena is indexed in the same loop, so it needs at least as
    /// many entries as hearts.
    /// </summary>
    public void UpdateLifeUI(int life)
    {
        remainingLife = life;
        for (int i = 0; i < inGameUiManager.hearts.Count; i++)
        {
            inGameUiManager.hearts[i].sprite = i < life ? inGameUiManager.heartFull : inGameUiManager.heartLost;
            inGameUiManager.heartsArena[i].sprite = i < life ? inGameUiManager.heartFull : inGameUiManager.heartLost;
        }
    }
    
    /// <summary>
    /// Each repeat tints the copter with hitColor and sets the material flag, turns it white, then
    /// clears the flag. It waits copterHitFeedbackSpeed between steps and between repeats, but not
    /// after the last. The red-then-white screen border appears only in the first repeat. With 3
    /// repeats at 0.1 seconds, the sequence lasts 0.8 seconds.
    /// </summary>
    public void playCopterHit()
    {
        var sequence = Sequence.Create();

        for (int i = 0; i < inGameUiManager.copterHitFeedbackRepeatCount; i ++)
        {
            // Declared inside the loop, so each closure captures its own value rather than the
            // last one.
            bool border = i == 0;
            sequence.AddMethod(() =>
            {
                if (border)
                    inGameUiManager.copterHitFeedbackRed.SetActive(true);
                if (currentCopterSpriteRenderer != null)
                {
                    currentCopterSpriteRenderer.material.SetFloat(inGameUiManager.hitMaterialKey, 1);
                    currentCopterSpriteRenderer.color = inGameUiManager.hitColor;
                }
            }).AddDelay(inGameUiManager.copterHitFeedbackSpeed).AddMethod(() =>
            {
                if (border)
                {
                    inGameUiManager.copterHitFeedbackRed.SetActive(false);
                    inGameUiManager.copterHitFeedbackWhite.SetActive(true);
                }

                if (currentCopterSpriteRenderer != null)
                {
                    currentCopterSpriteRenderer.color = Color.white;
                }
            }).AddDelay(inGameUiManager.copterHitFeedbackSpeed).AddMethod(() =>
            {
                if (border)
                {
                    inGameUiManager.copterHitFeedbackWhite.SetActive(false);
                }
                if (currentCopterSpriteRenderer != null)
                {
                    currentCopterSpriteRenderer.material.SetFloat(inGameUiManager.hitMaterialKey, 0);
                }
            });

            if (i < inGameUiManager.copterHitFeedbackRepeatCount - 1)
            {
                sequence.AddDelay(inGameUiManager.copterHitFeedbackSpeed);
            }
        }

        sequence.Run();
    }

}
