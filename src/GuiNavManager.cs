/*
 * Lazily created singleton that persists across scene loads and keeps a back stack of scene names,
 * current scene first. Entries carry a two-character prefix, which Substring(2) strips off before
 * loading. An "s:" prefix means an additive async load when moving forward into that entry or back
 * out of one; other moves go through AppUtils.LoadLevelFade. Every forward or back move also
 * reports a page view and an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class GuiNavManager : MonoBehaviour {

    private static GuiNavManager MainInstance;

    public static GuiNavManager Instance
    {
        get
        {
            if (MainInstance == null)
            {
                var go = new GameObject("GuiNavManager");
                MainInstance = go.AddComponent<GuiNavManager>();                
            }
            
            return MainInstance;
        }

    }

    public void Start()
    {        
        DontDestroyOnLoad(gameObject);
    }

    public bool IsScreen
    {        
        get
        {
            if (mBackStack.Count == 0)
                return false;
            // Reports whether the current entry is an additive screen.
            return mBackStack[0].StartsWith("s:");
        }
    }

	void GoInternal (string level, string prev, int delta)
	{
	    Debug.Log("GuiNavManager GoInternal("+prev+"->"+level+") delta="+delta);
		// Example: going back from "s:Options" to "l:Game" loads Game additively, because the page
		// being left carries the "s:" prefix.
		if ((delta > 0 && level.StartsWith("s:")) || (delta < 0 && prev.StartsWith("s:"))) {
            Debug.Log("GuiNavManager GoInternal LoadingAdditive " + level.Substring(2));
            Application.backgroundLoadingPriority = ThreadPriority.Low;
			UnityEngine.Application.LoadLevelAdditiveAsync (level.Substring (2));
            Telemetry.Instance.TrackPageView(level.Substring (2));
            UnityAnalytics.CustomEvent("SceneLoaded", new Dictionary<string, object>() { { "level", level.Substring(2) } });
        } else {
            Debug.Log("GuiNavManager GoInternal LoadLevel " + level.Substring(2));
            AppUtils.LoadLevelFade(level.Substring (2));
            Telemetry.Instance.TrackPageView(level.Substring (2));
            UnityAnalytics.CustomEvent("SceneLoaded", new Dictionary<string, object>() { { "level", level.Substring(2) } });
        }		
	}
	
	public void Go (string level)
	{
        
        if (mBackStack.Count == 0)
			GoInternal (level, string.Empty, 1);
        else
            GoInternal(level, mBackStack[0], 1);
		// The new entry is pushed after loading starts, so GoInternal sees the previous top as
		// prev.
		mBackStack.Insert (0, level);        
        backStackCount = mBackStack.Count;
	}

    /// <summary>
    /// Loads like Go but leaves the stack unchanged, so GoBack returns to the entry before it.
    /// </summary>
    public void GoWithoutStack(string level)
    {

        if (mBackStack.Count == 0)
            GoInternal(level, string.Empty, 1);
        else
            GoInternal(level, mBackStack[0], 1);
    }


	public void PopNoGo ()
	{
		if (mBackStack.Count > 0)
			mBackStack.RemoveAt (0);
	}

	/// <summary>
	/// Does nothing if the level is already on top; otherwise the stack becomes [level,
	/// "s:MainMenu"], so one GoBack reaches the main menu.
	/// </summary>
	public void ResetNav (string level)
	{
		if (mBackStack.Count > 0 && mBackStack [0] == level)
			return;
		mBackStack.Clear ();
		mBackStack.Add (level);
        mBackStack.Add("s:MainMenu");
		AppUtils.LoadLevelFade (level.Substring (2));
	}

	public void GoBack ()
	{
		GoBackBy (1);
	}

	public void GoBackBy (int delta)
	{
		Debug.Log ("GuiNavManager GoBackBy " + delta + " stack=" + mBackStack.Count);
		// Going back as far as the bottom entry or beyond resets to the main menu. Example: with 2
		// entries, delta 2 calls GoToStart, while delta 1 loads entry 1 and pops one.
		if (mBackStack.Count <= delta) {
			GoToStart (false);
			return;
		}
		
		GoInternal (mBackStack [delta], mBackStack [0], -delta);
		for (int i=0; i < delta; i++)
			mBackStack.RemoveAt (0);

        backStackCount = mBackStack.Count;
	}

	/// <summary>
	/// The add flag picks an additive load over a replacing one; the stack always restarts at
	/// "s:MainMenu".
	/// </summary>
	public void GoToStart (bool add)
	{
		mBackStack.Clear ();
		mBackStack.Add ("s:MainMenu");
		if (add)
			Application.LoadLevelAdditive ("MainMenu");
		else
			Application.LoadLevel ("MainMenu");

        backStackCount = mBackStack.Count;
	}

	public List<string> mBackStack = new List<string> ();
    /// <summary>
    /// Mirrors the stack size, updated by Go, GoBackBy and GoToStart.
    /// </summary>
    public int backStackCount;



}
