/*
 * Shows one shop item's state and forwards taps to it. On enable and on Start the entry adds
 * itself to ShopManager.Instance.shopItemsUI and refreshes; when destroyed it removes itself.
 * UpdateUI chooses a display type: the player's item first, then unlocked non-PremiumPack items,
 * else by unlock type. setUIType then switches the selected and locked objects and fills the
 * image, price and state text. getPage finds which scroll view page holds the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace PeldeLix.Module.ShopLocal {
	/// <summary>
	/// One shop entry. It registers itself with the shop once the shop exists, and shows its
	/// item's state through its texts and the objects it switches on and off.
	/// </summary>
	public class ShopItemUI : MonoBehaviour {
		#region public variables
		public ShopItem shopItem;
		[Header("Optional UI")]
		[Tooltip("Shows the state: selected, unlocked, or how it unlocks.")]
		public Text stateText;
		public Image itemImage;
		[Tooltip("Active when this entry's item is the player's item.")]
		public GameObject selectedObject;
		[Tooltip("Active while this entry's item is locked.")]
		public GameObject lockedObject;
		public Text PremiumPackPriceText;
		#endregion
		#region public runtime variables
		[HideInInspector] public bool markedToPlayUnlock;
		#endregion

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}

		#region life cycle
		// The shop may be created after this entry on the first launch, so registration is tried
		// again in Start.
		void OnEnable() {
			Register();
		}

		void Start() {
			Register();
		}

		void OnDestroy() {
			if(ShopManager.Instance != null) {
				ShopManager.Instance.shopItemsUI.Remove(this);
			}
		}
		#endregion

		#region interface
		/// <summary>
		/// The entry's button calls this.
		/// </summary>
		public void Click() {
			if(shopItem != null) {
				shopItem.Click();
			}
		}

		public void UpdateUI() {
			if(shopItem == null || ShopManager.Instance == null) return;

			// The order matters: the player's item shows Selected before any unlock check.
			// PremiumPack items never take Unlocked, so a bought pack keeps the PremiumPack type,
			// and its text reads "Purchased".
			if(shopItem == ShopManager.Instance.playersItem) {
				setUIType(ShopItemUIType.Selected);
			}else if(shopItem.unlockType != UnlockType.PremiumPack && shopItem.isUnlocked()) {
				setUIType(ShopItemUIType.Unlocked);
			}else {
				switch (shopItem.unlockType) {
					case UnlockType.URL: setUIType(ShopItemUIType.URL); break;
					case UnlockType.Achievement:
						setUIType(shopItem.achievement != null && shopItem.achievement.type == AchievementType.Once ? ShopItemUIType.OneTimeAchivement : ShopItemUIType.Achievement);
						break;
					case UnlockType.Rewarded: setUIType(ShopItemUIType.Rewarded); break;
					case UnlockType.Mobile: setUIType(ShopItemUIType.Mobile); break;
					case UnlockType.Premium: setUIType(ShopItemUIType.Premium); break;
					case UnlockType.PremiumPack: setUIType(ShopItemUIType.PremiumPack); break;
					default: setUIType(ShopItemUIType.Unlocked); break;
				}
			}
		}

		public void setUIType(ShopItemUIType type) {
			// Every type other than Selected and Unlocked turns the locked object on, a
			// PremiumPack entry included even once it is bought.
			bool locked = type != ShopItemUIType.Selected && type != ShopItemUIType.Unlocked;
			if(selectedObject != null) selectedObject.SetActive(type == ShopItemUIType.Selected);
			if(lockedObject != null) lockedObject.SetActive(locked);
			// Only the item's first sprite is shown.
			if(itemImage != null && shopItem != null && shopItem.itemImages != null && shopItem.itemImages.Count > 0) {
				itemImage.sprite = shopItem.itemImages[0];
			}
			if(PremiumPackPriceText != null && shopItem != null) {
				PremiumPackPriceText.text = shopItem.priceText;
			}
			if(stateText != null) {
				stateText.text = getStateText(type);
			}
		}

		/// <summary>
		/// The index of the scroll view page (ChildObjects entry) this entry sits on; 0 when none
		/// matches.
		/// </summary>
		public int getPage() {
			HorizontalScrollSnap scrollView = ShopManager.Instance != null ? ShopManager.Instance.scrollView : null;
			if(scrollView == null || scrollView.ChildObjects == null) return 0;

			// Walks from this entry up through its parents, testing each against every page, so
			// the nearest listed ancestor decides. For example, an entry nested under
			// ChildObjects[2] returns 2.
			for (Transform t = transform; t != null; t = t.parent) {
				for (int i = 0; i < scrollView.ChildObjects.Length; i++) {
					if(scrollView.ChildObjects[i] == t.gameObject) {
						return i;
					}
				}
			}
			return 0;
		}
		#endregion

		#region private functions
		private void Register() {
			ShopManager manager = ShopManager.Instance;
			if(manager == null) return;

			// OnEnable and Start both call this, so the Contains check keeps the entry from being
			// listed twice.
			if(!manager.shopItemsUI.Contains(this)) {
				manager.shopItemsUI.Add(this);
			}
			UpdateUI();
		}

		private string getStateText(ShopItemUIType type) {
			switch (type) {
				case ShopItemUIType.Selected: return "Selected";
				case ShopItemUIType.Unlocked: return "Unlocked";
				case ShopItemUIType.URL: return "Visit link";
				case ShopItemUIType.Achievement:
					return shopItem.achievement.Description + " " + shopItem.achievement.getProgress() + " / " + shopItem.achievement.amount;
				case ShopItemUIType.OneTimeAchivement: return shopItem.achievement.Description;
				case ShopItemUIType.Rewarded: return shopItem.getRemainingRewarded() + " videos";
				case ShopItemUIType.Mobile: return "Mobile only";
				case ShopItemUIType.Premium: return "Premium";
				// Trim removes the trailing space when the price text is empty or null, so "Buy "
				// becomes "Buy".
				case ShopItemUIType.PremiumPack: return shopItem.isUnlocked() ? "Purchased" : ("Buy " + shopItem.priceText).Trim();
				default: return string.Empty;
			}
		}
		#endregion
	}
}
