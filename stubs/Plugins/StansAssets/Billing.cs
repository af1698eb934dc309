// Stands in for Stan's Assets' Android in-app billing (AndroidInAppPurchaseManager, its inventory,
// BillingResult, the purchase/product templates, AndroidNativeSettings). Billing sets up, but the
// store here sells nothing: every purchase is answered unpaid. Only a test's own call to
// CompletePurchaseForTest makes a purchase succeed; nothing in the game or the stand-ins calls it.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class BillingResult
{
	public int Response;
	public string Message;
	public GooglePurchaseTemplate Purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
	{
		Response = response;
		Message = message;
		Purchase = purchase;
	}

	public bool IsSuccess { get { return Response == 0; } }
}

public class GooglePurchaseTemplate
{
	public string OrderId;
	public string PackageName;
	public string SKU;
	public string DeveloperPayload;
	public string Signature;
	public string OriginalJson;
	public long Time;
}

public class GoogleProductTemplate
{
	public string SKU;
	public string Title;
	public string OriginalJson;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string sku)
	{
		return Purchases.Exists(p => p.SKU == sku);
	}

	public GoogleProductTemplate GetProductDetails(string sku)
	{
		return Products.Find(p => p.SKU == sku);
	}
}

public class AndroidNativeSettings
{
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();
	public string base64EncodedPublicKey = string.Empty;
}

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
	// The store's "error" answer; -1005 would mean the user cancelled.
	const int Unpaid = 6;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	public AndroidInventory Inventory = new AndroidInventory();
	public bool IsConnected { get; private set; }

	public static AndroidInAppPurchaseManager Client { get { return Instance; } }

	public void Connect(string base64PublicKey)
	{
		IsConnected = true;
		Later(() => ActionBillingSetupFinished?.Invoke(new BillingResult(0, "billing set up", null)));
	}

	public void RetrieveProducDetails()
	{
		Later(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, "no products on sale here", null)));
	}

	public void Purchase(string sku, string developerPayload)
	{
		Debug.Log("AndroidInAppPurchaseManager.Purchase(" + sku + "): unpaid");
		Later(() => ActionProductPurchased?.Invoke(new BillingResult(Unpaid, "unpaid: no store here", null)));
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate owned = Inventory.Purchases.Find(p => p.SKU == sku);
		if (owned != null)
			Inventory.Purchases.Remove(owned);
		BillingResult result = owned != null ? new BillingResult(0, "consumed", owned) : new BillingResult(Unpaid, "not owned: " + sku, null);
		Later(() => ActionProductConsumed?.Invoke(result));
	}

	// For tests only: records the purchase as paid and reports it, as the store would.
	public static void CompletePurchaseForTest(GooglePurchaseTemplate purchase)
	{
		Client.Inventory.Purchases.Add(purchase);
		ActionProductPurchased?.Invoke(new BillingResult(0, "paid (test)", purchase));
	}
}
