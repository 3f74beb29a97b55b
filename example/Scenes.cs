/*
 * Builds every scene of the game in code: Register gives EngineHost a name, a build index and a
 * builder for the menu, three levels and two arenas, and each builder creates its objects through
 * the Make helpers. The menu builder makes an inactive MenuRoot, whose page builders fill
 * MenusUIManager's fields, then an inactive GameManager object carrying all the managers; both are
 * handed to the SplashManager. Level and arena builders share BuildPlayScene for the camera, sound
 * players, spawn point, holders and HUD, then add UFOs, diamonds, a boss and an end zone, or arena
 * spawn spots. Private fields, and fields reached through a generic type, are filled by name with
 * Make.Set, so a field that no longer matches stops the build with MissingFieldException.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using PeldeLix.Module.ShopLocal;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Example.Make;

namespace Example
{
    /// <summary>
    /// The scenes, built in code with the objects, names, tags and references the game's code looks
    /// up (shared/WIRING.md §1). Names the commands use:
    /// - Menu: "GameManager" (all managers), "MenuRoot" (MenusUIManager) with the pages "MainMenu",
    ///   "Shop" (entries "Shop-Scout" ... with ShopItemUI), "LevelSelection" ("Level-1".."Level-3"
    ///   with LevelUI), "Settings" (SettingsManager), "EndGame" (EndGameUI), "EndGameLost",
    ///   "EndArena" (EndRoundArenaUI), and the popups "GiftPopup", "RewardedPopup", "NoAdsPopup".
    /// - Levels: "Copter(Clone)", "UFO1".."UFOn" under "Enemies", "Diamond1".. under "Collectibles",
    ///   "EndLevel" (the end zone), "Boss" in Level3, "InGameUI" (InGameUIManager, "PausePanel",
    ///   "LostCanvas"); fired missiles are "PlayerMissile(Clone)" / "EnemyMissile(Clone)".
    /// - Arenas: the same UI, "ArenaSpawner", "SpawnSpot1"/"SpawnSpot2", the timer "ArenaTimer".
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Names of the sound players each play scene creates at its root, one AudioSourcePlayer
        /// each with a placeholder clip of the same name; BuildPlayScene walks this array in order.
        /// </summary>
        static readonly string[] LevelAudio =
        {
            "WaterInAudioSource", "WaterOutAudioSource", "MissileFireAudioSource", "MissileExplosionsAudioSource",
            "BuildingsExplosionsAudioSource", "EnemyExplosionAudioSource", "CollectibleAudioSource",
        };

        /// <summary>
        /// Each call pairs a scene name with a build index and a builder; the names must match
        /// those later given to Make.Scene, as "Menu", "Arena1" and "Arena2" are in
        /// BuildGameManager.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene("Menu", 0, BuildMenu);
            // Level1 gets 2 UFOs and 3 diamonds, Level2 gets 3 UFOs and 3 diamonds, and Level3
            // gets 1 UFO, 2 diamonds and the boss.
            EngineHost.RegisterScene("Level1", 1, () => BuildLevel(2, 3, false));
            EngineHost.RegisterScene("Level2", 2, () => BuildLevel(3, 3, false));
            EngineHost.RegisterScene("Level3", 3, () => BuildLevel(1, 2, true));
            // Both arenas share one builder, so Arena1 and Arena2 hold the same layout and differ
            // only in name and index.
            EngineHost.RegisterScene("Arena1", 4, BuildArena);
            EngineHost.RegisterScene("Arena2", 5, BuildArena);
        }

        // ---------------------------------------------------------------- menu

        static void BuildMenu()
        {
            var camera = Obj("Main Camera", null, "MainCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>().loop = true; // the music

            var splash = Ui("Splash");
            // The splash's background Image sits on the splash object itself.
            var splashManager = splash.AddComponent<SplashManager>();
            splashManager.bg = splash.AddComponent<Image>();
            // The splash wakes the game manager, then the menu root. The root comes first in the
            // scene, so MenusUIManager registers (Start) before the managers' Starts use it.
            var root = Ui("MenuRoot", null, false);
            // The root, created inactive, reaches the splash here; each page builder below then
            // hangs its page under it and fills the matching MenusUIManager fields.
            splashManager.mainMenu = root;
            var menu = root.AddComponent<MenusUIManager>();
            BuildMainPage(menu, root);
            BuildShopPage(menu, root);
            BuildLevelPage(menu, root);
            BuildSettingsPage(menu, root);
            BuildEndGamePage(menu, root);
            // The lost-game list holds a single inactive text, "EndGameLost", with no component of
            // its own.
            menu.endGameLostObjects = new List<GameObject> { Txt("EndGameLost", root, "Game over", false).gameObject };
            BuildEndArenaPage(menu, root);
            // The menu's loading canvas starts inactive, unlike the in-game one, which
            // BuildInGameUI leaves active.
            menu.LoadingCanvas = Ui("Loading", root, false);
            Ui("SelectAudioPlayer", root).AddComponent<AudioSource>();
            BuildPopups(menu, root);
            var money = Ui("MoneyAnimator", root).AddComponent<CollectedMoneyAnimator>();
            // The money icon uses the diamond sprite and starts hidden.
            money.icon = Img("MoneyIcon", money.gameObject, "diamond", false).gameObject;
            menu.moneyAnimator = money;
            // The game manager is built last and handed to the splash; its object starts inactive,
            // so its managers wait for the splash to wake it.
            splashManager.gameManager = BuildGameManager();
        }

        /// <summary>The persistent "GameManager" object; PlayerXPManager first, as it initialises DataCache.</summary>
        static GameObject BuildGameManager()
        {
            var go = Obj("GameManager", null, null, false);
            // The XP table has five entries, rising from 100 to 400.
            go.AddComponent<PlayerXPManager>().expPerLevel = new List<int> { 100, 150, 200, 300, 400 };
            var gm = go.AddComponent<GameManager>();
            // Make.Scene writes SceneField's private name, so this reference reads "Menu", the
            // name the menu is registered under.
            gm.menuScene = Scene("Menu");

            // LevelManager, ShopManager and the other managers are all components on this one
            // GameManager object.
            gm.levelManager = go.AddComponent<LevelManager>();
            // A new list copied from Assets.Levels, so adding to it leaves the asset list
            // untouched.
            gm.levelManager.levels = new List<Level>(Assets.Levels);
            // levelsUI starts empty; BuildLevelButton does not add its LevelUI to it.
            gm.levelManager.levelsUI = new List<LevelUI>();
            gm.levelManager.arenaLevel = Assets.ArenaLevel;
            // The two references name the scenes Register adds at indices 4 and 5.
            gm.levelManager.arenaScenes = new[] { Scene("Arena1"), Scene("Arena2") };

            gm.shopManager = go.AddComponent<ShopManager>();
            // Copied from Assets.Copters, the list BuildShopPage pages through, so shop entries
            // and the shop manager see the same items in the same order.
            gm.shopManager.shopItems = new List<ShopItem>(Assets.Copters);
            // One in-app product: the no-ads bundle, sold as NonConsumable.
            gm.shopManager.inAppPurchases = new List<InAppShopModule>
            {
                new InAppShopModule { bundle = AdsManager.noAdsBundle, type = ProductType.NonConsumable },
            };

            gm.soundManager = BuildSoundManager(go);
            gm.analyticsManager = go.AddComponent<AnalyticsManager>();
            gm.adsManager = go.AddComponent<AdsManager>();
            // The second finished game's slot is the centre's first interstitial: shown.
            gm.adsManager.adOnFirstGame = true;
            // The display sequence has five entries, starting with None.
            gm.adsManager.displays = new[]
            {
                DisplayType.None, DisplayType.Interstitial, DisplayType.PopupRate, DisplayType.PopupNoAds, DisplayType.PopupRewardedCopter,
            };
            // The game center manager gets the LevelManager created above rather than one of its
            // own.
            gm.gameCenterManager = go.AddComponent<GameCenterManager>();
            gm.gameCenterManager.levelManager = gm.levelManager;
            gm.gameCenterManager.levelsToMarkAsFinished = new[] { 1, 2, 3 };
            gm.gameCenterManager.coptersUnlockedAchievementsNumbers = new[] { 2, 4, 6 };
            gm.arenaState = go.AddComponent<ArenaState>();
            // Three round XP values: 50, 75 and 100.
            gm.arenaState.roundExp = new List<int> { 50, 75, 100 };
            // Two shortcuts, told apart by their type strings, one for normal and one for hardcore
            // play.
            go.AddComponent<QuickActionsManager>().shortcuts = new[]
            {
                new DynamicShortcut { type = "StartNextLevel", title = "Play" },
                new DynamicShortcut { type = "StartNextLevelHardcore", title = "Play hardcore" },
            };
            return go;
        }

        static SoundManager BuildSoundManager(GameObject go)
        {
            var sound = go.AddComponent<SoundManager>();
            var mixer = new AudioMixer("Mixer");
            // All five groups come from the one mixer named "Mixer".
            sound.masterGroup = new AudioMixerGroup(mixer, "Master");
            sound.musicGroup = new AudioMixerGroup(mixer, "Music");
            sound.fxGroup = new AudioMixerGroup(mixer, "FX");
            sound.jingleGroup = new AudioMixerGroup(mixer, "Jingle");
            sound.pauseGroup = new AudioMixerGroup(mixer, "Pause");
            // Each name is both the snapshot's name and the SoundManager field it fills; Set
            // reaches private fields, and a name with no matching field throws
            // MissingFieldException and stops the menu build.
            foreach (string name in new[] { "AllSounds", "NoSounds", "FxOnly", "MusicOnly", "JingleOnly", "PausedAllSounds", "PausedFxOnly", "PausedMusicOnly" })
                Set(sound, name, new AudioMixerSnapshot(mixer, name));
            // Both music clips are 60 long, so the in-game start times 0 and 20 fall inside the
            // clip.
            sound.homeMusic = Clip("home-music", 60);
            sound.inGameMusic = Clip("ingame-music", 60);
            sound.inGameMusicStartingTimes = new[] { 0f, 20f };
            // The jingle source is a child object, "JingleAudioSource", under GameManager.
            sound.jingleAudioSource = Obj("JingleAudioSource", go).AddComponent<AudioSource>();
            // One win jingle and one lose jingle, each of length 2.
            sound.winJingles = new[] { Clip("win-jingle", 2) };
            sound.lostJingles = new[] { Clip("lose-jingle", 2) };
            return sound;
        }

        static void BuildMainPage(MenusUIManager menu, GameObject root)
        {
            // Unlike the other pages, the main page starts active.
            var page = Ui("MainMenu", root);
            menu.mainMenuObjects = new List<GameObject> { page };
            // These six buttons keep no reference anywhere; Btn names each button's Image sprite
            // after the button.
            foreach (string name in new[] { "PlayButton", "ShopButton", "LevelsButton", "SettingsButton", "LeaderboardsButton", "AchievementsButton" })
                Btn(name, page);
            menu.BuyNoAdsButton = Btn("NoAdsButton", page);
            // Btn gave the button a sprite named "MusicButton"; it is replaced by "music-on", the
            // same name as MusicOn below, and FXButton likewise gets "fx-on".
            menu.MusicImg = Btn("MusicButton", page).GetComponent<Image>();
            menu.MusicImg.sprite = Sprite("music-on");
            menu.FXImg = Btn("FXButton", page).GetComponent<Image>();
            menu.FXImg.sprite = Sprite("fx-on");
            // Each Sprite call makes a new named sprite, so these four are separate objects from
            // the button sprites above even where the names match.
            menu.MusicOn = Sprite("music-on");
            menu.MusicOff = Sprite("music-off");
            menu.FXOn = Sprite("fx-on");
            menu.FXOff = Sprite("fx-off");
            // The locked arena button starts visible and the unlocked one hidden; ArenaUnlockClip
            // on the locked button holds both the animator and the unlocked button.
            menu.arenaLockedButton = Btn("ArenaLocked", page).gameObject;
            menu.arenaUnlockAnimator = menu.arenaLockedButton.AddComponent<Animator>();
            menu.arenaUnlockAnimator.enabled = false; // ArenaState enables it to play the unlock
            menu.arenaUnlockedButton = Btn("ArenaUnlocked", page, false).gameObject;
            var unlockClip = menu.arenaLockedButton.AddComponent<ArenaUnlockClip>();
            unlockClip.animator = menu.arenaUnlockAnimator;
            unlockClip.unlockedButton = menu.arenaUnlockedButton;
        }

        static void BuildShopPage(MenusUIManager menu, GameObject root)
        {
            // The shop page starts inactive, like each page other than the main one.
            var page = Ui("Shop", root, false);
            menu.shopObjects = new List<GameObject> { page };
            var pages = new List<GameObject>();
            var scroll = BuildScroll("Shop", page);
            for (int i = 0; i < Assets.Copters.Count; i++)
            {
                // Every fourth copter opens a new page, numbered from 1: with 6 copters, indices 0
                // to 3 go to ShopPage1 and 4 to 5 to ShopPage2. Index 0 always opens a page first,
                // so the last page exists when an entry is added; with no copters the loop never
                // runs and ChildObjects becomes an empty array.
                if (i % 4 == 0) pages.Add(Ui("ShopPage" + (pages.Count + 1), scroll.gameObject));
                BuildShopEntry(Assets.Copters[i], pages[pages.Count - 1]);
            }
            // The scroll view pages through exactly the pages built here, in order.
            scroll.ChildObjects = pages.ToArray();
            menu.shopScrollView = scroll;
            menu.shopPlayButton = Btn("ShopPlay", page).gameObject;
            menu.shopArenaPlayButton = Btn("ShopArenaPlay", page).gameObject;
            menu.ShopUnlockedText = Txt("ShopUnlocked", page);
            menu.shopXpUi = BuildXpUi("ShopXP", page);
            // ShopRewarded and ShopBack keep no reference; the page only holds them.
            Btn("ShopRewarded", page);
            Btn("ShopBack", page); // MenusUIManager.GoToMenu, for the shop and the arena's shop
        }

        static void BuildShopEntry(ShopItem item, GameObject page)
        {
            // Entry names follow the copter's name, so a copter named Scout gives "Shop-Scout",
            // "Shop-Scout-State", "Shop-Scout-Selected" and so on.
            string name = "Shop-" + item.name;
            // No sprite name is passed, so the entry's Image starts without a sprite.
            var image = Img(name, page);
            image.gameObject.AddComponent<Button>();
            var ui = image.gameObject.AddComponent<ShopItemUI>();
            ui.shopItem = item;
            ui.itemImage = image;
            ui.stateText = Txt(name + "-State", image.gameObject);
            // The selected and locked markers start hidden.
            ui.selectedObject = Ui(name + "-Selected", image.gameObject, false);
            ui.lockedObject = Ui(name + "-Locked", image.gameObject, false);
            // Only premium-pack copters get a price text; for the others PremiumPackPriceText
            // stays unset.
            if (item.unlockType == UnlockType.PremiumPack)
                ui.PremiumPackPriceText = Txt(name + "-Price", image.gameObject);
        }

        /// <summary>
        /// A paged scroll view with its arrows under it (they press its PreviousScreen/NextScreen),
        /// wired to refresh them on each page change.
        /// </summary>
        static HorizontalScrollSnap BuildScroll(string name, GameObject parent)
        {
            // The view's object is named after the prefix, as "ShopScroll" or "LevelScroll".
            var go = Ui(name + "Scroll", parent);
            var scroll = go.AddComponent<HorizontalScrollSnap>();
            // The arrow buttons are children of the scroll view's own object.
            scroll.PrevButton = Btn(name + "Prev", go).gameObject;
            scroll.NextButton = Btn(name + "Next", go).gameObject;
            var arrows = go.AddComponent<ScrollArrowHandler>();
            // The lambda drops the page argument; every page change calls HandleArrows on the
            // handler added to the same object.
            scroll.OnSelectionPageChangedEvent += page => arrows.HandleArrows();
            return scroll;
        }

        static void BuildLevelPage(MenusUIManager menu, GameObject root)
        {
            var page = Ui("LevelSelection", root, false);
            menu.levelSelectionObjects = new List<GameObject> { page };
            var scroll = BuildScroll("Level", page);
            // Unlike the shop, all levels share one page, LevelPage1, however many there are.
            var levelPage = Ui("LevelPage1", scroll.gameObject);
            scroll.ChildObjects = new[] { levelPage };
            menu.levelScrollView = scroll;
            // One button per level, in Assets.Levels order.
            foreach (Level level in Assets.Levels)
                BuildLevelButton(level, levelPage);
            menu.LevelUnlockedText = Txt("LevelsUnlocked", page);
            // Normal and hardcore mode buttons, each with a separate selected variant, followed by
            // one background image per mode.
            menu.normalModeButton = Btn("NormalMode", page);
            menu.hardcoreModeButton = Btn("HardcoreMode", page);
            menu.normalModeButtonSelected = Btn("NormalModeSelected", page);
            menu.hardcoreModeButtonSelected = Btn("HardcoreModeSelected", page);
            menu.normalBackGround = Img("NormalBackground", page, "normal-bg");
            menu.hardcoreBackGround = Img("HardcoreBackground", page, "hardcore-bg");
            Btn("LevelsBack", page); // MenusUIManager.GoToMenu
        }

        static void BuildLevelButton(Level level, GameObject page)
        {
            // Names come from the level number: level 2 gives "Level-2", "Level-2-Hardcore",
            // "Level-2-Name", "Level-2-Star1" and so on.
            string name = "Level-" + level.number;
            var image = Img(name, page);
            var ui = image.gameObject.AddComponent<LevelUI>();
            ui.level = level;
            ui.imgHolder = image;
            ui.button = image.gameObject.AddComponent<Button>();
            // The hardcore image is a child of the normal one and gets its own Button, which
            // LevelUI does not hold.
            ui.imgHolderHardcore = Img(name + "-Hardcore", image.gameObject);
            ui.imgHolderHardcore.gameObject.AddComponent<Button>();
            ui.nameText = Txt(name + "-Name", image.gameObject);
            ui.stars = new List<Image>();
            // Three star images, all starting on the "star" sprite.
            for (int i = 1; i <= 3; i++)
                ui.stars.Add(Img(name + "-Star" + i, image.gameObject, "star"));
            // Six sprite fields, each with a hardcore twin; the field name minus "Sprite" gives
            // the sprite name. For "lockedSprite" that is "level-locked", and
            // "lockedSpriteHardcore" gets "level-locked-hardcore"; "OneStarSprite" gives
            // "level-OneStar". A LevelUI without any one of these twelve fields throws
            // MissingFieldException.
            foreach (string sprite in new[] { "lockedSprite", "unlockedSprite", "finishedSprite", "OneStarSprite", "TwoStarsSprite", "perfectSprite" })
            {
                Set(ui, sprite, Sprite("level-" + sprite.Replace("Sprite", "")));
                Set(ui, sprite + "Hardcore", Sprite("level-" + sprite.Replace("Sprite", "") + "-hardcore"));
            }
            // Star colours: yellow for completed, gray for not.
            ui.completedStarImg = Color.yellow;
            ui.notCompletedStarImg = Color.gray;
        }

        static void BuildSettingsPage(MenusUIManager menu, GameObject root)
        {
            var page = Ui("Settings", root, false);
            menu.settingsObjects = new List<GameObject> { page };
            // SettingsManager and its Animator sit on the page object itself.
            var settings = page.AddComponent<SettingsManager>();
            settings.animator = page.AddComponent<Animator>();
            settings.BG = Img("SettingsBG", page, "settings-bg").gameObject;
            menu.RestorePruchasesButton = Btn("RestorePurchases", page);
            menu.RestorePurchasesText = Txt("RestoreText", page, "Restore purchases").gameObject;
            // The restore result texts start hidden, while the plain restore label shows.
            menu.RestorePurchasesSuccess = Txt("RestoreSuccess", page, "Purchases restored", false).gameObject;
            menu.RestorePurchasesFail = Txt("RestoreFail", page, "Restore failed", false).gameObject;
            Btn("SettingsBack", page); // SettingsManager.GoToMenu
        }

        /// <summary>An XP bar: the fill sits in a holder, the target of the money animation.</summary>
        static PlayerXPUI BuildXpUi(string name, GameObject parent)
        {
            var go = Ui(name, parent);
            go.AddComponent<AudioSource>();
            var xp = go.AddComponent<PlayerXPUI>();
            // The fill Image sits inside a "Bar" holder under the XP root, as "ShopXPFill" inside
            // "ShopXPBar".
            xp.expProgression = Img(name + "Fill", Ui(name + "Bar", go), "xp-bar");
            // The four TextMeshPro labels share the name prefix, so the shop, end-game and arena
            // bars never clash by name.
            xp.currentExpText = Tmp(name + "Exp", go);
            xp.requiredExpText = Tmp(name + "Required", go);
            xp.levelText = Tmp(name + "Level", go);
            xp.nextLevelText = Tmp(name + "NextLevel", go);
            // The gift icon starts visible.
            xp.giftGameObject = Img(name + "Gift", go, "gift").gameObject;
            return xp;
        }

        static void BuildEndGamePage(MenusUIManager menu, GameObject root)
        {
            var page = Ui("EndGame", root, false);
            menu.endGameObjects = new List<GameObject> { page };
            // EndGameUI and its AudioSource live on the page object.
            var end = page.AddComponent<EndGameUI>();
            end.audioSource = page.AddComponent<AudioSource>();
            end.stageNumberText = Tmp("EndStage", page);
            end.hardCoreBackground = Img("EndHardcoreBackground", page, "hardcore-bg").gameObject;
            end.scoreText = Tmp("EndScore", page);
            end.bestScoreText = Tmp("EndBestScore", page);
            end.completedStarColor = Color.yellow;
            end.notCompletedStarColor = Color.gray;
            foreach (string star in new[] { "life", "diamonds", "enemies" })
            {
                // Each stat gets three objects, set into private fields by name. For "life", title
                // becomes "Life", so EndLifeStar fills lifeStar, EndLifePercent fills
                // lifePercentageText and EndLifeBonus fills lifeEarnedDiamondsText.
                string title = char.ToUpper(star[0]) + star.Substring(1);
                Set(end, star + "Star", Img("End" + title + "Star", page, "star"));
                Set(end, star + "PercentageText", Tmp("End" + title + "Percent", page));
                Set(end, star + "EarnedDiamondsText", Tmp("End" + title + "Bonus", page));
            }
            end.xpUI = BuildXpUi("EndXP", page);
            // An empty particle array rather than null.
            end.collectibleShowerPS = new ParticleSystem[0];
            end.blingBling = Ui("EndBling", page);
            // Buttons in the order Next, Restart, Shop, Home; the X2 button is held apart and the
            // leaderboard button keeps no reference.
            end.buttons = new List<Button> { Btn("EndNext", page), Btn("EndRestart", page), Btn("EndShop", page), Btn("EndHome", page) };
            end.x2Diamonds = Btn("EndX2", page);
            Btn("EndLeaderboard", page);
        }

        /// <summary>The arena round's end screen: it must start inactive (its Start has no status check).</summary>
        static void BuildEndArenaPage(MenusUIManager menu, GameObject root)
        {
            var page = Ui("EndArena", root, false);
            menu.endArenaObjects = new List<GameObject> { page };
            var end = page.AddComponent<EndRoundArenaUI>();
            end.audioSource = page.AddComponent<AudioSource>();
            // Five hearts, the same count Hearts builds for the HUD, all starting on heart-full.
            end.hearts = new Image[5];
            for (int i = 0; i < 5; i++)
                end.hearts[i] = Img("ArenaEndHeart" + (i + 1), page, "heart-full");
            end.heartImg = Sprite("heart-full");
            end.heartLostImg = Sprite("heart-lost");
            end.killedText = Tmp("ArenaKilled", page);
            end.killedImage = Img("ArenaKilledIcon", page, "alien");
            end.roundText = Tmp("ArenaRound", page);
            end.roundExpText = Tmp("ArenaRoundXP", page);
            end.finishedTextColor = Color.yellow;
            end.notFinishedTextColor = Color.gray;
            end.scoreText = Tmp("ArenaScore", page);
            end.bestScoreText = Tmp("ArenaBestScore", page);
            end.xpUI = BuildXpUi("ArenaXP", page);
            end.collectibleShowerPS = new ParticleSystem[0];
            end.blingBling = Ui("ArenaBling", page);
            end.EarnHeartButton = Btn("EarnHeart", page);
            end.EarnHeartButton.gameObject.AddComponent<Animator>();
            // endArenaButtons leaves out Next, while allButtons holds all three.
            Button next = Btn("ArenaNext", page), restart = Btn("ArenaRestart", page), home = Btn("ArenaHome", page);
            end.endArenaButtons = new[] { restart, home };
            end.allButtons = new[] { next, restart, home };
            // ArenaRanks keeps no reference.
            Btn("ArenaRanks", page);
        }

        static void BuildPopups(MenusUIManager menu, GameObject root)
        {
            menu.animationController = BuildGiftPopup<UnlockGiftAnimationController>("GiftPopup", root);
            // The gift button is made after the popup so it sits under the controller's object.
            Btn("GiftButton", menu.animationController.gameObject);

            menu.rewardedPopupController = BuildGiftPopup<RewardedPopupController>("RewardedPopup", root);
            var rewarded = menu.rewardedPopupController.gameObject;
            // The rewarded popup adds a remaining-videos text and two buttons to the shared gift
            // fields.
            menu.rewardedPopupController.remainingVideosText = Tmp("RewardedRemaining", rewarded);
            Btn("RewardedWatch", rewarded);
            Btn("RewardedClose", rewarded);

            // The no-ads popup is wired by hand rather than through BuildGiftPopup: it takes
            // appear and disappear clips but no open clip, confetti or item images.
            var noAds = Ui("NoAdsPopup", root);
            var noAdsController = noAds.AddComponent<NoAdsPopupController>();
            noAdsController.animator = noAds.AddComponent<Animator>();
            // Its sound player is named "NoAdsSound", with a placeholder clip of that name.
            noAdsController.giftPlayer = Player("NoAdsSound", noAds);
            noAdsController.giftAppear = Clip("gift-appear");
            noAdsController.giftDisappear = Clip("gift-disappear");
            noAdsController.priceText = Tmp("NoAdsPrice", noAds);
            Btn("NoAdsBuy", noAds);
            Btn("NoAdsClose", noAds);
            menu.noAdsPopupController = noAdsController;
        }

        /// <summary>The gift and rewarded popups: their shared fields have the same names on both classes.</summary>
        static T BuildGiftPopup<T>(string name, GameObject root) where T : MonoBehaviour
        {
            var go = Ui(name, root);
            var popup = go.AddComponent<T>();
            // Every field is set by name because T is known only as a MonoBehaviour; if either
            // controller class lacks one of these nine fields, Set throws MissingFieldException.
            Set(popup, "unlockedGiftAnimator", go.AddComponent<Animator>());
            Set(popup, "unlockedItemImage", Img(name + "Item", go));
            Set(popup, "unlockedItemGreyImage", Img(name + "ItemGrey", go));
            Set(popup, "unlockedItemWeaponImage", Img(name + "Weapon", go));
            // The player name gets a "Sound" suffix, giving "GiftPopupSound" or
            // "RewardedPopupSound".
            Set(popup, "giftPlayer", Player(name + "Sound", go));
            Set(popup, "giftAppear", Clip("gift-appear"));
            Set(popup, "giftDisappear", Clip("gift-disappear"));
            Set(popup, "giftOpen", Clip("gift-open"));
            Set(popup, "confettis", new ParticleSystem[0]);
            return popup;
        }

        // ---------------------------------------------------------------- levels and arenas

        /// <summary>What every level and arena scene holds; returns the "Enemies" and "Collectibles" holders.</summary>
        static (GameObject enemies, GameObject collectibles) BuildPlayScene(bool arena)
        {
            var camera = Obj("Main Camera", null, "MainCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>().loop = true; // the music
            // Play-scene cameras add the three ProCamera2D components, which the menu camera
            // lacks.
            camera.AddComponent<ProCamera2D>();
            camera.AddComponent<ProCamera2DShake>();
            camera.AddComponent<ProCamera2DCinematics>();
            // Seven root-level sound players, one per LevelAudio name.
            foreach (string name in LevelAudio)
                Player(name);
            // The spawn point sits at (-5, 2).
            Obj("Spawn").At(-5, 2);
            var enemies = Obj("Enemies");
            var collectibles = Obj("Collectibles");
            // EnemiesPaths starts empty.
            Obj("EnemiesPaths");
            // The arena flag only decides whether the timer text gets an ArenaTimer.
            BuildInGameUI(arena);
            return (enemies, collectibles);
        }

        static void BuildLevel(int ufos, int diamonds, bool boss)
        {
            // Levels keep the two holders to parent UFOs and diamonds.
            var (enemies, collectibles) = BuildPlayScene(false);
            for (int i = 1; i <= ufos; i++)
            {
                // Each UFO is a copy of Assets.Enemy under Enemies at x = 10i, y = 4, renamed from
                // its clone name; Assets.Enemy must carry a UFOMover for the path step. In Level2,
                // UFO3 lands at (30, 4) with path points at (30, 2) and (30, 6).
                var ufo = Object.Instantiate(Assets.Enemy, enemies.transform).At(10 * i, 4);
                ufo.name = "UFO" + i;
                // Path points tagged EnemyPath; the level moves them under "EnemiesPaths".
                ufo.GetComponent<UFOMover>().pathsPositions = new List<Transform>
                {
                    Obj(ufo.name + "-Path1", ufo, "EnemyPath").At(10 * i, 2).transform,
                    Obj(ufo.name + "-Path2", ufo, "EnemyPath").At(10 * i, 6).transform,
                };
            }
            // Diamonds sit 5 apart on y = 0: Level1's three are at x = 5, 10 and 15.
            for (int i = 1; i <= diamonds; i++)
                Object.Instantiate(Assets.Diamond, collectibles.transform).At(5 * i, 0).name = "Diamond" + i;
            // Only Level3 builds the boss.
            if (boss)
                BuildBoss(enemies);
            // The end zone is a trigger box at (60, 0), further right than any UFO (at most x =
            // 30) or the boss (x = 40).
            Box(Obj("EndLevel", null, "EndLevel").At(60, 0), true);
        }

        static void BuildArena()
        {
            // The arena places no UFOs or diamonds, so the returned holders are dropped.
            BuildPlayScene(true);
            Obj("ArenaSpawner").AddComponent<ArenaSpawner>().arenaVars = Assets.ArenaVars;
            for (int i = 1; i <= 2; i++)
            {
                // Spot 1 sits at (-15, 5) and spot 2 at (15, 5).
                var spot = Obj("SpawnSpot" + i).At(-15 + 30 * (i - 1), 5);
                var positions = new List<Transform>();
                // Three positions per spot, 4 apart in x and rising in y: spot 1 gets (-11, 4),
                // (-7, 5) and (-3, 6); spot 2 gets (19, 4), (23, 5) and (27, 6).
                for (int p = 1; p <= 3; p++)
                    positions.Add(Obj(spot.name + "-Pos" + p, spot).At(-15 + 30 * (i - 1) + 4 * p, 3 + p).transform);
                spot.AddComponent<ArenaSpawnSpot>().positions = positions;
            }
        }

        /// <summary>Level 3's boss: its aliens are thrown out on death, and it wins the level.</summary>
        static void BuildBoss(GameObject enemies)
        {
            // The boss is tagged Enemy and placed under Enemies at (40, 5).
            var go = Obj("Boss", enemies, "Enemy").At(40, 5);
            var sr = Sprited(go, "boss");
            // A body with gravity scale 0 and a solid, non-trigger box.
            var rb = Body(go);
            Box(go);
            var boss = go.AddComponent<BossAnimationController>();
            // The boss starts with 30 life.
            boss.life = 30;
            boss.rb = rb;
            boss.lifeBar = Img("BossLifeBar", go, "boss-life");
            // The explosion object starts hidden.
            boss.explosion = Obj("BossExplosion", go, null, false);
            boss.flickerMaterial = new Material("boss-flicker");
            // One animated alien, "BossAlien", plus two switched-off copies named BossAlien1 and
            // BossAlien2 below; all three are children of the boss.
            var alien = Obj("BossAlien", go);
            Sprited(alien, "boss-alien");
            boss.aliensAnimators = new List<Animator> { alien.AddComponent<Animator>() };
            boss.aliensToSpawn = new List<GameObject>();
            for (int i = 1; i <= 2; i++)
            {
                // Copies of Assets.ExplodedAlien, renamed and switched off before they join
                // aliensToSpawn.
                var thrown = Object.Instantiate(Assets.ExplodedAlien, go.transform);
                thrown.name = "BossAlien" + i;
                thrown.SetActive(false);
                boss.aliensToSpawn.Add(thrown);
            }
            boss.aliveAliensScreamSource = Obj("BossScream", go).AddComponent<AudioSource>();
            boss.hitAudioPlayer = Player("BossHit", go);
            boss.ambientAudioPlayer = Player("BossAmbient", go);
            // The explosion sound's object starts inactive and holds a clip of length 2.
            boss.explosionSource = Obj("BossExplosionSound", go, null, false).AddComponent<AudioSource>();
            boss.explosionSource.clip = Clip("boss-explosion", 2);
        }

        /// <summary>"InGameUI": the HUD of levels and arenas (the arena part is switched on by InGameUIManager).</summary>
        static void BuildInGameUI(bool arena)
        {
            var root = Ui("InGameUI");
            var ui = root.AddComponent<InGameUIManager>();
            ui.standardUI = Ui("StandardUI", root);
            // The standard HUD counters all start at "0".
            ui.enemiesCountText = Tmp("EnemiesCount", ui.standardUI, "0");
            ui.enemiesTotalText = Tmp("EnemiesTotal", ui.standardUI, "0");
            ui.collectiblesCountText = Tmp("DiamondsCount", ui.standardUI, "0");
            ui.collectiblesTotalText = Tmp("DiamondsTotal", ui.standardUI, "0");
            // Heart1 to Heart5, all starting full; heartFull and heartLost hold the two heart
            // sprites.
            ui.hearts = Hearts("Heart", ui.standardUI);
            ui.heartFull = Sprite("heart-full");
            ui.heartLost = Sprite("heart-lost");

            // The arena part starts hidden in every play scene; ArenaTimer is added only in
            // arenas, so in levels the timer text has no timer component.
            ui.arenaUI = Ui("ArenaUI", root, false);
            ui.timeTextArena = Tmp("ArenaTimer", ui.arenaUI);
            if (arena)
                ui.timeTextArena.gameObject.AddComponent<ArenaTimer>();
            // The end-time and round texts start hidden.
            ui.endTimeTextArena = Tmp("ArenaEndTime", ui.arenaUI, "", false);
            ui.endTimeTextArena.gameObject.AddComponent<Animator>();
            ui.startRoundTextArena = Tmp("RoundText", ui.arenaUI, "", false);
            ui.diamondsTextArena = Tmp("ArenaDiamonds", ui.arenaUI, "0");
            ui.heartsArena = Hearts("ArenaHeart", ui.arenaUI);

            ui.joystick = Img("Joystick", root, "joystick").gameObject;
            // The joystick carries JoystickFinger.
            ui.joystick.AddComponent<JoystickFinger>();
            ui.fireButton = Btn("FireButton", root).gameObject;
            ui.tutoArrows = Img("TutoArrows", root, "tuto-arrows", false).gameObject;
            // Both hit flashes start hidden, and hitColor is red.
            ui.copterHitFeedbackRed = Img("HitRed", root, "hit-red", false).gameObject;
            ui.copterHitFeedbackWhite = Img("HitWhite", root, "hit-white", false).gameObject;
            ui.hitColor = Color.red;

            ui.pauseButton = Btn("PauseButton", root);
            // The pause panel starts active, with its Animator on the panel itself.
            var pause = Ui("PausePanel", root);
            ui.pauseAnimator = pause.AddComponent<Animator>();
            ui.pauseMusicButtonImg = Btn("PauseMusic", pause).GetComponent<Image>();
            ui.pauseFXButtonImg = Btn("PauseFX", pause).GetComponent<Image>();
            ui.homeButton = Btn("PauseHome", pause);
            ui.replayButton = Btn("PauseReplay", pause);
            Btn("PauseResume", pause); // InGameUIManager.Unpause
            ui.CurrentLevelText = Tmp("PauseLevel", pause);
            ui.MusicOnSprite = Sprite("music-on");
            ui.MusicOffSprite = Sprite("music-off");
            ui.FXOnSprite = Sprite("fx-on");
            ui.FXOffSprite = Sprite("fx-off");
            ui.swooshPlayer = Player("Swoosh", root);
            ui.swooshIn = Clip("swoosh-in");
            ui.swooshOut = Clip("swoosh-out");

            // The lost canvas starts hidden and holds two buttons that keep no reference.
            ui.LostCanvas = Ui("LostCanvas", root, false);
            Btn("LostHome", ui.LostCanvas);
            Btn("LostRestart", ui.LostCanvas);
            // The in-game loading canvas is a RawImage and starts active, with an alien image and
            // a "Loading" text under it.
            ui.LoadingCanvas = Ui("Loading", root).AddComponent<RawImage>();
            ui.LoadingAlien = Img("LoadingAlien", ui.LoadingCanvas.gameObject, "alien");
            ui.LoadingText = Tmp("LoadingText", ui.LoadingCanvas.gameObject, "Loading");
            ui.fadeDelay = 0.3f;
            ui.fadeDuration = 0.5f;
        }

        static List<Image> Hearts(string name, GameObject parent)
        {
            // Always five hearts with a 1-based suffix: the prefix "ArenaHeart" gives ArenaHeart1
            // to ArenaHeart5, each starting on the heart-full sprite.
            var hearts = new List<Image>();
            for (int i = 1; i <= 5; i++)
                hearts.Add(Img(name + i, parent, "heart-full"));
            return hearts;
        }
    }
}
