using System;
using System.Collections.Generic;
using RSG;
using UnityEngine.Purchasing;
using PeldeLix.Libs.JSON;

namespace PeldeLix.Module.IAPModule
{
	/// <summary>
	/// Singleton store listener. Only one purchase promise is tracked at a time.
	/// </summary>
	public class IAPManager : IStoreListener
	{
		public static string ProductPurchasedNotification = "ProductPurchasedNotification";
		public static string ProductPurchaseFailNotification = "ProductPurchaseFailNotification";

		/// <summary>
		/// Creates an instance without starting purchasing; Init replaces it.
		/// </summary>
		public static IAPManager Instance
		{ 
			get 
			{ 
				if (instance == null)
					instance = new IAPManager (); 
				return instance;
			}
		}

		public static IPromise<ConfigurationBuilder> Init(List<IAPProduct> iapProducts)
		{
			// Later calls return the same promise, even a rejected one, so initialization is never
			// retried.
			if(instance != null && instance.initPrm != null)
				return instance.initPrm;
			
			instance = new IAPManager();
			instance.initPrm = new Promise<ConfigurationBuilder>();
			instance.InitializePurchasing(iapProducts);
			return instance.initPrm;
		}

		private Promise<PurchaseProcessingResult> completePrm; 
		private Promise<ConfigurationBuilder> initPrm;
		/// <summary>
		/// Static, so it survives Init replacing the instance.
		/// </summary>
		private static IStoreController m_StoreController; 
		private static IExtensionProvider m_StoreExtensionProvider;
		private ConfigurationBuilder builder;
		private static IAPManager instance;

		private void InitializePurchasing (List<IAPProduct> iapProducts)
		{
			if (IsInitialized ())
				return;

			this.builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			foreach (IAPProduct pdct in iapProducts)
			{
				pdct.AddToBuilder (builder);
			}
			// The result arrives through OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize (this, builder);
		}

		private bool IsInitialized ()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		public Promise<PurchaseProcessingResult> BuyProductID (string productId)
		{
			// Each call replaces completePrm, and an earlier pending promise is no longer settled
			// by the callbacks. The failure paths reject before returning.
			completePrm = new Promise<PurchaseProcessingResult>();
			// If Purchasing has been initialized ...
			if (IsInitialized ())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID (productId);
				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					UnityEngine.Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect an asynchronous response.
					m_StoreController.InitiatePurchase (product);
				}
				// Otherwise ...
				else if(completePrm != null) {
					// ... report the product look-up failure situation  
					completePrm.Reject (new Exception ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase"));
				}
			}
			// Otherwise ...
			else if (completePrm != null)
			{
				// ... report the fact Purchasing has not succeeded initializing yet. 
				completePrm.Reject (new Exception("BuyProductID FAIL. Not initialized."));
			}
			return completePrm;
		}


		public IPromise<bool> RestorePurchases ()
		{
			// Always rejected.
			return Promise<bool>.Rejected(new Exception("This plateform does not support the restore purchases."));
		}

		/// <summary>
		/// Returns null when the store is not initialized or no product has this id.
		/// </summary>
		public JSONObject GetLocalizedInfos (string productId)
		{
			if (m_StoreController == null)
			{
				UnityEngine.Debug.LogError ("IAPManager is not initialized or failed to initialized.");
				return null;
			}

			foreach (Product product in m_StoreController.products.all)
			{
				if (product.definition.id == productId)
				{
					JSONObject result = new JSONObject ();
					result.Accumulate ("title", product.metadata.localizedTitle)
						.Accumulate ("description", product.metadata.localizedDescription)
						.Accumulate ("localizedPrice", (double)product.metadata.localizedPrice)
						.Accumulate ("localizedPriceString", product.metadata.localizedPriceString)
						.Accumulate("isoCurrencyCode", product.metadata.isoCurrencyCode);
					return result;
				}
			}
			return null;
		}


		//  
		// --- IStoreListener
		//

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			UnityEngine.Debug.Log ("OnInitialized: PASS");

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;

			initPrm.Resolve(builder);
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			UnityEngine.Debug.Log ("IAPManager: OnInitialized Failed");
			if (initPrm != null)
			{
				initPrm.Reject (new Exception ("OnInitializeFailed InitializationFailureReason:" + error));
			}
			UnityEngine.Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
			UnityEngine.Debug.Log ("Purchased: " + e.purchasedProduct.definition.id);
			Product product = e.purchasedProduct;
			// Quantity is always reported as 1.
			AnalyticsModule.AnalyticsCenter.SendTransaction(product.definition.id, product.metadata.isoCurrencyCode, 1, (double)product.metadata.localizedPrice, product.transactionID, product.receipt, null);

			Notification.NotificationCenter.Default.SetValueAndForceNotify<Product> (ProductPurchasedNotification, e.purchasedProduct);
			// completePrm is not matched against the product, so it resolves for whichever
			// purchase is processed next.
			if (completePrm != null)
			{
				completePrm.Resolve(PurchaseProcessingResult.Complete);
			}
			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
		{
			// The notification is posted before the promise is rejected.
			Notification.NotificationCenter.Default.SetValueAndForceNotify<Product> (ProductPurchaseFailNotification, i);
			// A product purchase attempt did not succeed. Check PurchaseFailureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			if (completePrm != null)
			{
				completePrm.Reject (new Exception (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p)));
			}
		}
	}
}
