/*
 * Runs the main menu. On start it shows the app version, starts a request for the latest version
 * for this device, hides Quit on mobile, and flashes a hint on the first launch. Update polls the
 * version request once and shows a warning if the app is older. The campaign and vs-AI entries
 * reuse one resume dialog when a saved game exists. Its "no" button is pointed at the matching
 * NoSave method, which hides the dialog and continues.
 */
using UnityEngine;

public class MainMenuScreen : StartMenuScreen
{
    public GuiLabel copyrightLabel;
    public GameObject versionWarning;
    public GuiLabel playerDataLabel;
    WWW versionWww;
    public GuiButton quitButton;
    public FlashingGuiElementScript firstTimeFlash;
    public DialogBoxScript resumeGameDialog;

    public void Start()
    {
        base.Start();
        versionWarning.SetActive(false);
        copyrightLabel.text = "v" + new VersionNumber();
        versionWww = OnlineInfoManager.Instance.GetVersionForDevice();
        quitButton.gameObject.SetActive(!AppUtils.IsMobile);

        // The key defaults to 1 when missing, so only the first launch triggers the flash. After
        // that the key is set to 0 and saved at once.
        if( PlayerPrefs.GetInt("firsttime",1) > 0 )
        {
            PlayerPrefs.SetInt("firsttime",0);
            PlayerPrefs.Save();
            firstTimeFlash.enabled = true;
        }
    }

    public void Update()
    {
        base.Update();

        if( versionWww != null )
        {
            if( versionWww.isDone )
            {
                if( versionWww.error == null )
                {
                    VersionNumber latest = new VersionNumber(versionWww.text);
                    VersionNumber current = new VersionNumber();
                    // The warning appears only when the server's version is newer than the running
                    // one. An equal or older version shows nothing.
                    if( current.IsBefore( latest ) )
                    {
                        versionWarning.SetActive(true);
                    }
                }
                else
                {
                    Debug.LogWarning("Unable to fetch " + versionWww.url );
                }
                // Clearing the request makes the check run only once.
                versionWww = null;
            }
        }
    }

    public void RestorePurchases()
    {
        if( OnlineInfoManager.Instance.IsLoggedIn )
        {
            LoadMenu( "OnlineActivationScreen" );
        }
        else
        {
            MsgBoxScript.Show( "To restore purchases from your other devices, log in from Play Online, then select User Profile and then Restore Purchases." );
        }
    }

    public void StartCampaignNoSave()
    {
        resumeGameDialog.Hide();
        LoadMenu( "SelectChapterMenu" );
    }

    public void StartCampaign()
    {
        if( SaveGameManager.HasSaveGame )
        {
            // The shared dialog's "no" button is given a label and a message target that skips the
            // saved game.
            resumeGameDialog.noBtn.text = "Play Campaign";
            resumeGameDialog.noBtn.targetMessage = "StartCampaignNoSave";
            resumeGameDialog.Show();
        }
        else
        {
            LoadMenu( "SelectChapterMenu" );
        }
    }

    public void StartVsAiNoSave()
    {
        resumeGameDialog.Hide();
        LoadMenu( "SelectAIDifficulty" );
    }

    public void StartVsAi()
    {
        if( SaveGameManager.HasSaveGame )
        {
            resumeGameDialog.noBtn.text = "Play Vs. AI";
            resumeGameDialog.noBtn.targetMessage = "StartVsAiNoSave";
            resumeGameDialog.Show();
        }
        else
        {
            LoadMenu("SelectAIDifficulty");
        }
    }

    /// <summary>
    /// Hides the version warning and is invoked by name as a message target.
    /// </summary>
    void OnVersionWarningOk()
    {
        versionWarning.SetActive(false);
    }
}
