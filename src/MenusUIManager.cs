/*
 * Controls the menu scene. At Start it registers itself as GameManager.menusUiManager and sets up
 * the sound icons, the no-ads button, the shop hooks and the level-mode visuals. UpdateUI switches
 * groups of GameObjects on or off to match GameManager.status and logs the page to analytics. The
 * GoTo methods only write the status and do not call UpdateUI themselves. Purchases and rewarded
 * ads are asynchronous promises, and their callbacks update the buttons on the main thread. A
 * rewarded ad grants 500 XP, animates it, then plays the unlock animation and scrolls the shop to
 * the unlocked item. Mode switches refresh every registered LevelUI and cross-fade the mode
 * visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using PeldeLix.Module.Cache;
using PeldeLix.Module.Invoke;
using UnityEngine.UI.Extensions;
using Easings;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools.Extensions;

public class MenusUIManager : MonoBehaviour
{
    public List<GameObject> mainMenuObjects;
    public List<GameObject> endGameObjects;
    public List<GameObject> endGameLostObjects;
    public List<GameObject> endArenaObjects;
    public List<GameObject> shopObjects;
    public List<GameObject> levelSelectionObjects;
    public List<GameObject> settingsObjects;
    public GameObject shopPlayButton;
    public GameObject shopArenaPlayButton;
    public GameObject LoadingCanvas;

    public HorizontalScrollSnap shopScrollView;

    public HorizontalScrollSnap levelScrollView;    

    public Text ShopUnlockedText;
    public Text LevelUnlockedText;

    [Header("Level Selection")]
	public Button normalModeButton;
    public Button hardcoreModeButton;
    public Button normalModeButtonSelected;
    public Button hardcoreModeButtonSelected;
    public Image normalBackGround;
    public Image hardcoreBackGround;

    [Header("Shop Rewarded")]
    public PlayerXPUI shopXpUi;

    [Header("Purchases")]
	public Button BuyNoAdsButton;
    public Button RestorePruchasesButton;
    public GameObject RestorePurchasesText;
    public GameObject RestorePurchasesSuccess;
    public GameObject RestorePurchasesFail;

    [Header("Musics & Sounds")]
    public Image MusicImg;
	public Image FXImg;
    public Sprite MusicOn;
    public Sprite MusicOff;
    public Sprite FXOn;
    public Sprite FXOff;

    [Header("Unlock animations")]
	public UnlockGiftAnimationController animationController;
    public RewardedPopupController rewardedPopupController;
    public NoAdsPopupController noAdsPopupController;

    [Header("Arena Button")]
    public GameObject arenaLockedButton;
    public GameObject arenaUnlockedButton;
    public GameObject arenaLockedButtonAndroid;
    public GameObject arenaUnlockedButtonAndroid;
    public Animator arenaUnlockAnimator;

    public CollectedMoneyAnimator moneyAnimator;

    /// <summary>
    /// This holds the unlock list that shopXpUi.AnimateExp returns in the rewarded flow;
    /// ShowUnlocks reads it once the XP animation completes.
    /// </summary>
    List<int> unlocks;

    void Start()
    {
        // Registering first lets other code reach this manager before the rest of Start runs.
        GameManager.Instance.menusUiManager = this;
        UpdateUI();
        // The sound icons follow the saved settings each time the menu scene is built.
        FXImg.sprite = SoundManager.Instance.fxOn ? FXOn : FXOff;
        MusicImg.sprite = SoundManager.Instance.musicOn ? MusicOn : MusicOff;

        // An owner of no-ads never sees the purchase button.
        if (GameManager.Instance.adsManager.hasNoAds)
        {
            BuyNoAdsButton.gameObject.SetActive(false);
		}

        // ShopManager receives this scene's scroll view and unlocked-count text so it can drive
        // them.
        ShopManager.Instance.SetScrollView(shopScrollView);
        ShopManager.Instance.SetSkinsUnlockedText(ShopUnlockedText);
        // Passing true gives the mode fade a duration of 0, so the scene opens already in the
        // correct mode look.
        UpdateLevelSelectionUI(true);
    }

    public void GoToMenu()
	{
        GameManager.Instance.status = GameStatus.MainMenu;
    }

    public void GoToShop()
    {
        GameManager.Instance.status = GameStatus.Shop;
    }

    public void GoToSettings()
	{
        GameManager.Instance.status = GameStatus.Settings;
    }

    public void GoToLevelSelection()
	{
        GameManager.Instance.status = GameStatus.LevelSelection;
    }

    public void GoToShopArena()
	{
        GameManager.Instance.status = GameStatus.ShopArena;
    }

    /// <summary>
    /// Every group starts in the hide list, and the groups for the current status move to the show
    /// list. Settings also shows the main menu objects beneath it, and a status that matches no
    /// branch hides every group.
    /// </summary>
    public void UpdateUI()
    {
        var currentStatus = GameManager.Instance.status;
        GameManager.Instance.analyticsManager.ShowPage(currentStatus);

        List<List<GameObject>> objectsToShow = new List<List<GameObject>>();
        List<List<GameObject>> objectsToHide = new List<List<GameObject>>();
        objectsToHide.Add(mainMenuObjects);
        objectsToHide.Add(endGameObjects);
        objectsToHide.Add(endGameLostObjects);
        objectsToHide.Add(shopObjects);
        objectsToHide.Add(settingsObjects);
        objectsToHide.Add(levelSelectionObjects);
        objectsToHide.Add(endArenaObjects);

        if(currentStatus == GameStatus.MainMenu)
        {
            objectsToShow.Add(mainMenuObjects);
            objectsToHide.Remove(mainMenuObjects);
        }
        else if(currentStatus == GameStatus.Shop || currentStatus == GameStatus.ShopArena)
        {
            objectsToShow.Add(shopObjects);
            objectsToHide.Remove(shopObjects);

            // Togle between play & startArena button
            shopPlayButton.SetActive(currentStatus == GameStatus.Shop);
            shopArenaPlayButton.SetActive(currentStatus == GameStatus.ShopArena);
        }
        else if (currentStatus == GameStatus.Settings)
        {
            // Any result message from an earlier restore attempt is cleared each time settings
            // opens.
            RestorePurchasesSuccess.SetActive(false);
            RestorePurchasesFail.SetActive(false);
            objectsToShow.Add(settingsObjects);
            objectsToShow.Add(mainMenuObjects);
            objectsToHide.Remove(settingsObjects);
            objectsToHide.Remove(mainMenuObjects);
        }
        else if (currentStatus == GameStatus.EndGame)
        {
            objectsToShow.Add(endGameObjects);
            objectsToHide.Remove(endGameObjects);
        }
        else if (currentStatus == GameStatus.EndGameLost)
        {
            objectsToShow.Add(endGameLostObjects);
            objectsToHide.Remove(endGameLostObjects);
        }
        else if (currentStatus == GameStatus.LevelSelection)
		{
            // The unlocked count is recomputed before the screen appears, so it reflects the
            // latest progress.
            UpdateLevelCountText();
            objectsToShow.Add(levelSelectionObjects);
            objectsToHide.Remove(levelSelectionObjects);
        }
        else if (currentStatus == GameStatus.EndRound || currentStatus == GameStatus.EndArena)
        {
            objectsToShow.Add(endArenaObjects);
            objectsToHide.Remove(endArenaObjects);
        }


        // The show pass runs before the hide pass, so a GameObject listed both in a shown group
        // and in a hidden group ends up inactive.
        if (objectsToShow != null)
            foreach (List<GameObject> list in objectsToShow)
                foreach (GameObject o in list)
                    o.SetActive(true);
        foreach (List<GameObject> list in objectsToHide)
            foreach (GameObject o in list)
                o.SetActive(false);
    }

    /// <summary>
    /// This sends the same analytics page event as UpdateUI without changing any visibility.
    /// </summary>
    public void SendPageEvent()
	{
        GameManager.Instance.analyticsManager.ShowPage(GameManager.Instance.status);
    }

    public void StartLoading()
    {
        LoadingCanvas.SetActive(true);
    }

    /// <summary>
    /// When the cached flag reads 0, this counts as a first launch: the status ends at MainMenu and
    /// the first level starts straight away. The flag is set to 1 only from StartLevel's callback,
    /// so until that callback runs, each click starts the first level again. Otherwise the click
    /// just opens the shop.
    /// </summary>
    public void MainMenuPlayButtonClick()
    {
        const string FirstGameStartedKey = "FirstGameStarted";

        if (DataCache.GetInt(FirstGameStartedKey) != 0)
        {
            GoToShop();
        }
        else
        {
            GoToShop();
            GoToMenu();

            GameManager.Instance.levelManager.StartLevel(GameManager.Instance.levelManager.levels[0], () =>
            {
                DataCache.CacheValue(1, FirstGameStartedKey, -1, TIME_UNIT.Milliseconds);
            });
        }
    }

	/// <summary>
	/// Each toggle reads the new state back from SoundManager to set the icon, so the icon always
	/// follows the real setting.
	/// </summary>
	public void SwapFX()
	{
        SoundManager.Instance.swapFX();
        FXImg.sprite = SoundManager.Instance.fxOn ? FXOn : FXOff;

    }

	public void SwapMusic()
	{
        SoundManager.Instance.swapMusic();
        MusicImg.sprite = SoundManager.Instance.musicOn ? MusicOn : MusicOff;

    }

    public void ShowLeaderboards()
	{
        GameManager.Instance.gameCenterManager.ShowLeaderBoards();
    }

    public void ShowAchievements()
	{
        GameManager.Instance.gameCenterManager.ShowAchievements();
    }

    /// <summary>
    /// The button is disabled during the purchase to block repeat taps. It is enabled again on a
    /// false result or an error, and stays disabled after a successful purchase.
    /// </summary>
    public void BuyNoAds()
	{
        BuyNoAdsButton.interactable = false;

        GameManager.Instance.adsManager.buyNoAds().ThenInMainThread((b) =>
        {
            if (!b)
			{
                BuyNoAdsButton.interactable = true;
            }
        }).Catch((err) =>
        {
            BuyNoAdsButton.interactable = true;
        });
    }

	/// <summary>
	/// Any resolved result, whatever its value, shows the success message, and only a rejection
	/// shows the failure message; either way the button is enabled again.
	/// </summary>
	public void RestorePurchases()
	{
        RestorePurchasesSuccess.SetActive(false);
        RestorePurchasesFail.SetActive(false);
        RestorePruchasesButton.interactable = false;

        GameManager.Instance.adsManager.RestorePurchases().ThenInMainThread((b) =>
        {
            RestorePurchasesText.SetActive(false);
            RestorePurchasesSuccess.SetActive(true);
            RestorePurchasesFail.SetActive(false);
            RestorePruchasesButton.interactable = true;
        }).Catch((err) =>
        {
            RestorePurchasesText.SetActive(false);
            RestorePurchasesSuccess.SetActive(false);
            RestorePurchasesFail.SetActive(true);
            RestorePruchasesButton.interactable = true;
        });
	}

    /// <summary>
    /// Each level is loaded before its unlocked flag is read; with 7 of 30 levels unlocked, the
    /// text becomes "7 / 30".
    /// </summary>
    public void UpdateLevelCountText()
	{
        var allLevels = GameManager.Instance.levelManager.levels;
        var unlockedLevels = 0;

        foreach (var level in allLevels)
        {
            level.Load();
            if (level.unlocked)
                unlockedLevels++;
        }

        LevelUnlockedText.text = unlockedLevels + " / " + allLevels.Count;
    }

    /// <summary>
    /// Sounds are muted with the NoSounds snapshot before the ad. The mute is undone only inside
    /// unlocksCallback, which runs only when the ad reports a reward.
    /// </summary>
    public void WatchRewardedShop()
	{
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.changeSnapshot(SoundManager.Instance.NoSounds, 0f);
        }

        System.Action unlocksCallback = () =>
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.changeSnapshot(null, 0f);
            }

            // The 500 XP is granted first and then animated on the shop bar. AnimateExp returns
            // the unlocks it produced and calls ShowUnlocks when it finishes.
            PlayerXPManager.Instance.earnExp(500);
            unlocks = shopXpUi.AnimateExp(500, animationDuration, false, null, null, ShowUnlocks);
        };

        GameManager.Instance.adsManager.StartRewarded().ThenInMainThread((reward) =>
        {
            if (reward)
            {
                GameManager.Instance.analyticsManager.printRewarded("ShopRewardedBonus");
                unlocksCallback();
            }
        }).Catch((err) =>
        {
        });
    }

    /// <summary>
    /// Nothing happens when there are no unlocks. Otherwise, once the unlock animation ends, it
    /// looks for the achievement shop item whose key is "Level" plus the last unlock, for example
    /// "Level5" for 5. It scrolls the shop to that item's page and refreshes the arena UI 0.5
    /// seconds later. If it finds no matching item or no item UI, it stops before scrolling.
    /// </summary>
    void ShowUnlocks()
    {
        if (unlocks == null || unlocks.Count <= 0)
            return;

        var lastUnlocked = unlocks.Last();
        animationController.ShowUnlocks(unlocks, () =>
        {
            ShopItem shopItem = null;
            foreach (var s in ShopManager.Instance.shopItems)
            {
                if (s.unlockType == UnlockType.Achievement && s.achievement.oneTimeAchievementKey == "Level" + lastUnlocked)
                {
                    shopItem = s;
                    break;
                }
            }

            if (shopItem == null)
            {
                return;
            }

            var ui = shopItem.getUI();
            if (ui == null)
            {
                return;
            }

            shopScrollView.GoToScreen(ui.getPage());

            Sequence.Create()
            .AddDelay(0.5f)
            .AddMethod(() =>
            {
                ArenaState.updateUI(true);
            })
            .Run(0f);
        });
    }

    /// <summary>
    /// This duration is passed to AnimateExp for the rewarded XP animation.
    /// </summary>
    public float animationDuration = 0.2f;

    public void SetNormalMode()
	{
        SetGameMode(GameMode.Normal);
    }

    public void SetHardcoreMode()
    {
        SetGameMode(GameMode.Hardcore);
    }

    /// <summary>
    /// The mode is written before the refresh because UpdateLevelSelectionUI and each LevelUI read
    /// it back from the level manager.
    /// </summary>
    public void SetGameMode(GameMode mode)
	{
        GameManager.Instance.levelManager.gameMode = mode;

        UpdateLevelSelectionUI();
    }

    /// <summary>
    /// Each mode has a plain button and a selected button, and exactly one of each pair is active.
    /// Every LevelUI is refreshed, then two linear tweens run over 0.5 seconds, or 0 when instant.
    /// Switching to Normal takes the normal background and each imgHolder from alpha 0 to 1, and
    /// each imgHolderHardcore from 1 to 0; switching to Hardcore does the reverse.
    /// </summary>
    public void UpdateLevelSelectionUI(bool instantTransition = false)
    {
        var currentMode = GameManager.Instance.levelManager.gameMode;

        normalModeButton.gameObject.SetActive(currentMode != GameMode.Normal);
        normalModeButtonSelected.gameObject.SetActive(currentMode == GameMode.Normal);
        hardcoreModeButton.gameObject.SetActive(currentMode != GameMode.Hardcore);
        hardcoreModeButtonSelected.gameObject.SetActive(currentMode == GameMode.Hardcore);

        var levelsUi = GameManager.Instance.levelManager.levelsUI;

        foreach (var level in levelsUi)
        {
            level.UpdateUI();
        }

        var normalModeColor = normalBackGround.color;
        // The holders are tinted plain white, with only their alpha animated.
        var levelButtonColor = Color.white;

        float normalModeAlpha = currentMode == GameMode.Normal ? 1 : 0;
        float hardcoreModeAlpha = currentMode == GameMode.Normal ? 0 : 1;

        Extensions.CountTo(hardcoreModeAlpha, normalModeAlpha, instantTransition ? 0:0.5f, (val) =>
        {
            // This modifies the captured copy of the background colour, so its RGB is kept and
            // only the alpha changes.
            normalModeColor.a = val;
            normalBackGround.color = normalModeColor;

            var levelButtonColorCopy = levelButtonColor;
            levelButtonColorCopy.a = val;

            foreach (var l in levelsUi)
			{
                l.imgHolder.color = levelButtonColorCopy;
            }
        }, null, EasingFunctions.Linear);

        Extensions.CountTo(normalModeAlpha, hardcoreModeAlpha, instantTransition ? 0 : 0.5f, (val) =>
        {
            var levelButtonColorCopy = levelButtonColor;
            levelButtonColorCopy.a = val;

            foreach (var l in levelsUi)
            {
                l.imgHolderHardcore.color = levelButtonColorCopy;
            }
        }, null, EasingFunctions.Linear);
    }

    public void StartArena()
	{
        GameManager.Instance.levelManager.StartArena();
    }

    public void ContinueArena()
	{
        GameManager.Instance.levelManager.ContinueArena();
    }

    public void ReplayArena()
	{
        GameManager.Instance.levelManager.ReplayArena();
    }

    public void OpenArenaRanks()
	{
        GameManager.Instance.gameCenterManager.ShowArenaLeaderboard();
    }
}
