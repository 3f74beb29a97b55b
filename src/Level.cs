/*
 * ScriptableObject describing one level and its saved progress. Load reads the progress from
 * DataCache under a key built from the level number plus a hardcore suffix, falling back to
 * defaults, and Save writes ToJSON under the same key. A regular level creates its hardcore twin
 * on first Load; the twin shares its number and scene but keeps separate progress. unlockNextLevel
 * and updateUI look the level up through LevelManager to unlock the following entry and refresh
 * its menu button.
 */
using PeldeLix.Libs.JSON;
using PeldeLix.Module.Cache;
using UnityEngine;


[CreateAssetMenu(menuName = "Level", order = 2)]
public class Level : ScriptableObject
{
    /// <summary>
    /// Example: level 4 is saved under SaveLevel_4 and its hardcore twin under
    /// SaveLevel_4_hardcore.
    /// </summary>
    private static string saveKey = "SaveLevel_";

    public bool unlockedByDefault = false;
    public int number;
    public SceneField scene;
    public Level hardCoreLevel;
    public bool isHardCore = false;
    public bool isArena = false;
    
    [HideInInspector]
    public bool unlocked = false;
    [HideInInspector]
    public bool finished = false;
    [HideInInspector]
    public bool perfect = false;
    [HideInInspector]
    public int nbStars = 0;
    [HideInInspector]
    public int bestScore;
    [HideInInspector]
    public bool enemiesStar = false;
    [HideInInspector]
    public bool lifeStar = false;
    [HideInInspector]
    public bool collectiblesStar = false;
    [HideInInspector]
    public int bestArenaRound;

    public void Load()
    {
        // Only regular levels get a twin, and only once, because the created twin is kept in
        // hardCoreLevel. Arena and hardcore levels skip this.
        if (!isArena && !isHardCore && hardCoreLevel == null)
        {
            hardCoreLevel = CreateInstance<Level>();
            hardCoreLevel.number = number;
            hardCoreLevel.isHardCore = true;
            hardCoreLevel.unlockedByDefault = unlockedByDefault;
            hardCoreLevel.scene = scene;
            // The twin's own Load waits one frame, so right after this call its progress fields
            // still hold their defaults.
            PeldeLix.Module.Invoke.Sequence.Create()
                .AddFrameDelay(1)
                .AddMethod(hardCoreLevel.Load)
                .Run();
        }
        
        string key = saveKey + number + (isHardCore ? "_hardcore" : string.Empty);
        // When nothing is cached an empty object is used, so every flag falls back to its default
        // below.
        JSONObject jo = DataCache.GetJSONObject(key) ?? new JSONObject();
        
        // unlocked falls back to unlockedByDefault when no value was saved; the other flags fall
        // back to false.
        unlocked = jo.Has("unlocked") ? jo["unlocked"].AsBool : unlockedByDefault;
        finished = jo.Has("finished") ? jo["finished"].AsBool : false;
        perfect = jo.Has("perfect") ? jo["perfect"].AsBool : false;
        enemiesStar = jo.Has("enemiesStar") ? jo["enemiesStar"].AsBool : false;
        lifeStar = jo.Has("lifeStar") ? jo["lifeStar"].AsBool : false;
        collectiblesStar = jo.Has("collectiblesStar") ? jo["collectiblesStar"].AsBool : false;
        nbStars = jo["nbStars"];
        bestScore = jo["bestScore"];
        bestArenaRound = jo["bestArenaRound"];
    }
    
    public void Save()
    {
        string key = saveKey + number + (isHardCore ? "_hardcore" : string.Empty);
        DataCache.CacheJSONObject(ToJSON(), key);
    }

    public JSONObject ToJSON()
    {
        return new JSONObject
            {
                ["unlocked"] = new JSONBool(unlocked),
                ["finished"] = new JSONBool(finished),
                ["perfect"] = new JSONBool(perfect),
                ["nbStars"] = new JSONNumber(nbStars),
                ["bestScore"] = new JSONNumber(bestScore),
                ["enemiesStar"] = new JSONBool(enemiesStar),
                ["lifeStar"] = new JSONBool(lifeStar),
                ["collectiblesStar"] = new JSONBool(collectiblesStar),
                ["bestArenaRound"] = new JSONNumber(bestArenaRound)
            };
    }

    public void updateUI()
    {
        LevelManager lvlManager = GameManager.Instance.levelManager;
        foreach(LevelUI lvlUI in lvlManager.levelsUI)
        {
            // Matches either the regular level or its hardcore twin, and stops at the first
            // matching entry.
            if (lvlUI.level == this || (lvlUI.level != null && lvlUI.level.hardCoreLevel == this))
            {
                lvlUI.UpdateUI();
                return;
            }
        }
    }

    public void unlockNextLevel(bool unlockHardcore = false)
    {
        var levels = GameManager.Instance.levelManager.levels;
        for(int i=0; i<levels.Count; i++)
        {
            // The list is searched by number, not by reference, so a hardcore twin finds its
            // regular level's position. Example: for level 2 at index 1, the level at index 2 is
            // unlocked, or its twin when unlockHardcore is set; the last level unlocks nothing.
            if (levels[i].number == number)
            {
                if (i < levels.Count-1)
                {
                    Level l = levels[i+1];
                    if (unlockHardcore) l = l.hardCoreLevel;
                    // Loaded first so that a level which is already unlocked is left unchanged and
                    // not saved again.
                    l.Load();
                    if (l.unlocked) return;
                    l.unlocked = true;
                    l.Save();
                    l.updateUI();
                }
            }
        }
    }

    public override string ToString()
    {
        return ToJSON().ToString();
    }
}
