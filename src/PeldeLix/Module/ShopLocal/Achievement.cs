/*
 * Each asset defines one unlock condition for a linked ShopItem. The condition is either a
 * one-time flag cached in DataCache or a stat read from the player's stats JSON. getProgress feeds
 * both the percentage shown and checkUnlock, which unlocks and selects the item once the threshold
 * is met and otherwise only refreshes its UI. A static dictionary caches one-time keys in front of
 * DataCache, and marking a key stores 1 and asks ShopManager to recheck every achievement.
 */
using System.Collections.Generic;
using PeldeLix.Libs.JSON;
using PeldeLix.Module.Cache;
using UnityEngine;
using PeldeLix.Tools.Extensions;

namespace PeldeLix.Module.ShopLocal {
	[System.Serializable]
	[CreateAssetMenu(menuName = "Achievement", order = 2)]
	public class Achievement : ScriptableObject {

		[Tooltip("If used for time, it is in seconds.")]
		public int amount;
		public bool isAmountInTime;
		public string Description;
		public string category;
		public AchievementType type;

		[Header("One Time Achievement Only")]
		public string oneTimeAchievementKey;

		// Runtime only
		[HideInInspector] public ShopItem shopItem;

		private static Dictionary<string, bool> achievementsDone = new Dictionary<string, bool>();

		public int getProgress() {
			if(this.type == AchievementType.Once) {
				// Once achievements report only 0 or 1, so amount plays no part in their unlock
				// check.
				return DataCache.GetInt(oneTimeAchievementKey) == 0 ? 0 : 1;
			}else {
				// Total reads the best-stats record, other types read the current stats.
				JSONObject stats = this.type == AchievementType.Total ? getStats(true) : getStats(false);
				return stats[category] != null ? stats[category].AsInt : 0;
			}
		}

		/// <summary>
		/// The default -1 means "read current progress". For example, amount 60 with progress 45
		/// gives 0.75, and any progress above amount clamps to 1.
		/// </summary>
		public float getPercentageOfProgression(float progress = -1) {
			float cur = progress == -1 ? getProgress() : progress;
			return Mathf.Clamp( cur / amount, 0, 1);
		}
		
		public void checkUnlock() {
			if(shopItem.unlocked) return;

			int value = getProgress();
			// && binds tighter than ||, so non-Once types need value >= amount, while Once needs
			// any nonzero flag.
			if(this.type != AchievementType.Once && value >= amount || this.type == AchievementType.Once && value > 0) {
				this.shopItem.Unlock(true, true);
				this.shopItem.MarkToPlayUnlock();
			}else {
				this.shopItem.UpdateUI();
			}
		}

		public void SetShopItem(ShopItem item) {
			this.shopItem = item;
		}

		void OnValidate() {
			// Keeping amount at least 1 means the division in getPercentageOfProgression never
			// divides by zero.
			if(amount < 1) {
				amount = 1;
			}
			if(this.type == AchievementType.Once) {
				category = string.Empty;
			}
		}

		public virtual JSONObject getStats(bool bestStats) {
			return PlayerStats.getStats(bestStats);
		}

		#region Achievement Key
		public static bool checkAchievementKey(string key) {
			if(achievementsDone.ContainsKey(key)) {
				return achievementsDone[key];
			}else {
				// The first lookup is stored even when it is false, so later calls skip DataCache
				// until markAchivementKey sets the key to true.
				return  achievementsDone[key] = DataCache.GetInt(key) != 0;
			}
		}
		public static void markAchivementKey(string key) {
			if(achievementsDone.ContainsKey(key) && achievementsDone[key]) { // Already marked
				return;
			}

			DataCache.CacheValue(1,key);
			achievementsDone[key] = true;
			
			ShopManager.Instance.updateAllAchievements();
		}

		#endregion
	}
}
