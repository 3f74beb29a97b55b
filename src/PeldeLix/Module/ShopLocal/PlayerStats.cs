/*
 * Keeps two JSON stat records in DataCache: the current one under saveKey and the best one under
 * saveKey plus "_Best". Each setter reads the whole record, changes one key and writes the whole
 * record back.
 */
using PeldeLix.Libs.JSON;
using PeldeLix.Module.Cache;

namespace PeldeLix.Module.ShopLocal {	
	public class PlayerStats {
		public static string saveKey = "PlayerStatsKey";
		public static string saveBestSuffix = "_Best";

		#region interface
		public static JSONObject getStats(bool best = false) {
			return DataCache.GetJSONObject(saveKey + ( best ?  saveBestSuffix : string.Empty )) ?? new JSONObject();
		}
		public static void saveStats(JSONObject stats, bool best = false) {
			DataCache.CacheJSONObject(stats, saveKey + ( best ?  saveBestSuffix : string.Empty ));
		}

		public static void setStatsValue(int val, string key, bool best = false) {
			JSONObject stats = getStats(best);
			stats[key] = new JSONNumber(val);
			saveStats(stats, best);
		}

		public static void incrementStatsValue(int val, string key, bool best = false) {
			JSONObject stats = getStats(best);
			int cur = 0;
			JSONNode node = stats[key];
			// A missing key counts as 0, so incrementing an absent key by 5 stores 5.
			if(node != null) {
				cur = node.AsInt;
			}
			stats[key] = new JSONNumber(val + cur);
			saveStats(stats, best);
		}
		#endregion
	}
}
