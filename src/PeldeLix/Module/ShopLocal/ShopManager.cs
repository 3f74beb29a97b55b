using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using PeldeLix.Module.Cache;

namespace PeldeLix.Module.ShopLocal {
	/// <summary>
	/// Base of the game's shop: holds the items, the player's selected item and the shop's UI
	/// entries. The first instance is kept; a copy arriving with a menu reload does no work.
	/// </summary>
	public class ShopManager : MonoBehaviour {
		#region Constants
		public static string UnlockedItemNotification = "UnlockedItemNotification";
		public static string selectedKey = "SelectedShopItem";
		public static string scrollviewStartingPageIndex = "ShopScrollviewStartingPageIndex";
		#endregion

		public static ShopManager Instance { get; private set; }

		#region public variables
		public List<ShopItem> shopItems = new List<ShopItem>();
		[Tooltip("Extra store products, e.g. the no-ads bundle.")]
		public List<InAppShopModule> inAppPurchases = new List<InAppShopModule>();
		#endregion
		#region public runtime variables
		[HideInInspector] public List<ShopItemUI> shopItemsUI = new List<ShopItemUI>();
		[HideInInspector] public ShopItem playersItem;
		[HideInInspector] public int nbUnlocked;
		[HideInInspector] public int newItemsToSee;
		[HideInInspector] public HorizontalScrollSnap scrollView;
		#endregion

		private Text skinsUnlockedText;

		protected virtual void Awake() {
			if(Instance == null) {
				Instance = this;
			}
		}

		/// <summary>
		/// Runs for the kept instance only. DataCache is read here, not in Awake, since it is
		/// initialised in another component's Awake.
		/// </summary>
		protected virtual void Start() {
			if(Instance != this) return;

			foreach (ShopItem item in shopItems) {
				item.Init();
			}

			// The saved name wins when that item is still unlocked; otherwise the default item.
			string selected = DataCache.GetString(selectedKey);
			playersItem = null;
			foreach (ShopItem item in shopItems) {
				if(selected != null && item.name == selected && item.unlockType != UnlockType.PremiumPack && item.isUnlocked()) {
					playersItem = item;
					break;
				}
			}
			if(playersItem == null) {
				foreach (ShopItem item in shopItems) {
					if(item.defaultItem) {
						playersItem = item;
						break;
					}
				}
			}

			nbUnlocked = 0;
			foreach (ShopItem item in shopItems) {
				if(item.unlockType != UnlockType.PremiumPack && item.isUnlocked()) {
					nbUnlocked ++;
				}
			}

			// Nothing reads IAPManager.Instance before this, so the store really initialises here.
			List<string> bundles = new List<string>();
			foreach (ShopItem item in shopItems) {
				if(item.unlockType == UnlockType.PremiumPack && !bundles.Contains(item.premiumBundleId)) {
					bundles.Add(item.premiumBundleId);
				}
			}
			ShopInApManager.Init(bundles);

			updateUnlockedBar();
			UpdateShopUI();
		}

		#region interface
		public virtual void UpdateSelectedItemUI(ShopItem sc) {
		}

		public virtual void UpdateShopNewItemFeedback(bool active) {
		}

		public void updateAllAchievements() {
			foreach (ShopItem item in shopItems) {
				if(item.unlockType == UnlockType.Achievement && item.achievement != null) {
					item.achievement.SetShopItem(item);
					item.achievement.checkUnlock();
				}
			}
		}

		public void UpdateShopUI() {
			// A copy, since an entry's update may change the list.
			foreach (ShopItemUI ui in new List<ShopItemUI>(shopItemsUI)) {
				ui.UpdateUI();
			}
			UpdateSelectedItemUI(playersItem);
			UpdateShopNewItemFeedback(newItemsToSee > 0);
		}

		/// <summary>
		/// Writes "unlocked / total", e.g. "3 / 7". PremiumPack items are not copters and are left
		/// out of both numbers.
		/// </summary>
		public void updateUnlockedBar() {
			if(skinsUnlockedText == null) return;

			int total = 0;
			foreach (ShopItem item in shopItems) {
				if(item.unlockType != UnlockType.PremiumPack) {
					total ++;
				}
			}
			skinsUnlockedText.text = nbUnlocked + " / " + total;
		}

		public void SetSkinsUnlockedText(Text text) {
			skinsUnlockedText = text;
			updateUnlockedBar();
		}

		/// <summary>
		/// Keeps the shop's scroll view and puts it on the saved page.
		/// </summary>
		public void SetScrollView(HorizontalScrollSnap scrollView) {
			this.scrollView = scrollView;
			if(scrollView == null) return;

			int page = DataCache.GetInt(scrollviewStartingPageIndex, 0);
			scrollView.StartingScreen = page;
			scrollView.JumpOnEnable = true;
			if(scrollView.gameObject.activeInHierarchy) {
				scrollView.GoToScreen(page);
			}
		}
		#endregion
	}
}
