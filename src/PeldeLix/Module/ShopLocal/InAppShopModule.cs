using System;
using UnityEngine.Purchasing;

namespace PeldeLix.Module.ShopLocal {
	/// <summary>
	/// An extra store product the shop registers with the store besides its PremiumPack items
	/// (the no-ads bundle among them).
	/// </summary>
	[Serializable]
	public class InAppShopModule {
		public string bundle;
		public ProductType type;
	}
}
