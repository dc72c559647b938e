/*
 * Screen for buying the main package through Google in-app billing, following the same initialize,
 * query inventory and purchase steps as the expansion screen. After a purchase, RegisterAccount
 * opens the account registration screen with the sku's consume call as its completer. Before
 * offering a buy, OnQueryReturn looks for a purchase of the sku still in Purchased state and sends
 * it to ResumePurchase, which first asks the server about it. The static SkipResumePurchases flag
 * suppresses that check for one Start.
 */
using UnityEngine;
using System;

public class BuyNowScript : StartMenuScreen 
{
  public GuiButton buyButton;
  public GuiLabel statusText;
  public GuiButton restoreBtn;

  private bool mSkipResumePurchases = false;
  public bool mBuyEnabled;
  private GoogleIabHelper mHelper;

  public string activeBtnStyle = "button";
  public string inactiveBtnStyle = "button_inactive";

  private string sku = "com.starrealms.mainexp";
  /// <summary>
  /// One-shot flag: CheckSkipResumePurchases copies it into the instance and clears it, so only the
  /// next Start skips resuming.
  /// </summary>
  public static bool SkipResumePurchases = false;
  
  private void CheckSkipResumePurchases()
  {
    if (BuyNowScript.SkipResumePurchases)
    {
      mSkipResumePurchases = true;
      BuyNowScript.SkipResumePurchases = false;
    }
  }

  public void SetStatus(string msg, string stat, bool enabled)
  {
    buyButton.text = msg;
    statusText.text = stat;
    buyButton.ControlEnabled = enabled;
    mBuyEnabled = enabled;
    buyButton.guiStyleName = enabled ? activeBtnStyle : inactiveBtnStyle;
  }

  /// <summary>
  /// OnlineRegisterScript is initialised with the purchase and completer before its screen is
  /// loaded.
  /// </summary>
  public void RegisterAccount(string regmethod, string regcode, string receipt, System.Action completer)
  {
    OnlineRegisterScript.Init(regmethod, regcode, receipt, completer);
    GuiNavManager.Instance.PopNoGo();
    LoadMenu("OnlineRegisterScreen");
  }

  private void ResumePurchase(string regmethod, string regcode, string receipt, System.Action completer)
  {
    GuiNavManager.Instance.PopNoGo();
    SetStatus("Resuming...", "Querying uncompleted purchases", false);

    Debug.Log("Checking purchase regmethod=" + regmethod + " regcode=" + regcode);
    WWW checer = OnlineInfoManager.Instance.getCheckPurchaseWww(regmethod, regcode);
    // A reply of "0" sets up registration with the same purchase and returns a result naming
    // OnlineRegisterScreen; any other reply is returned prefixed with "m:".
    PerformNetworkScript.Init("Resuming Purchase", "Checking...", checer, 
      (PerformNetworkScript script, string wtext) =>       
      {

        if (wtext == "0")
        {
          OnlineRegisterScript.Init(regmethod, regcode, receipt, completer);
          return "s:OnlineRegisterScreen";
        }
        else
        {
          return "m:" + wtext;
        }
      }, true);

    LoadMenu("PerformNetworkScreen");
  }

	// Use this for initialization
	void Start () 
  {
    base.Start();

    CheckSkipResumePurchases();

    SetStatus("Initializing...", "Setting up Google In App Billing", false);

    mHelper = new GameObject("GoogleHelper", typeof(GoogleIabHelper)).GetComponent<GoogleIabHelper>();
    mHelper.transform.parent = this.transform;
    mHelper.Initialize(
      (string error)=> 
    {
      if (error != null)
      {
        SetStatus("Error Initializing", error, false);
      }
      else
      {
        SetStatus("Fetching prices...", string.Empty, false);
        mHelper.QueryInventory(new string[] { sku }, new IabDelegate(OnQueryReturn));
      }
    });
	}

  void CheckPurchase(GooglePurchase p)
  {
    // Consume is passed as the completer rather than called here, so the purchase is consumed only
    // when that completer is invoked.
    this.ResumePurchase("android", p.purchaseToken, p.purchaseToken, new GoogleIabConsumeHelper(sku).Consume);
  }

  private void OnQueryReturn(string error)
  {
    if (error != null)
    {
      SetStatus("Error Fetching Prices", error, false);
      return;
    }

    // With the flag set, outstanding purchases are ignored and the price is shown straight away.
    if (!mSkipResumePurchases)
    {
      foreach (GooglePurchase p in mHelper.PurchaseHistory)
      {
        if (p.purchaseState == GooglePurchase.GooglePurchaseState.Purchased && p.productId == sku)
        {
          Debug.Log("Outstanding purchase");
          CheckPurchase(p);
          return;
        }
      }
    }

    GoogleSkuInfo inv = mHelper.GetInventory(sku);
    if (inv == null)
    {
      SetStatus("Query Inventory Failed", "Unable to find sku " + sku, false);
    }
    else
    {
      SetStatus("Buy Now " + inv.price, string.Empty, true);
    }
  }

  public void BuyNow()
  {
    if (mBuyEnabled)
    {
      mHelper.Purchase( sku, new IabDelegate( 
        (string error) => 
        {
          if (error != null)
          {
            SetStatus("Error Purchasing", error, true);
          }
          else
          {
            // Unlike the expansion screen, consumption waits for the registration completer
            // instead of running at once.
            this.RegisterAccount(
              "android", 
              mHelper.LastPurchase.purchaseToken, 
              mHelper.LastPurchase.purchaseToken, 
              new GoogleIabConsumeHelper(sku).Consume);
          }
        }
      ));
    }
  }
}
