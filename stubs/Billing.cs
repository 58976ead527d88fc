// Stand-in for the Android billing plugin. A purchase answers unpaid (a failed BillingResult, the
// user-cancel code) unless a test's own call sets AndroidInAppPurchaseManager.TestPaymentsSucceed;
// only tests set it. Then the purchase succeeds and a consume of it succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
	public string SKU, Title, LocalizedPrice, PriceCurrencyCode;
	public long PriceAmountMicros;
	public float Price { get { return PriceAmountMicros / 1000000f; } }
}

public class GooglePurchaseTemplate
{
	public string SKU, Token, OrderId;
}

public class Inventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
	public int Response;
	public string Message;
	public GooglePurchaseTemplate Purchase;
	public bool IsSuccess { get { return Response == 0; } }

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		Response = response;
		Message = message;
		Purchase = purchase;
	}
}

public class AndroidInAppPurchaseManager
{
	// Set only by tests: purchases are paid. Default: every purchase answers unpaid.
	public static bool TestPaymentsSucceed;

	public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	public Inventory Inventory = new Inventory();
	public bool IsConnected { get; private set; }
	public bool IsConnectingToServiceInProcess { get { return false; } }
	int mOrders;

	// A new process for the client: tests that launch the game again in one process call it.
	public static void Reset()
	{
		ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;
		Client.Inventory = new Inventory();
		Client.IsConnected = false;
		TestPaymentsSucceed = false;
	}

	static void Log(string s) { Debug.Log("[Billing] " + s); }
	static void Raise(Action<BillingResult> e, BillingResult r) { if (e != null) e(r); }

	public void AddProduct(string sku)
	{
		Log("AddProduct " + sku);
		if (!Inventory.Products.Exists(x => x.SKU == sku))
			Inventory.Products.Add(new GoogleProductTemplate { SKU = sku });
	}

	public void Connect()
	{
		Log("Connect");
		IsConnected = true;
		Raise(ActionBillingSetupFinished, new BillingResult(0, "Setup successful."));
	}

	public void RetrieveProducDetails()
	{
		// Plain details for the products handed without them.
		foreach (var p in Inventory.Products)
		{
			if (p.Title == null)
			{
				p.Title = p.SKU;
				p.PriceAmountMicros = 990000;
				p.LocalizedPrice = "$0.99";
				p.PriceCurrencyCode = "USD";
			}
		}
		Log("RetrieveProducDetails: " + Inventory.Products.Count + " products, " + Inventory.Purchases.Count + " purchases");
		Raise(ActionRetrieveProducsFinished, new BillingResult(0, "Inventory refresh successful."));
	}

	public void Purchase(string sku)
	{
		if (!TestPaymentsSucceed)
		{
			Log("Purchase " + sku + ": not paid");
			Raise(ActionProductPurchased, new BillingResult(-1005, "User canceled: not paid"));
			return;
		}
		mOrders++;
		var p = new GooglePurchaseTemplate { SKU = sku, Token = "token-" + sku + "-" + mOrders, OrderId = "order-" + mOrders };
		Inventory.Purchases.Add(p);
		Log("Purchase " + sku + ": paid, order " + p.OrderId);
		Raise(ActionProductPurchased, new BillingResult(0, "Success", p));
	}

	public void Consume(string sku)
	{
		var p = Inventory.Purchases.Find(x => x.SKU == sku);
		Log("Consume " + sku + (p != null ? ": consumed" : ": not owned"));
		if (p == null)
		{
			Raise(ActionProductConsumed, new BillingResult(8, "Item not owned"));
			return;
		}
		Inventory.Purchases.Remove(p);
		Raise(ActionProductConsumed, new BillingResult(0, "Successful consume of sku " + sku, p));
	}
}
