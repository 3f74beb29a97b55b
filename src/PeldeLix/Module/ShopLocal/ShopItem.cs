/*
 * A shop entry asset whose unlocked state lives in DataCache. Premium and PremiumPack items are
 * keyed by premiumBundleId, other items by unlockKey plus name, and None items are always
 * unlocked. Click selects an unlocked item or starts the unlock path for its type: opening a URL,
 * counting down rewarded ads, or buying from the store. Unlock writes the flag, bumps
 * ShopManager's unlocked counter and posts the unlock notification. MarkToPlayUnlock and
 * PlayUnlock hold back the reveal animation until the item's UI is fully visible, tracking pending
 * reveals with a cached flag and ShopManager.newItemsToSee.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.Purchasing;
using RSG;
using PeldeLix.Tools.Extensions;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Cache;
using PeldeLix.Module.Notification;
using PeldeLix.Module.AdsCenter;

namespace PeldeLix.Module.ShopLocal {	
	[CreateAssetMenu(menuName = "ShopItem", order = 1)]
	public class ShopItem : ScriptableObject {
		#region Constants
		public static string unlockKey = "UnlockedItem_";
		public static string remainingRewardedKey = "RemainingRewared_";
		public static string shouldAnimateUnlockKey = "ShouldAnimateUnlock_";
		#endregion
		#region public variables
		/// <summary>
		/// This field hides ScriptableObject.name. It builds every per-item cache key and is the
		/// value saved as the selected item.
		/// </summary>
		public new string name;
		public UnlockType unlockType;
		public bool defaultItem;
		public int rewardedCount;
		public Achievement achievement;
		public string premiumBundleId;
		#endregion
		#region header
		[Header("Unlock params")]
		public string URL = "http://";
		public bool isAvailableOnWebGL = true;
		#endregion
		#region header
		[Header("Prefab and UI")]
		public GameObject prefab;
		public List<Sprite> itemImages;
		#endregion
		#region public runtime variable
		[HideInInspector] 
		public string priceText = "~";
		#endregion

		#region interface
		/// <summary>
		/// The setter calls Unlock(value) with select left true.
		/// </summary>
		public bool unlocked { get => isUnlocked(); private set => Unlock(value); }

		public void Init() {
			if(this.unlockType == UnlockType.Achievement) {
				this.achievement.shopItem = this;
				// Once achievements take their unlocked state from the achievement key at startup,
				// while other achievement types unlock only through checkUnlock.
				if(this.achievement.type == AchievementType.Once) {
					this.unlocked = this.achievement.getProgress() == 0 ? false : true;
				}
			}
		}

		public bool isUnlocked() {
			if(this.unlockType == UnlockType.None) return true;
			else if(this.unlockType == UnlockType.Premium || unlockType == UnlockType.PremiumPack) {
				return DataCache.GetInt(this.premiumBundleId) == 0 ? false : true;
			}
			else return DataCache.GetInt(unlockKey + this.name) == 0 ? false : true;
		}

		private void UnlockWithDelay() {
			Unlock();
		}
		public void Unlock(bool unlock = true, bool select = true) {
			// The early return stops a repeated unlock from counting twice in nbUnlocked.
			if(this.unlocked == unlock) return;

			// Caching 1 under the bundle id unlocks every Premium item sharing that id at once,
			// because isUnlocked reads the same key. Each of those items is counted and announced,
			// but the pack itself is not counted.
			if(this.unlockType == UnlockType.PremiumPack) {
				DataCache.CacheValue(1, premiumBundleId);
				foreach (ShopItem item in ShopManager.Instance.shopItems) {
					if(item.unlockType == UnlockType.Premium && item.premiumBundleId == premiumBundleId) {
						item.UpdateUI();
						ShopManager.Instance.nbUnlocked ++;
						ShopManager.Instance.updateUnlockedBar();
						NotificationCenter.Default.SetValueAndForceNotify<ShopItem>(ShopManager.UnlockedItemNotification, item);
					}
				}
				this.UpdateUI();
				ShopManager.Instance.UpdateShopUI();
			}else {
				// Passing unlock = false saves the locked state but skips the counter and the
				// notification.
				DataCache.CacheValue(unlock ? 1 : 0, unlockKey + this.name);
				if(select) this.Select();

				if(unlock) {
					ShopManager.Instance.nbUnlocked ++;
					ShopManager.Instance.updateUnlockedBar();
					NotificationCenter.Default.SetValueAndForceNotify<ShopItem>(ShopManager.UnlockedItemNotification, this);
					UpdateUI();
				}
			}
			
			// Runs for any call that got past the early return, whether it locks or unlocks the
			// item.
			AfterUnlock();
			GameManager.Instance.analyticsManager.SkinUnlock(this);
		}

		public virtual void AfterUnlock() {

		}

		public void Click() {
			if(ShopManager.Instance.playersItem == this) return;

			// PremiumPack items always go to TryToUnlock, even after purchase, because Select
			// rejects them.
			if(this.unlockType != UnlockType.PremiumPack && this.isUnlocked()) {
				this.Select();
			}else {
				this.TryToUnlock();
			}
		}

		public void TryToUnlock() {
			if(this.unlockType == UnlockType.None) {
				return;
			}

			if(this.unlockType == UnlockType.URL) {
				UnlockURL();
			}else if(this.unlockType == UnlockType.Rewarded) {
				// The ads center is started on demand, just before the rewarded ad is shown.
				if(!AdsCenter.AdsCenter.IsInitialized) {
					AdsCenter.AdsCenter.Init();
				}
				var promise = AdsCenter.AdsCenter.Instance.DisplayRewarded();
				promise.Then((watched) => {
					if(watched) {
						this.watchedRewarded();
					}else {
						iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);
					}
				});
			}else if(this.unlockType == UnlockType.PremiumPack) {
				ShopInApManager.buyProduct(premiumBundleId)
				.ThenInMainThread((purchased) => {
					if(purchased) {
						this.Unlock(true, false);
					}else {
						iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);
					}
				}).CatchInMainThread(e => {
					iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);
				});
			}else if(this.unlockType == UnlockType.Achievement || this.unlockType == UnlockType.Mobile || this.unlockType == UnlockType.Premium) {
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);
			}
		}

		public void UpdateUI() {
			ShopItemUI ui = getUI();
			if(ui != null) {
				ui.UpdateUI();
			}
		}

		public void Select() {
			if(this.unlockType == UnlockType.PremiumPack || !isUnlocked()) {
				return;
			}
			ShopItem last = ShopManager.Instance.playersItem;
			ShopManager.Instance.playersItem = this;
			// The item's name is saved as the selection, then both the old and the new item
			// refresh their UI.
			DataCache.CacheValue(name, ShopManager.selectedKey);
			if(last != null) {
				last.UpdateUI();
			}
			UpdateUI();
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
			GameObject audioPlayer = GameObject.Find("SelectAudioPlayer");
			if(audioPlayer != null) {
				audioPlayer.GetComponent<AudioSource>().Play();
			}

			markVisibleOnScrollView();
			this.AfterSelected();
		}

		public void markVisibleOnScrollView() {
			ShopItemUI ui = getUI();
			if(ui == null) {
				return;
			}
			HorizontalScrollSnap scrollView = ShopManager.Instance.scrollView;
			int page = ui.getPage();
			// The page is cached even when scrollView is missing, so the shop can open on this
			// page later.
			DataCache.CacheValue(page, ShopManager.scrollviewStartingPageIndex);
			if(scrollView == null) {
				return;
			}
			scrollView.StartingScreen = page;
			scrollView.JumpOnEnable = true;
		}

		public virtual void AfterSelected() {

		}

		public int getRemainingRewarded() {
			// When nothing is cached, the remaining count starts at rewardedCount.
			return DataCache.GetInt(remainingRewardedKey + this.name, this.rewardedCount);
		}

		/// <summary>
		/// With rewardedCount 3, the first watch logs Remaining 2, stores 2 and refreshes the UI,
		/// and the third watch stores 0 and unlocks. afterWatchedRewarded receives the count from
		/// before the watch.
		/// </summary>
		public void watchedRewarded() {
			int remaining = getRemainingRewarded();
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Copter", name);
			data.Add("Remaining", remaining-1);
			GameManager.Instance.analyticsManager.printRewarded("Shop", data);
			afterWatchedRewarded(remaining);

			remaining--;
			DataCache.CacheValue(remaining, remainingRewardedKey + this.name);
			if(remaining <= 0) {
				this.Unlock();
			}else {
				this.UpdateUI();
			}
		}

		protected virtual void afterWatchedRewarded(int remainingCountBeforeWatching) { }

		private void UnlockURL() {
			ShopTools.openURL(URL);
			// The unlock runs one second after the URL opens, through UnlockWithDelay, with no
			// check of what happened on the page.
			Sequence.Create()
			.AddDelay(1)
			.AddMethod(UnlockWithDelay)
			.Run(0);
		}

		public void OnApplicationFocus(bool focus) {
			if(focus && this.getUI().markedToPlayUnlock == true) {
				this.PlayUnlock();
			}
		}
		#endregion

		#region unlock animation

		public void MarkToPlayUnlock() {
			ShopItemUI ui = getUI();
			// With no UI to measure, the reveal is only recorded as pending, in newItemsToSee and
			// in the cache.
			if(ui == null || ui.rectTransform == null) { // No UI so we can't wait to see if ui is fully visible
				ShopManager.Instance.newItemsToSee ++;
				DataCache.CacheValue(1, shouldAnimateUnlockKey + this.name);
				return;
			}

			ui.markedToPlayUnlock = true;

			if(ShopTools.IsFullyVisible(ui.rectTransform)) {
				// updateMarker is false here because newItemsToSee was never incremented for this
				// reveal.
				PlayUnlock(false);
			}else {
				ShopManager.Instance.newItemsToSee ++;
				DataCache.CacheValue(1, shouldAnimateUnlockKey + this.name);
				GameManager.Instance.StartCoroutine(WaitToPlayUnlock());
			}

			this.afterMarkedToUnlock();
		}

		public virtual void afterMarkedToUnlock() {}

		public bool ShouldAnimateUnlock() {
			return DataCache.GetInt(shouldAnimateUnlockKey + this.name) != 0;
		}
		public IEnumerator WaitToPlayUnlock() {
			ShopItemUI ui = getUI();
			// Polls once a second while the game is not InGame and the reveal is still pending.
			// PlayUnlock clears the marker, which ends the loop.
			while(GameManager.Instance.status != GameStatus.InGame && ui.markedToPlayUnlock == true) {
				if( ui.gameObject.activeInHierarchy && ShopTools.IsFullyVisible(ui.rectTransform)) {
					PlayUnlock();
				}else {
					yield return new WaitForSeconds(1);
				}
			}
		}

		public void SetPriceText(string str) {
			priceText = str;

			ShopItemUI ui = getUI();
			if(ui == null) return;

			if(ui.PremiumPackPriceText != null) {
				ui.PremiumPackPriceText.text = str;
			}
		}
		public virtual void PlayUnlock(bool updateMarker = true) {
			ShopItemUI ui = getUI();
			// Only the first call clears the cached flag and decrements newItemsToSee, so
			// duplicate reveals are ignored.
			if(ui.markedToPlayUnlock == false) return;

			ui.markedToPlayUnlock = false;
			DataCache.CacheValue(0, shouldAnimateUnlockKey + this.name);
			if(updateMarker) ShopManager.Instance.newItemsToSee --;

			// The unlock reveal always ends in Selected for the player's item and Unlocked for any
			// other.
			ui.setUIType(this == ShopManager.Instance.playersItem ? ShopItemUIType.Selected : ShopItemUIType.Unlocked);
		}
		#endregion
		
		#region utils
		public ShopItemUI getUI() {
			ShopManager manager = ShopManager.Instance;
			foreach (ShopItemUI ui in manager.shopItemsUI) {
				if(ui.shopItem == this) {
					return ui;
				}
			}
			return null;
		}
		#endregion
	}
}
