// Stands in for the store plug-in (billing, not rebuilt): it knows no prices and answers a purchase unpaid unless a test marked it paid.
using System;
using System.Collections.Generic;

namespace Stores
{
	public class Product
	{
		public string id;
		public string price;
	}

	public static class StoreManager
	{
		// Only a test puts an id here; nothing else marks a product paid.
		public static HashSet<string> TestPaid = new HashSet<string>();

		// The ids asked for, with no price, since no store is reached.
		public static void RequestProducts(string[] ids, Action<List<Product>> onProducts)
		{
			List<Product> list = new List<Product>();
			foreach (string id in ids)
			{
				list.Add(new Product { id = id, price = "" });
			}
			onProducts(list);
		}

		public static void Purchase(string productId, Action<string> onPurchased, Action<string> onFailed)
		{
			if (TestPaid.Contains(productId))
			{
				onPurchased(productId);
			}
			else
			{
				onFailed("unpaid");
			}
		}
	}
}
