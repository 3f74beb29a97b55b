/*
 * Counts an arena round down from the spawner's round duration, shows it in this object's text,
 * and ends the round at zero. Below the red-timer threshold it also drives an in-game countdown
 * text, bouncing it on each whole-second change. At zero it shows a round-cleared message and
 * calls win on the copter, and the won flag then stops all further updates.
 */
using UnityEngine;
using PeldeLix.Module.Cache;
using PeldeLix.Module.Invoke;
using TMPro;

public class ArenaTimer : MonoBehaviour
{
    TextMeshProUGUI text;
    float time;
    bool won;
    int lastTimeSec;
    int redTime;

    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        ArenaSpawner spawner = FindObjectOfType<ArenaSpawner>();
        time = spawner.arenaVars.roundDuration;
        redTime = spawner.arenaVars.redTimerStart;
        lastTimeSec = (int)time;
    }

    void Update()
    {
        if (won)
        {
            return;
        }

        // The warning text appears on the frame the whole seconds drop below redTime + 1; with
        // redTime 5, going from 6.02 to 5.98 shows "5".
        bool warningTimeBefore = (int)time >= redTime + 1;
        time -= Time.deltaTime;
        bool warningTimeAfter = (int)time < redTime + 1;
        if (warningTimeBefore && warningTimeAfter)
        {
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.endTimeTextArena.text = redTime.ToString();
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.endTimeTextArena.gameObject.SetActive(true);
        }
        else if (warningTimeAfter && (int)time != (int)(time + Time.deltaTime))
        {
            // Later frames change the number only when the whole seconds differ from the time
            // before this frame's subtraction.
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.endTimeTextArena.text = ((int)time).ToString();
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.endTimeTextArena.GetComponent<Animator>().SetTrigger("Bounce");
        }

        lastTimeSec = (int)time;
        if (time <= 0)
        {
            time = 0;
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.endTimeTextArena.text = "ROUND " + GameManager.Instance.arenaState.roundNb + " CLEARED";
            GameManager.Instance.levelManager.currentLevel.inGameUiManager.endTimeTextArena.GetComponent<Animator>().SetTrigger("Bounce");

            Win();
        }

        UpdateUI();
    }

    void Win()
    {
        won = true;
        CopterLifeController copter = FindObjectOfType<CopterLifeController>();
        if (copter != null)
            copter.win(false);
    }

    private void UpdateUI()
    {
        string str = string.Empty;
        // From 10 s up the text is mm:ss, so 75.4 gives "01:15"; below 10 s it shows three
        // decimals, such as "9.250".
        if (time >= 10)
        {
            int minutes = (int)(time / 60);
            int seconds = (int)time % 60;

            if (minutes < 10)
            {
                str += "0";
            }
            str += minutes;
            str += ":";
            if (seconds < 10)
            {
                str += "0";
            }
            str += seconds;
        }
        else
        {
            str += time.ToString("f3");
        }
        text.text = str;
    }
}
