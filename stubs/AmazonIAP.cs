/*
 * Stand-in for the Amazon in-app purchasing plug-in (AmazonIAP, AmazonIAPManager, AmazonReceipt).
 * No store can be reached here, so it answers as a store that is not paid: every purchase request
 * fails with a reason, and nothing in it makes a purchase succeed.
 */
using System;
using UnityEngine;

public class AmazonReceipt
{
	public string sku;
	public string token;

	public override string ToString()
	{
		return "sku: " + sku + ", token: " + token;
	}
}

public class AmazonIAPManager
{
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;

	internal static void purchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(reason);
	}
}

public class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		Debug.Log("AmazonIAP item data request: " + string.Join(", ", items));
	}

	public static void initiatePurchaseRequest(string sku)
	{
		AmazonIAPManager.purchaseFailed("no store to pay " + sku + " through");
	}
}
