/*
 * Connects the shop to IAPManager. Init subscribes to purchase notifications and registers the
 * given bundles as non-consumables, plus each configured in-app module with its own type. Once the
 * store loads, it copies localized prices into the no-ads price and into the matching PremiumPack
 * items. buyProduct turns a purchase result into a bool promise on the main thread.
 */
using System.Collections.Generic;
using UnityEngine;
using RSG;
using PeldeLix.Module.IAPModule;
using UnityEngine.Purchasing;
using PeldeLix.Module.Notification;
using PeldeLix.Tools.Extensions;
using PeldeLix.Libs.JSON;
using PeldeLix.Module.Cache;
using PeldeLix.Module.AdsCenter;

namespace PeldeLix.Module.ShopLocal {	
	public class ShopInApManager {

		#region interface
		public static void restoresPruchasesNoPromise() {
			restorePurchases();
		}
		#endregion

		#region public functions
		public static void Init(List<string> bundles) {
			Debug.Log("InAps: initializing loading !");
			// Each purchased product unlocks every PremiumPack item whose bundle id matches it,
			// without selecting the item.
			NotificationCenter.Default.Subscribe<Product>(IAPManager.ProductPurchasedNotification, (product) => {
				ShopManager manager = ShopManager.Instance;
				foreach (ShopItem item in manager.shopItems) {
					if(item.premiumBundleId == product.definition.id && item.unlockType == UnlockType.PremiumPack) {
						item.Unlock(true, false);
					}
				}
			});
			List<IAPProduct> productsID = new List<IAPProduct>();
			foreach (string bundle in bundles) {
				productsID.Add(new IAPProduct(bundle, ProductType.NonConsumable));
			}
			foreach (InAppShopModule iAP in ShopManager.Instance.inAppPurchases) {
				productsID.Add(new IAPProduct(iAP.bundle, iAP.type));
			}


			IAPManager.Init(productsID)
			.Then((configBuilder) => { 
				Debug.Log("InAps: loaded !");

				// noads
				JSONObject noadsLoc = IAPManager.Instance.GetLocalizedInfos(AdsManager.noAdsBundle);
				// The no-ads price is left unchanged when the store gives no localized info or price.
				if(noadsLoc != null && noadsLoc["localizedPriceString"] != null) {
					AdsManager.noAdsPrice = noadsLoc["localizedPriceString"];
				}
				
				// Bundles that have no localized info, or no matching PremiumPack item, keep their
				// current priceText, which defaults to "~".
				foreach (string bundle in bundles) {
					JSONObject obj = IAPManager.Instance.GetLocalizedInfos(bundle);
					if(obj == null) {
						continue;
					}
					ShopItem item = getShopItemFromBundleID(bundle);
					if(item != null && obj["localizedPriceString"] != null) {
						item.SetPriceText(obj["localizedPriceString"]);
					}
				}
				
			});
		}

		/// <summary>
		/// The returned promise resolves and never rejects. It gives true only for a Complete
		/// result, and false for any other result or for an exception, which is logged.
		/// </summary>
		public static IPromise<bool> buyProduct(string bundle) {
			Promise<bool> prm = new Promise<bool>();
			IAPManager.Instance.BuyProductID(bundle)
			.ThenInMainThread((result) => {
				if(result == PurchaseProcessingResult.Complete) {
					prm.Resolve(true);
				}
				else {
					prm.Resolve(false);
				}
			})
			.Catch((e) => {
				Debug.LogError(e.Message);
				prm.Resolve(false);
			});

			return prm;
		}

		public static IPromise<bool> restorePurchases() {
			return IAPManager.Instance.RestorePurchases();
		}

		#endregion

		#region private functions
		private static ShopItem getShopItemFromBundleID(string bundle) {
			List<ShopItem> items = ShopManager.Instance.shopItems;
			foreach (ShopItem item in items) {
				// Only the first match is returned, and Premium items that share the bundle id are
				// not considered.
				if(item.unlockType == UnlockType.PremiumPack && item.premiumBundleId == bundle) {
					return item;
				}
			}
			return null;
		}
		#endregion
	}
}
