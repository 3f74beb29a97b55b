using System.Collections.Generic;
using PeldeLix.Services.ExternalServices.Analytics;

namespace PeldeLix.Module.AnalyticsModule
{
	/// <summary>
	/// Hands every event to the game's analytics provider, which is made and initialised on first use.
	/// </summary>
	public static class AnalyticsCenter
	{
		private static IAnalyticsProvider provider;

		private static IAnalyticsProvider Provider
		{
			get
			{
				if (provider == null)
				{
					provider = new GameAnalyticsProvider ();
					provider.Init ();
				}
				return provider;
			}
		}

		public static void SendEvent (string key, Dictionary<string, object> parameters = null)
		{
			Provider.SendEvent (key, parameters);
		}

		/// <summary>
		/// Sent as the InAppTransactionSucceeded event, its values added to a copy of the parameters.
		/// </summary>
		public static void SendTransaction (string productId, string currency, int quantity, double price, string transactionId, string receipt, Dictionary<string, object> parameters)
		{
			Dictionary<string, object> values = parameters != null ? new Dictionary<string, object> (parameters) : new Dictionary<string, object> ();
			values["productId"] = productId;
			values["currency"] = currency;
			values["quantity"] = quantity;
			values["price"] = price;
			values["transactionId"] = transactionId;
			values["receipt"] = receipt;
			SendEvent (CommonEventName.InAppTransactionSucceeded, values);
		}
	}
}
