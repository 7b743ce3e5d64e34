/*
 * Requests the credit packs' product data and then shows the IAP popup with it, and buys packs by
 * id, adding the pack's credits, saving and confirming on success. The ids and amounts arrays pair
 * by index. Each request sets listening; DisableListeners clears it, after which store answers are
 * ignored.
 */
using System;
using System.Collections.Generic;
using Stores;

// Credit packs through the store plug-in; credits are added only when a purchase is paid.
public static class IAPManager
{
	private static readonly string[] ids = { "credits_10", "credits_50", "credits_100" };
	private static readonly int[] amounts = { 10, 50, 100 };

	internal static List<Product> products = new List<Product>();

	// Answers that arrive after the popup moved on are dropped.
	private static bool listening;

	public static void RequestIAPData()
	{
		listening = true;
		UIController.ShowWait();
		StoreManager.RequestProducts(ids, OnProducts);
	}

	private static void OnProducts(List<Product> list)
	{
		if (listening)
		{
			products = list;
			UIController.popupPanel.Deploy(PopupPanel.Type.IAP);
		}
	}

	internal static int CreditsFor(string id)
	{
		// Takes the amount at the id's index in ids, e.g. credits_50 gives 50.
		return amounts[Array.IndexOf(ids, id)];
	}

	public static void Purchase(string id)
	{
		listening = true;
		UIController.ShowWait();
		StoreManager.Purchase(id, OnPurchased, OnFailed);
	}

	private static void OnPurchased(string id)
	{
		if (listening)
		{
			ProfileController.Credits += CreditsFor(id);
			UIController.UpdateCurrency();
			DataController.SaveAllData();
			UIController.ShowSingleClose("PURCHASE COMPLETE", CreditsFor(id) + " Credits have been added.");
		}
	}

	private static void OnFailed(string error)
	{
		if (listening)
		{
			UIController.ShowError("PURCHASE FAILED", "The purchase was not completed.");
		}
	}

	public static void DisableListeners()
	{
		listening = false;
	}
}
