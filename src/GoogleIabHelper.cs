/*
 * Wraps the Google Play billing plugin. Initialize subscribes private handlers to the static
 * GoogleIABManager events and starts the billing service, and OnDisable detaches the same handlers
 * and unbinds the service. Each request method stores the caller's IabDelegate in a field. The
 * matching success or failure event then calls that delegate with null on success or with the
 * error string. Query results are kept in PurchaseHistory and Inventory, which GetInventory
 * searches by product id, and a finished purchase is kept in LastPurchase. Initialize must run
 * before any request, because it is what hooks the events up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GoogleIabHelper : MonoBehaviour
{
	/// <summary>
	/// The init callback is used once: billingSupported or billingNotSupported calls it and then
	/// clears it, so a repeated billing event is ignored.
	/// </summary>
	IabDelegate mInitDelegate;
	/// <summary>
	/// Each new request replaces the query and purchase callbacks, so with two requests of one kind
	/// in flight, only the latest caller hears back.
	/// </summary>
	IabDelegate mQueryDelegate;
	IabDelegate mPurchaseDelegate;
	public GooglePurchase LastPurchase;
	public List<GooglePurchase> PurchaseHistory;
	public List<GoogleSkuInfo> Inventory;
		
	
	
	
    public void Initialize(IabDelegate dlg)
    {
		Debug.Log("GoogleIabHelper.Initialize()");
        GoogleIABManager.billingSupportedEvent += billingSupported;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += purchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += consumeSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += consumeFailed;
		GoogleIABManager.queryInventorySucceededEvent += querySuceeded;
		GoogleIABManager.queryInventoryFailedEvent += queryFailed;
		
		// Stored after the event hookups and before init, so a billing result raised during init
		// finds the delegate already set.
		mInitDelegate = dlg;

        var LK1 = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        GoogleIAB.init(LK1);
    }
	
	
    public void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupported;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumeSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= consumeFailed;
		GoogleIABManager.queryInventorySucceededEvent -= querySuceeded;
		GoogleIABManager.queryInventoryFailedEvent -= queryFailed;
		
        GoogleIAB.unbindService();
    }
	
	public void QueryInventory(string[] sku, IabDelegate dlg) 
	{
		Debug.Log("QueryInventory sku[0]="+sku[0]+" count="+sku.Length);
		this.mQueryDelegate=dlg;
        GoogleIAB.queryInventory(sku);
	}
	
	public void Purchase (string sku, IabDelegate dlg) 
	{
		this.mPurchaseDelegate = dlg;
        GoogleIAB.purchaseProduct(sku);
	}

	public void Consume (string sku) 
	{
        GoogleIAB.consumeProduct(sku);
	}

    private void billingSupported()
    {
		Debug.Log("GoogleIabHelper.billingSupported()");
		if (mInitDelegate!=null)
		{
			mInitDelegate(null);
			mInitDelegate=null;
		}
    }
	
	private void billingNotSupported(string error) {
		Debug.Log("GoogleIabHelper.billingNotSupported() "+error);
		if (mInitDelegate!=null)
		{
			mInitDelegate(error);
			mInitDelegate=null;
		}
	}
	
	private void purchaseSucceeded(GooglePurchase purchase) {
		Debug.Log("GoogleIabHelper.purchaseSucceeded()");
		this.LastPurchase = purchase;
		mPurchaseDelegate(null);
	}
	
	private void purchaseFailed(string error) {
		Debug.Log("GoogleIabHelper.purchaseFailed() "+error);
		mPurchaseDelegate(error);
	}
	
	private void consumeSucceeded(GooglePurchase purchase) {
		Debug.Log("GoogleIabHelper.consumeSucceeded()");
	}
	
	private void consumeFailed(string error) {
		Debug.Log("GoogleIabHelper.consumeFailed() "+error);
	}

	private void querySuceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> inv) {
		Debug.Log("GoogleIabHelper.querySuceeded()");
		this.PurchaseHistory = purchases;
		this.Inventory = inv;
		mQueryDelegate(null);
	}
	
	/// <summary>
	/// Linear search by productId. It returns null both before any successful query and when the
	/// sku is absent from the last inventory.
	/// </summary>
	public GoogleSkuInfo GetInventory(string sku) 
	{
		if (Inventory==null)
			return null;
		
		Debug.Log("GoogleIabHelper.GetInventory() count="+Inventory.Count);
		foreach (var item in Inventory)
		{
			if (item.productId==sku)
				return item;
		}
		return null;
	}
	
	private void queryFailed(string error) {
		Debug.Log("GoogleIabHelper.queryFailed() "+error);
		mQueryDelegate(error);
	}
	
}
