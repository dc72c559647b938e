/*
 * Screen for buying one expansion package through Google in-app billing. Start picks a status from
 * ownership, login and whether the main package is owned, and only when all of them allow it does
 * Startup create a GoogleIabHelper child, initialize it and query the price of androidSku.
 * OnQueryReturn either resumes a purchase of that sku already in Purchased state or shows the
 * price and enables the button. BuyNow purchases and consumes, then hands the token to
 * RegisterPurchase, which posts it to the server through PerformNetworkScript and marks the
 * package owned when that succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BuyExpansionScript : StartMenuScreen 
{
  public GuiButton buyButton;
  public GuiLabel statusText;
  public GuiButton restoreBtn;
  
  public bool mBuyEnabled;
  private bool mBuyFullGameEnabled;

  public string railsPurchase;
  public string iosSku;
  public string androidSku;
  public string paypalUrl;
  public PackageNames package;
  public string packageName;
  public string activeBtnStyle = "button";
  public string inactiveBtnStyle = "button_inactive";
	public string paypalPrice = "$3.99";
  public GuiLabel title;
  private GoogleIabHelper mHelper;

  /// <summary>
  /// Keeps the button label, enabled flag, style and mBuyEnabled in step; BuyNow acts only while
  /// mBuyEnabled is true.
  /// </summary>
  public void SetStatus(string msg, string stat, bool enabled)
  {
    buyButton.text = msg;
    statusText.text = stat;
    buyButton.ControlEnabled = enabled;
    mBuyEnabled = enabled;
    buyButton.guiStyleName = enabled ? activeBtnStyle : inactiveBtnStyle;
  }

  /// <summary>
  /// Callers pass the purchase token as both regcode and receipt. The handler runs once the request
  /// succeeds: it sets the package's registration flag and records an analytics transaction before
  /// returning its result string to PerformNetworkScript.
  /// </summary>
  public void RegisterPurchase(string regmethod, string regcode, string receipt)
  {
    WWW regwww = OnlineInfoManager.Instance.getRegisterPurchaseWww(railsPurchase, regmethod, regcode, receipt);

    PerformNetworkScript.Init(
      "Registering Purchase...", 
      "Registering for " + OnlineInfoManager.Instance.PlayerName, 
      regwww, 
      (PerformNetworkScript script, string wtext) =>       
      {
        Registration.Instance.GetValue(package).Value = true;
        UnityEngine.Cloud.Analytics.UnityAnalytics.Transaction(package.ToString(), 3.99m, "USD");
        return "b:2";
      },
      true
    );

    LoadMenu("PerformNetworkScreen");
	}

  /// <summary>
  /// Hands package, purchase name and header to OnlineExpansionCodeScript through InitArgs, keyed
  /// by that type, before its screen loads; does nothing when logged out.
  /// </summary>
  public void RegistrationCode()
  {
    if (OnlineInfoManager.Instance.IsLoggedIn)
    {
      System.Type t = typeof(OnlineExpansionCodeScript);

      System.Collections.Hashtable s = new Hashtable();
      s.Add("package", package);
      s.Add("railsPurchase", railsPurchase);
      s.Add("header", "Register " + packageName);

      InitArgs.Set(t, s);
      LoadMenu("OnlineExpansionCodeScreen");
    }
  }

	// Use this for initialization
	void Start () 
  {
    base.Start();
    title.text = "Buy " + packageName;

    // Ownership is checked first, so an owned package reads Already Bought even when the player is
    // logged out.
    if (Registration.Instance.GetValue(package).Value)
    {
      SetStatus("Already Bought", string.Empty, false);
    }
    else if (!OnlineInfoManager.Instance.IsLoggedIn)
    {
      SetStatus("Please Login To Buy", string.Empty, false);
    }
    else if (!Registration.Instance.HasMainPackageVar.Value)
    {
      mBuyFullGameEnabled = true;
      SetStatus("Buy the Full Game First", string.Empty, false);
    }
    else
    {
      Startup();
    }
  }

  private void Startup()
  {
    base.Start();
    SetStatus("Initializing...", "Setting up Google In App Billing", false);

    // Parented to this screen, so the helper object is destroyed along with it.
    mHelper = new GameObject("GoogleHelper", typeof(GoogleIabHelper)).GetComponent<GoogleIabHelper>();
    mHelper.transform.parent = this.transform;
    mHelper.Initialize((string error)=> 
    {
      if (error != null)
      {
        SetStatus("Error Initializing", error, false);
      }
      else
      {
        SetStatus("Fetching prices...", string.Empty, false);
        // The inventory query is issued only after initialization reports no error.
        mHelper.QueryInventory(new string[] { androidSku }, new IabDelegate(OnQueryReturn));
      }
    });
  }

  private void OnQueryReturn(string error)
  {
    if (error != null)
    {
      SetStatus("Error Fetching Prices", error, false);
      return;
    }

    Debug.Log("Checking old purchases count=" + mHelper.PurchaseHistory.Count);

    // A purchase of this sku still in Purchased state is registered instead of offering a new buy;
    // only the first such purchase is handled.
    foreach (GooglePurchase p in mHelper.PurchaseHistory)
    {
      Debug.Log("oldpurchase productid=" + p.productId);
      if (p.purchaseState == GooglePurchase.GooglePurchaseState.Purchased && p.productId == androidSku)
      {
        Debug.Log("Outstanding purchase");
        RegisterPurchase("android", p.purchaseToken, p.purchaseToken);
        return;
      }
    }

    GoogleSkuInfo inv = mHelper.GetInventory(androidSku);
    if (inv == null)
    {
      SetStatus("Query Inventory Failed", "Unable to find sku " + androidSku, false);
    }
    else
    {
      SetStatus("Buy for " + OnlineInfoManager.Instance.PlayerName + " " + inv.price, string.Empty, true);
    }
  }

  public void BuyNow()
  {
    string eventName = "BuyRequest";
    Dictionary<string, object> eventData = new Dictionary<string, object>();
    eventData.Add("Package", packageName);
    UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, eventData);

    // When buying is disabled, only the analytics event is sent.
    if (mBuyEnabled)
    {
      mHelper.Purchase(androidSku, new IabDelegate(
        (string error) => 
        {
          if (error != null)
          {
            // An error leaves the button enabled so the player can retry.
            SetStatus("Error Purchasing", error, true);
          }
          else
          {
            // Consumption is started before the registration request is sent.
            new GoogleIabConsumeHelper(androidSku).Consume();
            RegisterPurchase("android", mHelper.LastPurchase.purchaseToken, mHelper.LastPurchase.purchaseToken);
          }
        }
      ));
    }
  }
}
