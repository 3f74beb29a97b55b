/*
 * Publishes app shortcuts through QuickActionsPlugin and acts on the shortcut the app was opened
 * with. At Start it sets the next-level subtitles, pushes the shortcut list, then handles any
 * pending shortcut; resuming from pause handles it again. The type strings "StartNextLevel" and
 * "StartNextLevelHardcore" must match entries in the shortcuts array for either the labels or the
 * launches to work.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using PeldeLix.Module.ShopLocal;

public class QuickActionsManager : MonoBehaviour
{
    public DynamicShortcut[] shortcuts;

    void Start()
	{
        enableDynamicActions();
        HandleQuickAction();
    }

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
            HandleQuickAction();
        }
	}

    public void HandleQuickAction()
	{
        var quickAction = QuickActionsPlugin.GetShortcut();
		if (quickAction == null)
		{
            return;
		}

		if (quickAction.type == "StartNextLevel")
		{
            PlayNow(false);
        }
        else if (quickAction.type == "StartNextLevelHardcore")
        {
            PlayNow(true);
        }
    }

    public void enableDynamicActions()
	{
        var lastLevel = GameManager.Instance.levelManager.getLastUnlockedLevel(false);
        // With no unlocked level the label shows 1; otherwise it shows the last unlocked level's
        // number, so a last unlocked level of 4 gives "Level 4".
        var nextLevel = lastLevel == null ? 1 : lastLevel.number;
        UpdatePlayNowAction(nextLevel);

        var lastLevelHardcore = GameManager.Instance.levelManager.getLastUnlockedLevel(true);
        var nextLevelHardcore = lastLevelHardcore == null ? 1 : lastLevelHardcore.number;
        UpdatePlayNowHardcoreAction(nextLevelHardcore);

        // Each Update call above has already pushed the list, so this is the third push, carrying
        // both new subtitles.
        QuickActionsPlugin.SetDynamicShortcuts(shortcuts.ToList());
    }

	public void UpdatePlayNowAction(int nextLevel)
	{
        foreach (var item in shortcuts)
        {
            if (item.type == "StartNextLevel")
            {
                item.subtitle = "Level " + nextLevel;
                // Only the first shortcut with this type is renamed.
                break;
            }
        }

        QuickActionsPlugin.SetDynamicShortcuts(shortcuts.ToList());
    }

    public void UpdatePlayNowHardcoreAction(int nextLevel)
    {
        foreach (var item in shortcuts)
        {
            if (item.type == "StartNextLevelHardcore")
            {
                item.subtitle = "Level " + nextLevel;
                break;
            }
        }

        QuickActionsPlugin.SetDynamicShortcuts(shortcuts.ToList());
    }

	/// <summary>
	/// The call is ignored unless a player item is chosen and the menu scene is active. The mode is
	/// set before the level lookup, so StartLevel runs in the requested mode.
	/// </summary>
	public void PlayNow(bool hardcore)
	{
        if (ShopManager.Instance.playersItem == null)
        {
            return;
        }
        if (SceneManager.GetActiveScene().name != GameManager.Instance.menuScene)
		{
            return;
        }

        GameManager.Instance.levelManager.gameMode = hardcore ? GameMode.Hardcore : GameMode.Normal;

        var nextLevel = GameManager.Instance.levelManager.getLastUnlockedLevel(hardcore);
        GameManager.Instance.levelManager.StartLevel(nextLevel, null, false);
    }
}
