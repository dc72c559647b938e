/*
 * Shows the logged-in player's profile. Start fills in the name, begins a user-info request and
 * loads the avatar texture named by PlayerAvatar. Update polls that request and writes either the
 * error or the formatted stats into the detail label.
 */
using UnityEngine;
using UnityExtensions;

public class UserProfileScreen : StartMenuScreen
{
    public GuiLabel nameLabel;
    public GuiLabel detailLabel;
    public GuiButton syncButton;
    public GuiButton okButton;
    public GuiImage avatarImage;
    private WWW userInfo;
	public GuiButton restorePurchasesBtn;
    
    private string detailText;

	// Use this for initialization
	public void Start () {
		base.Start();
        nameLabel.text = OnlineInfoManager.Instance.PlayerName;
        detailLabel.text = "Fetching...";
        GetUserInfo();

        var tex = Resources.Load("avatar/" + OnlineInfoManager.Instance.PlayerAvatar.Value) as Texture2D;
	    avatarImage.texture = tex.ToGuiTexture();
	}
	
	// Update is called once per frame
	public void Update () {
	    base.Update();
        // userInfo is cleared after handling, so the result is shown only once.
        if (userInfo != null && userInfo.isDone) {
            if (userInfo.error != null) {
                detailLabel.text = "Error: " + userInfo.error;
            }
            else {
                var data = new UserProfile(userInfo.text);
                string modNote = string.Empty;
                // Level 5 or above adds the veteran note as the last line.
                if (data.level >= 5)
                {
                    modNote = "\nYou have reached Level 5 and are now considered a veteran. Losses now count against your wins.";
                }
                // {5:P0} prints the ratio as a whole percentage, so 0.6 shows as 60 percent.
                detailText = string.Format("Level {0}    {1}/{2} wins\n\n{3} Total Wins\n{4} Total Games\n{5:P0} Win Percentage\n{6}", 
                    data.level, data.currentStars, data.totalStars, data.wins, data.totalGames, data.winPercentage, modNote);
                detailLabel.text = detailText;
            }    
            userInfo = null;
        }
	}

    void GetUserInfo() {
        Debug.Log("userInfo = " + userInfo + " busy=" + OnlineInfoManager.Instance.IsBusy);
        // No new request starts while one is pending or the manager is busy; in that case the
        // label stays "Fetching...".
        if (userInfo != null) { return; }
        if (OnlineInfoManager.Instance.IsBusy) { return; }
        Debug.Log("Start fetching games list");
        userInfo = OnlineInfoManager.Instance.GetUserInfoWww(OnlineInfoManager.Instance.PlayerName);

        // Continued in Update()
    }

    public void Logout()
    {
        var www = OnlineInfoManager.Instance.DeregisterDevice();
        // With a deregister request, logout waits for it on the network screen, which then goes to
        // the main menu; without one, logout is local and navigation goes back two steps.
        if (www != null)
        {
            PerformNetworkScript.Init("Logout", "Logging out...", www, new NetworkCompletionHandler((script, txt) =>
                {
                    OnlineInfoManager.Instance.Logout();
                    return "s:MainMenu";
                }), true);

            LoadMenu("PerformNetworkScreen");
        }
        else
        {
            OnlineInfoManager.Instance.Logout();

  			FadeOut();
  			GuiNavManager.Instance.GoBackBy(2);
        }
    }
}
