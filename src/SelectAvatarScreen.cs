/*
 * Avatar picker that fetches the player's profile, builds a fixed catalogue and lets the player
 * switch to an unlocked avatar. Start clears the rows and starts the fetch. Update parses the
 * reply and builds the catalogue, held in a name-keyed dictionary and an ordered list used for
 * paging. A chosen avatar is sent through the shared network screen, and the flags change only
 * after an OK reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Launchie;

/// <summary>
/// Display state for one avatar: its name, the unlock text shown with it, and whether it is locked
/// or the current choice.
/// </summary>
public class Avatar{
	public string name;
	public string text;
	public bool isLocked;
	public bool isSelected;
}

public class SelectAvatarScreen : StartMenuScreen {
	public GameObject nextBtn;
	public GameObject prevBtn;
	public GuiLabel loadingLabel;

	/// <summary>
	/// Both collections hold the same Avatar objects, so a flag changed through one is seen through
	/// the other.
	/// </summary>
	public Dictionary<string, Avatar> defaultAvatars = new Dictionary<string, Avatar>();
	public List<Avatar> userAvatars = new List<Avatar>();
	
	int mScrollIdx = 0;
	public GuiAvatar[] rows;
	WWW mUserInfoWww;

	private Avatar current_avatar;
	private string[] avail_avatars;


	public void Start() {
		base.Start();
		// The list is still empty here, so every row is cleared and both scroll buttons are hidden
		// until the profile arrives.
		RefreshButtons();
		FetchUserInfo();
	}

	void FetchUserInfo() {
		loadingLabel.text = "Fetching...";
		mUserInfoWww = OnlineInfoManager.Instance.GetFullUserInfoWww(OnlineInfoManager.Instance.PlayerName);
	}

	void RefreshButtons() {
		for (int ii = 0 ; ii != rows.Length ; ii++) {
			int idx = ii + mScrollIdx;
			Avatar avatar = idx >= userAvatars.Count ? null : userAvatars[idx];
			rows[ii].avatar = avatar;
		}
		// Example: with 4 rows and the 41 catalogue avatars, offset 40 shows one avatar and three
		// empty rows; next is hidden because 44 is not below 41.
		nextBtn.SetActive(mScrollIdx + rows.Length < userAvatars.Count);
		prevBtn.SetActive(mScrollIdx > 0);
	}
	
	public void Update() {
		base.Update();
		if (mUserInfoWww != null && mUserInfoWww.isDone) {
			if (mUserInfoWww.error != null) {
				loadingLabel.text = "Error: " + mUserInfoWww.error;
			} else {
				var doc = new System.Xml.XmlDocument();
				doc.LoadXml(mUserInfoWww.text);
				System.Xml.XmlNode root = doc.SelectSingleNode("user_profile");
                string avatars = XmlUtils.GetXmlAttr(root, "available_avatars", string.Empty);
                // An empty attribute splits into one empty string. That matches no catalogue name,
                // so nothing is unlocked.
                avail_avatars = avatars.Split(new char[]{','});
                // Scout is the fallback passed for a missing current avatar. This value is read
                // back when the catalogue marks the selection.
                OnlineInfoManager.Instance.PlayerAvatar.Value = XmlUtils.GetXmlAttr(root, "current_avatar", "Scout");
				
				// Must run only once per screen instance, because Dictionary.Add throws on a
				// repeated name.
				retrieveDefaultAvatars();
				
				loadingLabel.text = string.Empty;
				RefreshButtons();
			}
			mUserInfoWww = null;
		}
	}

	private void retrieveDefaultAvatars(){
		// Every avatar starts locked and unselected. The order of these calls is the on-screen
		// order.
		addNewAvatar("Scout",string.Empty,true,false);
		addNewAvatar("Viper",string.Empty,true,false);
		
		addNewAvatar("Explorer","Level 2",true,false);
		addNewAvatar("Imperial Fighter","Level 4",true,false);
		addNewAvatar("Battle Pod","Level 6",true,false);
		addNewAvatar("Missile Bot","Level 8",true,false);
		addNewAvatar("Corvette","Level 10",true,false);
		addNewAvatar("Ram","Level 12",true,false);
		addNewAvatar("Battle Station","Level 14",true,false);
		addNewAvatar("Trading Post","Level 16",true,false);
		addNewAvatar("Imperial Frigate","Level 18",true,false);
		addNewAvatar("Blob Wheel","Level 20",true,false);
		addNewAvatar("Embassy Yacht","Level 22",true,false);
		addNewAvatar("Survey Ship","Level 24",true,false);
		addNewAvatar("Blob Destroyer","Level 26",true,false);
		addNewAvatar("Recycling Station","Level 28",true,false);
		addNewAvatar("Space Station","Level 30",true,false);
		addNewAvatar("Stealth Needle","Level 32",true,false);
		addNewAvatar("Patrol Mech","Level 34",true,false);
		addNewAvatar("Barter World","Level 36",true,false);
		addNewAvatar("Freighter","Level 38",true,false);
		
		addNewAvatar("Federation Shuttle","Play 50 Games",true,false);
		addNewAvatar("Trade Bot","Play 100 Games",true,false);
		addNewAvatar("Trade Pod","Play 200 Games",true,false);
		addNewAvatar("Trade Escort","Play 500 Games",true,false);
		addNewAvatar("Battle Mech","Play 1000 Games",true,false);
		addNewAvatar("War World","Play 2500 Games",true,false);
		addNewAvatar("Defense Center","Play 5000 Games",true,false);
		
		addNewAvatar("Blob Fighter","Hard Mode Campaign",true,false);
		addNewAvatar("Pirates","Hard Mode Campaign",true,false);
		addNewAvatar("Nemesis Beast","Hard Mode Campaign",true,false);
		addNewAvatar("Battle Barge","Hard Mode Campaign",true,false);
		addNewAvatar("Battle Screecher","Hard Mode Campaign",true,false);
		
		addNewAvatar("Merc Cruiser","Kickstarter",true,false);
		
		addNewAvatar("Brain World","Brain World",true,false);
		
		addNewAvatar("Dreadnaught","Top 100 Lifetime",true,false);
		addNewAvatar("Fleet HQ","Top 10 Lifetime",true,false);
		
		addNewAvatar("Blob Carrier","Top 100 Monthly",true,false);
		addNewAvatar("Mothership","Top 10 Monthly",true,false);
		
		addNewAvatar("Flagship","Top 100 Weekly",true,false);
		addNewAvatar("Central Office","Top 10 Weekly",true,false);
		
		//Default selected avatar
		current_avatar = defaultAvatars[OnlineInfoManager.Instance.PlayerAvatar.Value];
		// The lookup above throws KeyNotFoundException unless the current avatar's name is a
		// catalogue name.
		current_avatar.isSelected = true;
		
		//Set available avatars accordingly
		for(int i=0;i<avail_avatars.Length;i++){
			Avatar av;
			// Names in the available list that are not in the catalogue are ignored.
			if (defaultAvatars.TryGetValue(avail_avatars[i], out av)) av.isLocked = false;
		}
	}
	
	private void addNewAvatar(string name,string text,bool isLocked,bool isSelected){
		Avatar av = new Avatar();
		av.name = name; av.text = text;
		av.isLocked = isLocked; av.isSelected = isSelected;
		
		defaultAvatars.Add (av.name, av);
		userAvatars.Add (av);
	}
	
	public void ScrollNext() {
		mScrollIdx += rows.Length;
		RefreshButtons();
	}
	
	public void ScrollPrev() {
		mScrollIdx -= rows.Length;
		RefreshButtons();
	}
	
	/// <summary>
	/// The argument is a row index, not a list index, so the chosen avatar already reflects the
	/// scroll offset.
	/// </summary>
	public void chooseAvatar(string btnIdx){
		int idx = int.Parse(btnIdx);
		Avatar mAvatar = rows[idx].avatar;
		Debug.Log("Choosing avatar "+mAvatar.name);
		
		// Locked avatars and the one already selected are ignored, so no request is sent for them.
		if (!mAvatar.isLocked && !mAvatar.isSelected) {
			WWW www = OnlineInfoManager.Instance.GetChangeAvatarWww(mAvatar.name);
			// The handler runs only after an OK reply. It moves the selection flag and returns b:
			// to go back one screen.
			PerformNetworkScript.Init("Change avatar","Changing avatar...",www,delegate(PerformNetworkScript script, string wtext) {
				current_avatar.isSelected = false;
				current_avatar = mAvatar;
				current_avatar.isSelected = true;
			
				OnlineInfoManager.Instance.PlayerAvatar.Value = mAvatar.name;
				return "b:";
			},true);
			LoadMenu("PerformNetworkScreen");
		}
	}
}
