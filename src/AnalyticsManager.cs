/*
 * Turns game events into AnalyticsCenter events with parameter dictionaries: ad impressions, level
 * start and end, page views, shop actions, popups and experience gains. Several values are read
 * from GameManager.Instance and its level, shop and menu managers at the moment of the call, so
 * these methods expect a running game. Numeric design values are wrapped as a single float under
 * "value".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldeLix.Module;
using PeldeLix.Module.AnalyticsModule;
using PeldeLix.Module.Cache;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Services.ExternalServices.Analytics;
using UnityEngine;

public class AnalyticsManager: MonoBehaviour
{
    /// <summary>
    /// Sends two events: the generic interstitial event with parameters, and a second one whose
    /// name has the location appended, such as ":EndGame", or ":Unknown" when no location is given.
    /// The caller's dictionary is used directly and gains the Location entry, so passing one that
    /// already holds Location makes Dictionary.Add throw.
    /// </summary>
    public void printInterstitial(string location = null, Dictionary<string, object> parameters = null)
    {
        var param = parameters ?? new Dictionary<string, object>();
        if (location != null)
        {
            param.Add("Location", location);
        }
        AnalyticsCenter.SendEvent(CommonEventName.ShowInterstitial, param);
        AnalyticsCenter.SendEvent($"{CommonEventName.ShowInterstitial}:{location ?? "Unknown"}");
    }
    
    /// <summary>
    /// Same two-event pattern as printInterstitial, for rewarded impressions.
    /// </summary>
    public void printRewarded(string location = null, Dictionary<string, object> parameters = null)
    {
        var param = parameters ?? new Dictionary<string, object>();
        
        if (location != null)
        {
            param.Add("Location", location);
        }
        AnalyticsCenter.SendEvent(CommonEventName.ShowRewarded, param);
        AnalyticsCenter.SendEvent($"{CommonEventName.ShowRewarded}:{location ?? "Unknown"}");
    }

    public void StartGame(Level l)
    {
        var param = new Dictionary<string, object>();
        param.Add("progression01", "Level");
        param.Add("progression02", l.number);
        param.Add("progression03", GameManager.Instance.levelManager.gameMode.ToString()); // GameMode
        param.Add("Copter", GameManager.Instance.shopManager.playersItem.name);
        param.Add("PlayerLevel", PlayerXPManager.Instance.get(PlayerXPValue.Level));
        AnalyticsCenter.SendEvent(CommonEventName.StartGame, param);
        // Counts plays per copter per mode, for example PlayedCopter:Arena followed by the copter
        // name, with value 1.
        var eventName =
            $"PlayedCopter:{(GameManager.Instance.levelManager.currentLevel.level.isArena ? "Arena" : "Arcade")}:{ShopManager.Instance.playersItem.name}";
        AnalyticsCenter.SendEvent(eventName, new Dictionary<string, object>() {{"value", 1f}});
    }

    public void EndGame(bool success, Level l, ShopItem copter, int nbCoptersUnlocked, int levelsUnlocked, float time, int enemiesKilled, int life, int score, int totalScore = 0)
    {
        // Runs before any of the level's fields are read below.
        l.Load();
        
        var isArena = GameManager.Instance.levelManager.currentLevel.level.isArena;
        
        var param = new Dictionary<string, object>();
        param.Add("progression01", isArena ? "Arena" : "Level");
        // Arena runs report the round number in place of the level number and leave out the game
        // mode.
        param.Add("progression02", isArena ? GameManager.Instance.arenaState.roundNb : l.number);
        if(!isArena)
            param.Add("progression03", GameManager.Instance.levelManager.gameMode.ToString());// GameMode

        // A won level or any arena run reports totalScore, and a lost level reports score. A
        // failed level with score 12 and totalScore 40 therefore sends 12.
        param.Add("score", success || isArena ? totalScore : score);
        param.Add("status", success ? "success" : "fail");
        AnalyticsCenter.SendEvent(CommonEventName.EndGame, param);
        
        // Other events
        if (!isArena)
        {
            AnalyticsCenter.SendEvent("GameTime", getDictionaryForDesignEvent(time));
            AnalyticsCenter.SendEvent($"GameTimeStage{l.number}", getDictionaryForDesignEvent(time));
            
            // Keeps only the digits of the copter name, so Copter12 yields 12. A name without
            // digits gives an empty string, TryParse fails and no CopterUsed event is sent.
            var digits = new String(copter.name.Where(Char.IsDigit).ToArray());
            int index = -1;
            if (Int32.TryParse(digits, out index) && index >= 0)
            {
                AnalyticsCenter.SendEvent("CopterUsed", getDictionaryForDesignEvent(index));    
            }
            
            AnalyticsCenter.SendEvent($"DiamondsStage{l.number}", getDictionaryForDesignEvent(score));
            AnalyticsCenter.SendEvent($"LifeStage{l.number}", getDictionaryForDesignEvent(life));
            AnalyticsCenter.SendEvent($"EnemiesStage{l.number}", getDictionaryForDesignEvent(enemiesKilled));
            AnalyticsCenter.SendEvent("CoptersUnlocked", getDictionaryForDesignEvent(nbCoptersUnlocked));
            AnalyticsCenter.SendEvent("LevelsUnlocked", getDictionaryForDesignEvent(levelsUnlocked));
            AnalyticsCenter.SendEvent($"StarsStage{l.number}", getDictionaryForDesignEvent(l.nbStars));

        }
    }
    
    /// <summary>
    /// Casts so that every design value reaches analytics as a float.
    /// </summary>
    private Dictionary<string, object> getDictionaryForDesignEvent(int i)
    {
        return getDictionaryForDesignEvent((float)i);
    }
    
    private Dictionary<string, object> getDictionaryForDesignEvent(float f)
    {
        var param = new Dictionary<string, object>();
        param.Add("value", f);
        return param;
    }

    public void ShowPage(GameStatus status, Dictionary<string, object> parameters = null)
    {
        var param = parameters ?? new Dictionary<string, object>();
        param.Add("Page", status.ToString());
        // Shop pages add PageNumber and level selection adds PageIndex, both from the current
        // scroll-view page; other statuses send only Page. As in printInterstitial, a dictionary
        // passed in is modified.
        if (status == GameStatus.Shop || status == GameStatus.ShopArena)
        {
            param.Add("PageNumber", GameManager.Instance.menusUiManager.shopScrollView._currentPage);
        }
        else if (status == GameStatus.LevelSelection)
        {
            param.Add("PageIndex", GameManager.Instance.menusUiManager.levelScrollView._currentPage);
        }
        
        sendEvent("ShowPage", param);
    }

    public void SkinUnlock(ShopItem sc)
    {
        var param = new Dictionary<string, object>();
        param.Add("Copter", sc.name);
        param.Add("CoptersUnlocked", GameManager.Instance.shopManager.nbUnlocked);
        sendEvent("UnlockCopter", param);
    }

    public void ShowRatePopup()
    {
        sendEvent("ShowRatePopup", null);
    }

    public void ShowRewardedPopup(bool unlocked)
    {
        var param = new Dictionary<string,object>();
        param.Add("value", unlocked ? 1f : 0f);
        sendEvent("ShowRewardedPopup", param);
    }
    
    public void ShowInApPopup(bool bought)
    {
        var param = new Dictionary<string,object>();
        param.Add("value", bought ? 1f : 0f);
        // 1 for bought and 0 otherwise.
        sendEvent("ShowInApPopup", param);
    }

    public void BuyNoAds()
    {
        sendEvent("BuyNoAds", null);
    }

    public void SelectCopter(ShopItem item)
    {
        var param = new Dictionary<string,object>();
        param.Add("Copter", item.name);
        param.Add("CoptersUnlocked", GameManager.Instance.shopManager.nbUnlocked);
        sendEvent("SelectCopter", param);
    }

    public void EarnExp(int exp, bool isReward = false)
    {
        var param = new Dictionary<string,object>();        
        // The flag switches both the item id and the type, so end-game rewards are reported apart
        // from experience earned by score. total is the player's overall experience as
        // PlayerXPManager reports it at the time of the call.
        param.Add("itemId", isReward ? "EndGameReward" : "EndGame");
        param.Add("itemType", isReward ? "Reward" : "Score");
        param.Add("amount", (float)exp);
        param.Add("total", PlayerXPManager.Instance.get(PlayerXPValue.TotalExp));
        sendEvent(CommonEventName.EarnedExperience, param);
    }

    /// <summary>
    /// Single funnel for the events above; null parameters are passed through unchanged.
    /// </summary>
    private void sendEvent(string name, Dictionary<string, object> parameters)
    {
        AnalyticsCenter.SendEvent(name, parameters);
    }
}
