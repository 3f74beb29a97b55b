/*
 * On start, caches the level manager's current level and compares the game status and arena flag
 * against the end-of-round states.
 */
using PeldeLix.Module.Invoke;
using PeldeLix.Tools.Extensions;
using UnityEngine;

public class EndRoundUI : MonoBehaviour
{
    private CurrentLevel currentLevel;

    void Start()
    {
        currentLevel = GameManager.Instance.levelManager.currentLevel;

        if (GameManager.Instance.status != GameStatus.EndRound && GameManager.Instance.status != GameStatus.EndArena || !currentLevel.level.isArena)
            return;
    }
}
