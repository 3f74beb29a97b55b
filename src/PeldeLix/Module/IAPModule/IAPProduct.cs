/*
 * Describes one in-app product by identifier and product type and registers it on a Unity
 * Purchasing ConfigurationBuilder, adding per-store identifiers only for subscriptions.
 */
using UnityEngine.Purchasing;

namespace PeldeLix.Module.IAPModule
{
	public class IAPProduct
	{
		readonly string bundleId;
		readonly ProductType type;
		string appleSubscription = string.Empty;
		string androidSubscription = string.Empty;

		public IAPProduct (string bundleId, ProductType type)
		{
			this.bundleId = bundleId;
			this.type = type;
		}

		public void SetSubscription (string appleSubscription, string androidSubscription)
		{
			this.appleSubscription = appleSubscription;
			this.androidSubscription = androidSubscription;
		}

		public ConfigurationBuilder AddToBuilder (ConfigurationBuilder builder)
		{
			// Subscriptions are registered with separate Apple App Store and Google Play ids,
			// which stay empty strings unless SetSubscription was called before this.
			if (type == ProductType.Subscription)
			{
				builder.AddProduct (bundleId, type, new IDs {
					{ appleSubscription, AppleAppStore.Name },
					{ androidSubscription, GooglePlay.Name }
				});
			}
			else
			{
				builder.AddProduct (bundleId, type);
			}
			return builder;
		}

		public override string ToString ()
		{
			return bundleId;
		}
	}
}
