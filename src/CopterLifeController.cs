using UnityEngine;

/// <summary>
/// Lives of the copter (on the copter prefab's root): enemy bullets and enemies each take one, the
/// last one loses the level or ends the arena run, and win ends the level or the arena round.
/// Both end the run once; nothing counts after that.
/// </summary>
public class CopterLifeController : MonoBehaviour
{
    public int life;

    private CurrentLevel currentLevel;
    private bool inArena;
    private bool over;

    void Start()
    {
        // Start, not Awake: Awake runs inside Instantiate, before CurrentLevel.StartLevel has found
        // the in-game UI.
        currentLevel = GameManager.Instance.levelManager.currentLevel;
        inArena = GameManager.Instance.levelManager.inArena;
        // Arena hearts carry over from round to round; a hardcore level gives one life, the
        // measure of its life star.
        if (inArena)
            life = GameManager.Instance.arenaState.totalHearts;
        else if (currentLevel.level.isHardCore)
            life = 1;
        else
            life = currentLevel.startingLife;
        currentLevel.UpdateLifeUI(life);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        Hit(coll.gameObject);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        Hit(coll.gameObject);
    }

    private void Hit(GameObject other)
    {
        if (over || !(other.CompareTag("EnemyBullet") || other.CompareTag("Enemy")))
            return;

        life--;
        if (inArena)
            GameManager.Instance.arenaState.totalHearts--;
        currentLevel.UpdateLifeUI(life);
        currentLevel.playCopterHit();

        if (life <= 0)
            Die();
    }

    private void Die()
    {
        End();
        currentLevel.playerDied = true;

        if (inArena)
        {
            // The run is over: the round end screen shows the lost layout.
            GameManager.Instance.status = GameStatus.EndArena;
            GameManager.Instance.LoadYourAsyncScene(GameManager.Instance.menuScene);
        }
        else
        {
            currentLevel.inGameUiManager.ShowLostCanvas();
        }
    }

    /// <summary>
    /// Ends the level (status EndGame) or the arena round (status EndRound) as won, then loads the
    /// menu, whose end screens read the status. menuAlreadyLoading is true when the caller loads
    /// the menu itself. Only the first call after a death-free run counts.
    /// </summary>
    public void win(bool menuAlreadyLoading)
    {
        if (over)
            return;

        End();
        currentLevel.levelFinished = true;
        GameManager.Instance.status = inArena ? GameStatus.EndRound : GameStatus.EndGame;

        if (!menuAlreadyLoading)
            GameManager.Instance.LoadYourAsyncScene(GameManager.Instance.menuScene);
    }

    // A run ends once: the clock stops, the controls hide and, in the arena, the spawns stop.
    private void End()
    {
        over = true;
        currentLevel.time = currentLevel.inGameUiManager.GetTime();
        currentLevel.inGameUiManager.hideButtons();
        if (inArena)
            FindObjectOfType<ArenaSpawner>().spawnSequence.StopNow();
    }
}
