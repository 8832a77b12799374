// Stand-in for the Unibill billing plugin: the coin packs at local prices; every purchase answers cancelled (unpaid).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id;
	public string localizedPriceString;

	public PurchasableItem(string id, string localizedPriceString)
	{
		Id = id;
		this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller
{
	/// <summary>Only tests set this: purchases then complete (paid) instead of being cancelled.</summary>
	public static bool TestPaymentsSucceed;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;

	/// <summary>The coin packs of InAppPurchase.EProductType (the doubled ones at the price of their single pack).</summary>
	static readonly string[,] Packs = {
		{ "C100", "$0.99" }, { "C250", "$1.99" }, { "C600", "$4.99" }, { "C1500", "$9.99" }, { "C5000", "$29.99" },
		{ "C200", "$0.99" }, { "C500", "$1.99" }, { "C1200", "$4.99" }, { "C3000", "$9.99" }, { "C10000", "$29.99" }
	};

	static List<PurchasableItem> mItems = new List<PurchasableItem>();

	public static PurchasableItem[] AllPurchasableItems { get { return mItems.ToArray(); } }

	/// <summary>Loads the packs (and any extra items) and raises onBillerReady.</summary>
	public static void Initialise(List<PurchasableItem> extraItems)
	{
		mItems.Clear();
		for (int i = 0; i < Packs.GetLength(0); i++)
			mItems.Add(new PurchasableItem("coins." + Packs[i, 0].ToLower(), Packs[i, 1]));
		if (extraItems != null) mItems.AddRange(extraItems);
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static void initiatePurchase(string purchasableId, string developerPayload)
	{
		PurchasableItem item = mItems.Find(i => i.Id == purchasableId);
		if (item == null) {
			EngineLoop.Print("BILLING: " + purchasableId + " unknown, failed");
			if (onPurchaseFailed != null) onPurchaseFailed(new PurchasableItem(purchasableId, null));
		} else if (TestPaymentsSucceed) {
			EngineLoop.Print("BILLING: " + purchasableId + " paid");
			if (onPurchaseComplete != null) onPurchaseComplete(item);
		} else {
			EngineLoop.Print("BILLING: " + purchasableId + " cancelled");
			if (onPurchaseCancelled != null) onPurchaseCancelled(item);
		}
	}

	internal static void Clear()
	{
		mItems.Clear();
		onBillerReady = null;
		onPurchaseComplete = null;
		onPurchaseCancelled = null;
		onPurchaseFailed = null;
	}
}
