/*
 * Sends a new password once the two entry fields match. The request runs through
 * PerformNetworkScript, and a fixed success message is returned.
 */
using UnityEngine;

public class OnlineChangePasswordScript : StartMenuScreen
{
    public GuiPasswordField newPasswordField;
    public GuiPasswordField confirmField;

    public void DoChangePassword()
    {
        // The match check comes first, so two empty fields pass it and then return silently at the
        // length check.
        if( newPasswordField.text != confirmField.text )
        {
            MsgBoxScript.Show( "Passwords do not match." );
            return;
        }

        if( newPasswordField.text.Length == 0 )
        {
            return;
        }

        WWW www = OnlineInfoManager.Instance.getChangePasswordWww( newPasswordField.text );

        PerformNetworkScript.Init( "Change Password", "Changing Password...",
            www,
            (PerformNetworkScript script, string txt) => 
            {
                return "m:Password Changed.";
            }, true );

        LoadMenu("PerformNetworkScreen");
    }
}
