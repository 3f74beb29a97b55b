/*
 * Keeps the player's level, experience and total experience in a JSON object stored in DataCache
 * under one key. The first instance to wake becomes Instance and loads the saved data. earnExp
 * applies gains, rolls levels over against the expPerLevel thresholds, reports the total and
 * saves. get, set and add read and write fields by enum name; LevelExp is worked out from the
 * table rather than stored.
 */
using System.Collections.Generic;
using PeldeLix.Libs.JSON;
using PeldeLix.Module.Cache;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerXPManager : MonoBehaviour
{
    public static PlayerXPManager Instance;
    [HideInInspector] public JSONObject json;
    public List<int> expPerLevel;
    private static string saveKey = "PlayerXPSaveKey";


    void Awake()
    {
        // Later instances return without loading; they stay alive but are not registered.
        if (Instance != null)
        {
            return;
        }

        if (!DataCache.IsInitiliazed)
            DataCache.Initialize();
        Load();
        Instance = this;
    }

    public void Save()
    {
        DataCache.CacheJSONObject(json, saveKey);
    }

    public void Load()
    {
        // A missing cache entry starts a fresh empty record, so every value reads as 0.
        json = DataCache.GetJSONObject(saveKey) ?? new JSONObject();
    }

    public void earnExp(int exp)
    {
        int currentLevel = get(PlayerXPValue.Level);
        int currentExp = get(PlayerXPValue.Exp);
        // The threshold table is indexed by level and clamped to its last entry, so levels beyond
        // the table reuse the final value. The table must be non-empty, with positive entries, or
        // this loop never ends.
        int maxExp = expPerLevel[Mathf.Min(currentLevel, expPerLevel.Count - 1)];
        currentExp += exp;
        // Worked example with table [100,200], level 0, 90 exp, and a gain of 250. The total is
        // 340, which becomes level 1 with 240, then level 2 with 40 against the clamped 200.
        // "Level1" and "Level2" are marked along the way.
        while (currentExp >= maxExp)
        {
            currentExp -= maxExp;
            currentLevel++;
            maxExp = expPerLevel[Mathf.Min(currentLevel, expPerLevel.Count - 1)];
            Achievement.markAchivementKey("Level" + currentLevel);

        }
        set(PlayerXPValue.Level, currentLevel);
        set(PlayerXPValue.Exp, currentExp);
        add(PlayerXPValue.TotalExp, exp);
        // Reported after the add, so the total already includes this gain. Saving happens once,
        // after all the fields are updated.
        GameManager.Instance.gameCenterManager.SendTotalExp(get(PlayerXPValue.TotalExp));

        Save();
    }

    public int getXpForLevel(int level)
    {
        // Uses index level+1, one above the index earnExp uses for the same level, clamped the
        // same way.
        return expPerLevel[Mathf.Min(level + 1, expPerLevel.Count - 1)];
    }

    public int get(PlayerXPValue val)
    {
        if (json == null)
            Load();
        if (val == PlayerXPValue.LevelExp)
        {
            int currentLevel = get(PlayerXPValue.Level);
            return expPerLevel[Mathf.Min(currentLevel, expPerLevel.Count - 1)];
        }

        string str = val.ToString();
        if (json.Has(str))
        {
            return json[str].AsInt;
        }
        // Fields are keyed by the enum member name; a missing key reads as 0.
        return 0;
    }

    public void set(PlayerXPValue val, int i)
    {
        if (val == PlayerXPValue.LevelExp)
            return;
        if (json == null)
            Load();
        json[val.ToString()] = new JSONNumber(i);
    }

    public void add(PlayerXPValue val, int i)
    {
        if (val == PlayerXPValue.LevelExp)
            return;
        if (json == null)
            Load();
        // Reads through get, so a field that was never set starts from 0.
        json[val.ToString()] = new JSONNumber(get(val) + i);
    }


}
