/*
 * Rotates ads on a GUI button, fading each one in, holding it and fading it out. Start loads the
 * ad list from an XML file cached in persistent data, or only the inspector ads, and picks a
 * random start. It then runs two coroutines: ParseAdData fetches fresh XML, caches it and rebuilds
 * the list, while RotateAds cycles through the list, loading each image from a disk cache or
 * downloading and caching it. addAd drops purchase ads that do not fit what the player owns, and
 * OnAdClick sends the '#' tags to in-game purchase screens and other urls to the browser.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using Holoville.HOTween;

/// <summary>
/// url is either an external link or one of the tags "#gambits", "#bnb" and "#fullgame"; image is
/// filled lazily by RotateAds and kept for later rotations.
/// </summary>
[Serializable]
public class AdData
{
  public string url;
  public Texture2D image;
  public string imageUrl;
  public bool imageLoaded;
}

public class AdScript : MonoBehaviour 
{
  public GuiImage adButton;
  public AdData [] initAds;
  public StartMenuScreen menu;

  [System.NonSerialized]
  private int mCurAdIndex = -1;
  [System.NonSerialized]
  private List<AdData> mAds = new List<AdData>();
  private AdData mActiveAd;

  /// <summary>
  /// Rebuilds mAds from initAds and then from the url and image attributes of each /ads/ad element.
  /// An empty string gives only the inspector ads; on a parse error the warning is logged and the
  /// ads added before the error stay.
  /// </summary>
  void LoadAdFile(string adtext)
  {
    mAds.Clear();
    if (initAds != null)
    {
      foreach(AdData ad in initAds)
      {
        addAd(ad);
      }
    }

    if (adtext.Length > 0)
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(adtext);
        XmlNodeList nodes = doc.SelectNodes("/ads/ad");
        for(int n=0; n < nodes.Count; ++n)
        {
          XmlNode node = nodes.Item(n);
          AdData ad = new AdData();
          ad.url = node.GetAttr("url", string.Empty);
          ad.imageUrl = node.GetAttr("image", string.Empty);
          addAd(ad);
        }
      }
      catch (Exception ex)
      {
        Debug.LogWarning("Error in parsing ads: " + ex.Message);
      }
    }
  }

  string AdFileName
  {
    get
    {
      return Application.persistentDataPath + "/ads.xml";
    }
  }

  void SaveAdFile(string textww)
  {
    System.IO.File.WriteAllText(AdFileName, textww);
  }

  void Start() 
  {
    // Load existing
    if (System.IO.File.Exists(AdFileName))
    {
      LoadAdFile(System.IO.File.ReadAllText(AdFileName));
    }
    else
    {
      // Load some defaults
      LoadAdFile(string.Empty);
    }

    // With an empty list Range(0, 0) yields 0, which RotateAds sees as out of range and waits on.
    mCurAdIndex = UnityEngine.Random.Range(0, mAds.Count);

    // Both coroutines run side by side, so ParseAdData may replace mAds mid-rotation; RotateAds
    // re-checks the index on every pass.
    StartCoroutine(ParseAdData());
    StartCoroutine(RotateAds());
  }

  void addAd(AdData ad)
  {
    // Tags are kept only where they fit: #gambits and #bnb need the main package owned and that
    // expansion not yet owned, and #fullgame needs the main package not owned.
    if (ad.url == "#gambits" && ( ( !Registration.Instance.HasMainPackageVar.Value ) || ( Registration.Instance.HasGabmbitsExpansion.Value ) ))
    {
			// no ad for this
    }
    else if (ad.url == "#fullgame" && Registration.Instance.HasMainPackageVar.Value)
    {
  		// no ad for this
    }
    else if (ad.url == "#bnb" && ( !Registration.Instance.HasMainPackageVar.Value || Registration.Instance.HasCrisisBasesAndShips.Value ))
    {
  		// no ad for this
    }
    else
    {
      Debug.Log("Adding ad " + ad.url + " img=" + ad.imageUrl);
      mAds.Add(ad);
    }
  }

  string adfile(string url)
  {
    string s = url.Replace('/', '_').Replace(':', '_').ToLower();
    return Application.persistentDataPath + "/" + s;
  }

  void SaveAd(string url, byte[] bytes)
  {
    System.IO.File.WriteAllBytes(adfile(url), bytes);
  }

  Texture2D LoadAd(string url)
  {
    string name = adfile(url);
    if (System.IO.File.Exists(name))
    {
      // The 4x4 size is only a starting size; LoadImage resizes the texture to the decoded image
      // and returns false if the bytes cannot be decoded.
      Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
      if (tex.LoadImage(System.IO.File.ReadAllBytes(name)))
      {
        Debug.Log("Loaded ad " + name);
        return tex;
      }
    }

    Debug.Log("Unable to load ad from " + name);
    return null;
  }

  private void nextAdIndex()
  {
    if (mAds.Count < 0)
    {
      mCurAdIndex = -1;
    }
    else
    {
      mCurAdIndex++;
      if (mCurAdIndex >= mAds.Count)
      {
        mCurAdIndex = 0;
      }
    }
  }

  IEnumerator RotateAds()
  {
    while(true)
    {
      // With no ads this loops once a second until ParseAdData fills the list.
      while (mCurAdIndex < 0 || mCurAdIndex >= mAds.Count)
      {
        nextAdIndex();
        yield return new WaitForSeconds(1);
        continue;
      }

      mActiveAd = mAds[mCurAdIndex];

      if (mActiveAd.image == null)
      {
        mActiveAd.image = LoadAd(mActiveAd.imageUrl);
        if (mActiveAd.image == null)
        {
          WWW adwww = new WWW(mActiveAd.imageUrl);
          while(!adwww.isDone)
          {
            yield return null;
          }

          if (adwww.error == null)
          {
            mActiveAd.image = adwww.texture;
            SaveAd(mActiveAd.imageUrl, adwww.bytes);
          }
          else
          {
            // A failed download skips to the next ad after a second; the image stays null, so it
            // is tried again on a later pass.
            Debug.LogError("Error loading " + adwww.url + ":" + adwww.error);
            nextAdIndex();
            yield return new WaitForSeconds(1);
            continue;
          }
        }
      }

      adButton.texture = mActiveAd.image;
      // The tween is polled each frame until complete, and the colour is then forced to its end
      // value.
      Tweener tw = HOTween.To(adButton, 0.3f, "GuiColor", Color.white);
      while(!tw.isComplete)
      {
        yield return null;
      }

      // Set to ensure it is exactly on
      adButton.GuiColor = Color.white;
      yield return new WaitForSeconds(adUpdateInterval);

      tw = HOTween.To(adButton, adFadeTime, "GuiColor", Color.clear);
      while(!tw.isComplete)
      {
        yield return null;
      }

      adButton.GuiColor = Color.clear;
      nextAdIndex();
    }
  }

	IEnumerator ParseAdData()
	{
    WWW adWww = OnlineInfoManager.Instance.GetAdData();
    while(!adWww.isDone)
    {
      yield return null;
    }

    // On a network error the cached list stays in use; on success the XML is saved before loading,
    // so the next launch starts from it.
    if (adWww.error != null)
    {
      yield break;
    }

    SaveAdFile(adWww.text);
    LoadAdFile(adWww.text);
  }

  void OnAdClick()
  {
    // mActiveAd stays set while the ad fades out, so a click goes to the last ad shown; before the
    // first ad is shown a click is ignored.
    if (mActiveAd == null)
    {
      return;
    }

    Telemetry.Instance.TrackButtonClick("ad_"+mActiveAd.url);
    if (mActiveAd.url == "#gambits")
    {
      menu.LoadMenu("BuyGambitsExpansionScreen");
    }
    else if (mActiveAd.url == "#bnb")
    {
      menu.LoadMenu("BuyCrisisBasesAndShipsScreen");
    }
    else if (mActiveAd.url == "#fullgame")
    {
      menu.LoadMenu("BuyMainPackageScreen");
    }
    else 
		{
      Application.OpenURL(mActiveAd.url);
    }
  }

  public float adFadeTime = 0.3f;
  public float adUpdateInterval = 5.0f;
}
