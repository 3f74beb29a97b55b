/*
 * Drives one level button on the level-selection screen, with one image holder for normal mode and
 * one for hardcore. In Awake it adds itself to the level manager's levelsUI list, which
 * MenusUIManager walks to refresh and fade every button, and OnDestroy takes it out again. It then
 * draws once and shows only the holder for the current game mode. UpdateUI resolves the Level for
 * the current mode through GetLevel, reloads its saved state, and picks the sprite, the button
 * state and the star colours. StartLevel launches the level for the current mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class LevelUI : MonoBehaviour
{
    [Header("Level")]
    public Level level;

    [Header("UI Sprites")]
    public Sprite lockedSprite;
    public Sprite unlockedSprite;
    public Sprite finishedSprite;
    public Sprite OneStarSprite;
    public Sprite TwoStarsSprite;
    public Sprite perfectSprite;

    [Header("UI Sprites Hardcore")]
    public Sprite lockedSpriteHardcore;
    public Sprite unlockedSpriteHardcore;
    public Sprite finishedSpriteHardcore;
    public Sprite OneStarSpriteHardcore;
    public Sprite TwoStarsSpriteHardcore;
    public Sprite perfectSpriteHardcore;

    [Header("UI References")]
    public Text nameText;
    /// <summary>
    /// UpdateUI indexes entries 0 to 2 directly, so the list needs at least three images: life,
    /// collectibles and enemies.
    /// </summary>
    public List<Image> stars;
    public Image imgHolder;
    public Image imgHolderHardcore;
    public Animator animator;
    public Button button;

    [Header("Stars Color")]
    public Color completedStarImg;
    public Color notCompletedStarImg;

    private int nameTextsize;
    private Button hardcoreButton;

    void Awake()
    {
        // This must be fetched before UpdateUI runs below, because UpdateUI sets this button's
        // interactable in every branch.
        hardcoreButton = imgHolderHardcore.GetComponent<Button>();

        nameTextsize = nameText.fontSize;
        // Joining levelsUI lets UpdateLevelSelectionUI refresh and fade this button whenever the
        // game mode changes.
        GameManager.Instance.levelManager.levelsUI.Add(this);
        UpdateUI();

        // Only the current mode's holder is visible, at alpha 1 while the other gets 0; both take
        // their RGB from imgHolder's colour.
        var mode = GameManager.Instance.levelManager.gameMode;
        var c = imgHolder.color;
        c.a = mode == GameMode.Normal ? 1 : 0;
        imgHolder.color = c;

        c.a = mode == GameMode.Hardcore ? 1 : 0;
        imgHolderHardcore.color = c;
    }

    public void UpdateUI()
    {
        var level = GetLevel();

        // A null result means either no level is assigned, or hardcore mode is on and the level
        // has no hardCoreLevel; the slot then shows as locked with the text "SOON" and no stars.
        if (level == null)
        {
            button.interactable = false;
            hardcoreButton.interactable = false;
            nameText.text = "SOON";
            nameText.resizeTextForBestFit = true;

            imgHolder.sprite = lockedSprite;
            imgHolderHardcore.sprite = lockedSpriteHardcore;
            foreach (var item in stars)
            {
                item.gameObject.SetActive(false);
            }
            return;
        }

        // Load runs before any read so that unlocked, finished, perfect and the star flags reflect
        // the saved state.
        level.Load();
        nameText.text = level.number.ToString();
        if (!level.unlocked)
        {
            // Only the holder that matches the level's isHardCore flag gets a new sprite; the
            // other keeps the sprite it already had.
            if (!level.isHardCore)
            {
                imgHolder.sprite = lockedSprite;
            }
            if (level.isHardCore)
            {
                imgHolderHardcore.sprite = lockedSpriteHardcore;
            }
            button.interactable = false;
            hardcoreButton.interactable = false;
            foreach (var item in stars)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            button.interactable = true;
            hardcoreButton.interactable = true;
            foreach (var item in stars)
            {
                // This turns back on any stars that an earlier locked or null pass hid.
                if (item.gameObject.activeSelf == false)
				{
                    item.gameObject.SetActive(true);
                }
            }
            // Each star shows one goal: index 0 is life, 1 is collectibles and 2 is enemies.
            stars[0].color = level.lifeStar ? completedStarImg : notCompletedStarImg;
            stars[1].color = level.collectiblesStar ? completedStarImg : notCompletedStarImg;
            stars[2].color = level.enemiesStar ? completedStarImg : notCompletedStarImg;
            // Sprite precedence is perfect, then finished by star count, then plain unlocked; a
            // finished level whose nbStars is not 0, 1 or 2 keeps its previous sprite.
            if (level.perfect)
            {
                if (!level.isHardCore)
                {
                    imgHolder.sprite = perfectSprite;

                }
                if (level.isHardCore)
                {
                    imgHolderHardcore.sprite = perfectSpriteHardcore;
                }
            }
            else if (level.finished)
            {
                if (level.nbStars == 0)
                {
                    if (!level.isHardCore)
                    {
                        imgHolder.sprite = finishedSprite;
                    }
                    if (level.isHardCore)
                    {
                        imgHolderHardcore.sprite = finishedSpriteHardcore;
                    }
                }
                else if (level.nbStars == 1)
                {
                    if (!level.isHardCore)
                    {
                        imgHolder.sprite = OneStarSprite;
                    }
                    if (level.isHardCore)
                    {
                        imgHolderHardcore.sprite = OneStarSpriteHardcore;
                    }
                }
                else if (level.nbStars == 2)
                {
                    if (!level.isHardCore)
                    {
                        imgHolder.sprite = TwoStarsSprite;
                    }
                    if (level.isHardCore)
                    {
                        imgHolderHardcore.sprite = TwoStarsSpriteHardcore;
                    }   
                }
            }
            else if(level.unlocked)
            {
                if (!level.isHardCore)
                {
                    imgHolder.sprite = unlockedSprite;
                }
                if (level.isHardCore)
                {
                    imgHolderHardcore.sprite = unlockedSpriteHardcore;
                }
            }
        }
    }

    /// <summary>
    /// This does nothing for an empty slot; otherwise it picks the level or its hardCoreLevel by
    /// the current mode and starts it with no callback.
    /// </summary>
    public void StartLevel()
    {
        if (level == null)
        {
            return;
        }

        var l = GameManager.Instance.levelManager.gameMode == GameMode.Normal ? level : level.hardCoreLevel;

        GameManager.Instance.levelManager.StartLevel(l, null, false);
    }

	/// <summary>
	/// Removing itself keeps levelsUI from holding a destroyed button when the menu walks the list.
	/// </summary>
	private void OnDestroy()
	{        
        GameManager.Instance.levelManager.levelsUI.Remove(this);
    }

	/// <summary>
	/// This keeps the label in step in the editor, using the assigned level directly without
	/// resolving the game mode; best-fit sizing applies only to the "SOON" text.
	/// </summary>
	private void OnValidate()
	{
		if (level != null)
		{
            nameText.text = level.number.ToString();
        } 
        else
		{
            nameText.text = "SOON";
        }
        nameText.resizeTextForBestFit = level == null;
    }

    public Level GetLevel()
    {
        if (level == null)
        {
            return null;
        }
        return GameManager.Instance.levelManager.gameMode == GameMode.Normal ? level : level.hardCoreLevel;
    }
}
