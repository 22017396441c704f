// Stand-in for the Android Native Plugin's in-app billing (AndroidInAppPurchaseManager, AndroidNativeSettings, BillingResult, templates): answers a few frames later, lists six products, never sells.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeSettings {
	static AndroidNativeSettings instance;
	public static AndroidNativeSettings Instance => instance ?? (instance = new AndroidNativeSettings ());
	public string base64EncodedPublicKey = "";
}

public class GooglePurchaseTemplate {
	public string SKU = "", OrderId = "", Signature = "", OriginalJson = "";
}

public class GoogleProductTemplate {
	public string SKU = "", Title = "", LocalizedPrice = "";
	public float Price;
}

public class BillingResult {
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public GooglePurchaseTemplate Purchase => purchase;
	public bool isSuccess => response == 0;
	public bool isFailure => response != 0;
	public BillingResult (int response, string message, GooglePurchaseTemplate purchase = null) {
		this.response = response; this.message = message; this.purchase = purchase;
	}
}

public class AndroidInventory {
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate> ();
	internal readonly HashSet<string> bought = new HashSet<string> ();
	public bool IsProductPurchased (string sku) => bought.Contains (sku);
	// Test-only: pretend the store holds a bought (unconsumed) product. Nothing in the game or host calls this.
	public void MarkPurchasedForTest (string sku) { bought.Add (sku); }
}

public class AndroidInAppPurchaseManager {
	const int OK = 0, USER_CANCELED = 1, BILLING_UNAVAILABLE = 3, ITEM_NOT_OWNED = 8;
	const int AnswerFrames = 3;

	static AndroidInAppPurchaseManager instance;
	public static AndroidInAppPurchaseManager Instance => instance ?? (instance = new AndroidInAppPurchaseManager ());
	public static AndroidInAppPurchaseManager Client => Instance;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public AndroidInventory Inventory { get; } = new AndroidInventory ();
	public bool IsConnected { get; private set; }

	static AndroidInAppPurchaseManager () {
		Engine.OnReset += () => {
			instance = null;
			ActionBillingSetupFinished = null; ActionProductPurchased = null;
			ActionProductConsumed = null; ActionRetrieveProducsFinished = null;
		};
	}

	void Answer (Func<BillingResult> make, Func<Action<BillingResult>> handler, string record) {
		Engine.Later (AnswerFrames, () => {
			BillingResult r = make ();
			Engine.Record ("store", record);
			handler ()?.Invoke (r);
		});
	}

	public void LoadStore () { LoadStore (null); }
	/// <summary>
	/// The key is ignored and setup always reports success three frames later, whereas Google
	/// Play's billing setup can also fail, for example when billing is unavailable on the device.
	/// </summary>
	public void LoadStore (string base64EncodedPublicKey) {
		Answer (() => { IsConnected = true; return new BillingResult (OK, "Setup successful."); },
			() => ActionBillingSetupFinished, "setup ok");
	}

	public void RetrieveProducDetails () {
		if (!IsConnected) {
			Answer (() => new BillingResult (BILLING_UNAVAILABLE, "Billing service unavailable"), () => ActionRetrieveProducsFinished, "products: not connected");
			return;
		}
		// The six products are fixed here in code, whereas Google Play answers with the details of
		// the products it holds for the app.
		Answer (() => {
			Inventory.Products.Clear ();
			Add ("detective_candy_5", "キャンディ 5個", 120);
			Add ("detective_candy_11", "キャンディ 11個", 240);
			Add ("detective_candy_18", "キャンディ 18個", 360);
			Add ("detective_candy_28", "キャンディ 28個", 480);
			Add ("detective_candy_40", "キャンディ 40個", 600);
			Add ("detective_not_ad", "広告削除", 360);
			return new BillingResult (OK, "Inventory refresh done.");
		}, () => ActionRetrieveProducsFinished, "products 6 listed");
	}

	void Add (string sku, string title, float yen) {
		Inventory.Products.Add (new GoogleProductTemplate { SKU = sku, Title = title, Price = yen, LocalizedPrice = "¥" + yen });
	}

	// This stand-in never sells: every purchase ends unpaid.
	public void Purchase (string SKU) { Purchase (SKU, ""); }
	public void Purchase (string SKU, string DeveloperPayload) {
		Answer (() => new BillingResult (USER_CANCELED, "User canceled.", new GooglePurchaseTemplate { SKU = SKU }),
			() => ActionProductPurchased, "purchase " + SKU + ": not paid");
	}

	public void Consume (string SKU) {
		bool owned = Inventory.bought.Contains (SKU);
		Answer (() => {
			if (!owned) return new BillingResult (ITEM_NOT_OWNED, "Item not owned.", new GooglePurchaseTemplate { SKU = SKU });
			Inventory.bought.Remove (SKU);
			return new BillingResult (OK, "Successful consume.", new GooglePurchaseTemplate { SKU = SKU });
		}, () => ActionProductConsumed, "consume " + SKU + (owned ? ": ok" : ": not owned"));
	}
}
