using UnityEngine;

namespace PeldeLix.Module.ShopLocal {
	public static class ShopTools {
		public static void openURL(string url) {
			Application.OpenURL(url);
		}

		/// <summary>An element counts as fully visible when it is active in the hierarchy.</summary>
		public static bool IsFullyVisible(RectTransform rectTransform) {
			return rectTransform != null && rectTransform.gameObject.activeInHierarchy;
		}
	}
}
